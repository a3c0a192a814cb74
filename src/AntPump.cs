/*
 * Moves ants one orthogonal step per turn. Next takes the boards holding an AntPiece and lets each
 * ant not hit this turn pick a random free neighbour from GetNonHitArea, with targets kept
 * distinct among ants. MoveTo tweens the ant there, and its callback hands the piece to the target
 * cell. The claimed cells go to GM.AntList, which GrowingPump reads, and control passes to
 * growingPump.
 */
using System;
using System.Collections.Generic;
using BomberMan;
using UnityEngine;
using Holoville.HOTween;

public class AntPump : GamePump
{
	public override PUMP_STATE State
	{
		get
		{
			return PUMP_STATE.ANT;
		}
	}

	public AntPump()
	{
	}

	public override GamePump Next()
	{
        List<Board> spiders = this.GM.GetBoards<AntPiece>();
        List<Board> boards = new List<Board>();
		// Being hit costs an ant its move. Its isHit flag is cleared here and it drops out of this
		// turn's list, so it moves again next turn.
		spiders.RemoveAll((Board child)=>
				{
			if(child.Piece.isHit == true)
			{
				child.Piece.isHit = false;
				return true;
			}
			return false;
		});
		for(int i = 0;i < spiders.Count; i++)
		{
			List<Board> randomBoards = GetNonHitArea(spiders[i]);
            // An ant on a vine cell (VineInfo >= 0) stays where it is and is not set idle.
            if(spiders[i].VineInfo >= 0)
            {
                continue;
            }
            int r = UnityEngine.Random.Range(0,randomBoards.Count);
            spiders[i].Piece.GO.GetComponent<Ant>().SetIdle();
            if(randomBoards.Count == 0)
            {
                continue;
            }
           	Board bd = randomBoards[r];
            // boards holds the cells already claimed by earlier ants this turn. A claimed pick is
            // rerolled once among the cells no earlier ant claimed.
            if(boards.Contains(bd))
            {
                // Once the claimed cells are removed, a second roll cannot collide. If nothing is
                // left, the ant keeps its place. Example: candidates A, B and C, with B claimed
                // and B rolled, give a new roll over A and C only.
                randomBoards.RemoveAll(boards.Contains);
                r = UnityEngine.Random.Range(0,randomBoards.Count);
                if(randomBoards.Count == 0)
                {
                    continue;
                }
                bd = randomBoards[r];
            }
            boards.Add(bd);

            // bd is declared inside the loop, so each callback keeps its own target. The cells
            // change only when the tween ends, which is after Next has returned.
            MoveTo(spiders[i],bd,(data)=>
            {
				// Any piece already on the target is destroyed with its effect. Then the ant's
				// piece moves over, the source cell is emptied and the target is flagged for a
				// drop check.
				if(bd.Piece != null && bd.Piece.GO != null)
				{
					bd.RemovePieceAndShowEffect();
				}
                bd.Piece = data.Piece;
                bd.IsNeedDropCheck = true;
                                   
				data.Piece =  null;

            });
		}
		GM.AntList = new List<Board>(boards);
		return GM.growingPump;
	}

    /// <summary>
    /// Tweens _bd's piece object linearly to target's position over 0.5 seconds, then passes _bd,
    /// the source board, to onComplete.
    /// </summary>
    void MoveTo(Board _bd, Board target, Action<Board> onComplete)
    {
        TweenParms t = new TweenParms().Prop("position",target.Position).Ease(EaseType.Linear).OnComplete (() => {
            if(onComplete!=null)
            {
                onComplete(_bd);
            }
        });
        HOTween.To (_bd.Piece.GO.transform, 0.5f, t);
    }

	/// <summary>
	/// Keeps cells with no piece, cells whose piece has no object, and cells holding a NormalPiece.
	/// </summary>
	List<Board> GetNonHitArea(Board _pivot)
	{
		List<Board> l = null;
		l = GetAvailableMoveBoard(_pivot);
		l.RemoveAll(child =>
				{
				    if(child.Piece != null && child.Piece.GO != null && !(child.PD is NormalPiece))
				    {
				        return true;
				    }
				    return false;
		});
		return l;
	}

	List<Board> GetAvailableMoveBoard(Board _spider)
	{
		List<Board> result = new List<Board>();
        FindAroundBoard(result, _spider);
		return result;
	}



	void FindAroundBoard(List<Board> _list, Board _pivot)
	{
		// Reads direct neighbours only, with no recursion, and skips the four diagonals. Blocking
		// panels, vine cells and larva cells are also excluded.
		for (int i = 0; i < _pivot.Neighbours.Count; i++)
		{
			if (_list.Contains(_pivot.Neighbours[i]))
			{
				continue;
			}
			if (_pivot.Neighbours[i].PND is StonePanel)
			{
				continue;
			}
            if (_pivot.Neighbours[i].PND is LarvaHolePanel)
            {
                continue;
            }
            if (_pivot.Neighbours[i].PND is EmptyPanel)
            {
                continue;
            }
            if (_pivot.Neighbours[i].PND is WoodenBowlPanel)
            {
                continue;
            }
            if (_pivot.Neighbours[i].PND is InvisibleObstructionPanel)
            {
                continue;
            }
            if (_pivot.Neighbours[i].VineInfo >= 0)
            {
                continue;
            }
			if (_pivot.Neighbours[i].PD is LarvaPiece)
			{
				continue;
			}
			if (_pivot.Neighbours[i] == _pivot.TopLeft)
			{
				continue;
			}
			if (_pivot.Neighbours[i] == _pivot.TopRight)
			{
				continue;
			}
			if (_pivot.Neighbours[i] == _pivot.BottomLeft)
			{
				continue;
			}
			if (_pivot.Neighbours[i] == _pivot.BottomRight)
			{
				continue;
			}
			_list.Add(_pivot.Neighbours[i]);
		}
	}
}
