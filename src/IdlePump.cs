/*
 * The resting phase, polled each frame. It waits while the game is over or boards are unsettled,
 * then routes to another phase when boards report a swap, a needed drop or a selection.
 */
using UnityEngine;

public class IdlePump : GamePump {
    public override PUMP_STATE State {
        get {
            return PUMP_STATE.IDLE;
        }
    }

    /// <summary>
    /// Starts at 0, so the first countdown shows a hint at once. Any board activity resets it to
    /// suggestionTimer.
    /// </summary>
    float idleTime = 0f;
    public override GamePump Next()
    {
        if (GM.State == JMF_GAMESTATE.OVER)
        {
            return this;
        }

        if (!GM.IsAllBoardStable)
        {
            return this;
        }

        GM.IsStable = true;

        bool needCheckSwap = false;
        bool needCheckDrop = false;
        bool needCheckMatch = false;
        // Any flagged board marks the game unstable. Swap is checked before drop, and drop before
        // match.
        for (int i = 0; i < GM.Boards.Count; i++)
        {
            if (GM.Boards[i].State == Board.STATE.SWAP)
                needCheckSwap = true;

            if (GM.Boards[i].IsNeedDropCheck)
                needCheckDrop = true;

            if (GM.Boards[i].IsSelected)
            {
                needCheckMatch = true;
            }
        }
        if (needCheckSwap || needCheckDrop || needCheckMatch)
        {
            GM.IsStable = false;
            idleTime = GM.suggestionTimer;
        }

        if (needCheckSwap)
        {
            return this;
        }
        if (needCheckDrop)
        {
            return GM.dropPump;
        }
        if (needCheckMatch)
        {
            return GM.matchPump;
        }

        // Below this point, hints run only during play, outside special creation and outside the
        // tutorial. No hint available triggers a shuffle.
        GM.ComboCount = 1;
        if (GM.State != JMF_GAMESTATE.PLAY)
        {
            return this;
        }

        if (GM.IsCreateSpecial)
        {
            return this;
        }

        if (!TutorialOverlayHandler.IsActive())
        {
            GM.hintHandler.GetHintPieces(GM.Boards);
            if (!GM.hintHandler.CanShowHint())
            {
                return GM.shufflePump;
            }
			
            // The cracker hint repeats every suggestionTimer seconds once 5 or fewer moves remain
            // or ShadedCount is 5 or less, but only while nothing is touched and no item is
            // equipped.
            int RemainMove = GM.AllowedMoves - GM.Moves;
            if (RemainMove <= 5 || GM.ShadedCount <= 5)
            {
                if (!GM.IsTouchDown && GM.playOverlayHandler.equipment == GAME_ITEM.NONE) {
                    idleTime -= Time.deltaTime;
                    if (idleTime <= 0)
                    {
                        idleTime = GM.suggestionTimer;
                        GM.ShowCrackerHint();
                    }
                }
            }
        }

        return this;
    }
}
