/*
 * Turns the boards the player selected into hits, picks a special power from the selected special
 * pieces, and routes to dropping, the mysterious phase or the end check.
 */
using System.Collections.Generic;
using UnityEngine;

public class MatchPump : GamePump {
    public MatchPump() { }

    public override PUMP_STATE State {
        get {
            return PUMP_STATE.MATCH;
        }
    }

    public override GamePump Next()
    {
        bool isFindSameColorPieces = false;
        var _colorIndex = 0;

        var matchedBoards = new List<Board>();

        if (!GM.IsAllBoardStable)
        {
            return this;
        }

        PERFORMPOWER performPower = PERFORMPOWER.NONE;
        int bonusScore = 0;

        // Each selected board is collected in order and deselected. The color of the last selected
        // board is used for the splash.
        for (int i = 0; i < GM.SelectedBoard.Count; i++)
        {
            if (GM.SelectedBoard[i].IsSelected)
            {
                // Below 4 points, the power is that of the last special piece seen.
                if (GM.SelectedBoard[i].PD is HorizontalPiece)
                {
                    performPower = PERFORMPOWER.HORIZONTAL;
                    bonusScore += 2;
                }
                else if (GM.SelectedBoard[i].PD is VerticalPiece)
                {
                    performPower = PERFORMPOWER.VERTICAL;
                    bonusScore += 2;
                }
                else if (GM.SelectedBoard[i].PD is CrossPiece)
                {
                    performPower = PERFORMPOWER.CROSS;
                    bonusScore += 3;
                }

                _colorIndex = GM.SelectedBoard[i].ColorIndex;
                matchedBoards.Add(GM.SelectedBoard[i]);
                GM.SelectedBoard[i].IsSelected = false;
            }
        }

        isFindSameColorPieces = matchedBoards.Count > 0;

        // Horizontal and vertical pieces add 2 points and cross adds 3. Example: two horizontals
        // and one cross make 7, which gives CROSSTRIPLE; 8 or more gives BOARD_ALL.
        if (bonusScore >= 8)
            performPower = PERFORMPOWER.BOARD_ALL;
        else if (bonusScore >= 6)
            performPower = PERFORMPOWER.CROSSTRIPLE;
        else if (bonusScore >= 4)
            performPower = PERFORMPOWER.CROSS;

        // Reaching 8 points requires selections, so the list is not empty here. The last board's
        // piece carries the combo, and every filled board is hit with its own base power after 1.5
        // s.
        if (performPower == PERFORMPOWER.BOARD_ALL)
        {
            Board lastBoard = matchedBoards[matchedBoards.Count - 1];
            matchedBoards[matchedBoards.Count-1].Piece.isComboHit = true;
            matchedBoards[matchedBoards.Count - 1].Piece.ComboPerformPower = PERFORMPOWER.BOARD_ALL;
            matchedBoards.Clear();
            matchedBoards.AddRange(GM.GetFilledBoards());
            GM.CalcScoreByDrag(matchedBoards);

            if(lastBoard != null)
            {
                BMSoundHelper.Play("all_destroy");
                var effect = BMPool.GetItem("Bomb");
                effect.transform.position = lastBoard.Piece.Position;
            }

            for (int i = 0; i < matchedBoards.Count; i++)
            {
                if (matchedBoards[i].PD != null)
                {
                    matchedBoards[i].Hit(false, matchedBoards[i].PD.BasePerformPower, 1.5f);
                }
                else
                    matchedBoards[i].Hit(1.5f);
            }

            return GM.dropPump;
        }

        // Hits are staggered at startDelay + sequenceDelay × i, and only the last board carries
        // the power. With 0.1 and 0.05, the fourth board is hit at 0.25 s.
        GM.CalcScoreByDrag(matchedBoards);
        for (int i = 0; i < matchedBoards.Count; i++)
        {
            if (i == matchedBoards.Count - 1)
            {
                matchedBoards[i].Hit(true, performPower, GM.startDelay + GM.sequenceDelay * i);
            }
            else
            {
                matchedBoards[i].Hit(true, PERFORMPOWER.NONE, GM.startDelay + GM.sequenceDelay * i);
            }
        }

        // Any match adds a splash around the matched boards and goes to dropping. The mysterious
        // and end checks run only when nothing was selected.
        if (isFindSameColorPieces)
        {
            GM.SplashHit(matchedBoards, _colorIndex);
            return GM.dropPump;
        }
		
		if (GM.PlayMoved)
		{
			GM.PlayMoved = false;
			return GM.mysteriousPump;
		}
		
        return GetNextPhaseOfEnd();
    }
}
