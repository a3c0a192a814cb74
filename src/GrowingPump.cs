/*
 * Moves larvae and spreads larva holes. Larvae hit this turn rest, and with no holes left every
 * remaining larva is collected for the mission and removed. Each other larva takes a random normal
 * cell next to its connected hole region. That cell gets a new larva and a hole panel, while the
 * old piece is removed. Cells in GM.AntList, filled earlier by AntPump, are avoided with one
 * reroll. Control then goes to vinePump.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BomberMan;

public class GrowingPump : GamePump
{
	public override PUMP_STATE State
	{
		get
		{
			return PUMP_STATE.GROWING;
		}
	}

	public GrowingPump()
	{
	}

	public override GamePump Next()
	{
	    List<Board> spiders = this.GM.GetBoards<LarvaPiece>();
		List<Board> boards = this.GM.GetBoards<LarvaHolePanel>();
		// A hit larva rests for two turns. On turn N its flag is set and it is skipped. On turn
		// N+1 the flag is cleared and it is set idle. On turn N+2 it moves again.
		spiders.RemoveAll((Board child)=>
		{
			if(child.Piece.isHit == true)
			{
				child.Piece.isHit = false;
                child.Piece.GO.GetComponent<GrowingMonster>().IsBreakTime = true;
				return true;
			}
			return false;
		});
		// Larvae hit this turn are already out of the list, so they are not removed here.
		if(boards.Count <= 0)
        {
			for(int i = 0;i < spiders.Count; i++)
			{
				JMFUtils.GM.AnimateGrowingCollectMission(spiders[i].Piece.Owner,0);
				spiders[i].RemovePiece(true);
			}
			spiders.Clear();
			return this.GM.vinePump;
		}

		for(int i = 0;i < spiders.Count; i++)
		{

			if(spiders[i].Piece.GO.GetComponent<GrowingMonster>().IsBreakTime == true)
            {
                spiders[i].Piece.GO.GetComponent<GrowingMonster>().IsBreakTime = false;
                spiders[i].Piece.GO.GetComponent<GrowingMonster>().SetIdle();
            }
            else
            {
                if(spiders[i].VineInfo >= 0)
				{
					continue;
				}
                if(spiders[i].Piece.isHit == false)
                {
    				List<Board> randomBoards = GetNonHitArea(spiders[i]);
    
    				if(randomBoards.Count <= 0)
    				{
    					spiders[i].Piece.GO.GetComponent<GrowingMonster>().SetIdle();
                    }
                    else
                    {
        				int r = UnityEngine.Random.Range(0,randomBoards.Count);
    
                        Board bd = randomBoards[r];
                        // Only the rolled cell is removed before the reroll. If none is left, the
                        // larva stays and is not set idle.
                        if(this.GM.AntList.Contains(bd))
                        {
                            randomBoards.RemoveAt(r);
                            r = UnityEngine.Random.Range(0,randomBoards.Count);
                            if(randomBoards.Count <= 0)
                            {
                                continue; 
                            }
                            bd = randomBoards[r];
                        }
                        spiders[i].RemovePiece(true);
    
    					// After a reroll, r indexes the shortened list, so randomBoards[r] is
    					// still bd.
    					randomBoards[r].ResetPiece(this.GM.GetPieceType<LarvaPiece>(), 0);
					    randomBoards[r].ResetPanel(this.GM.GetPanelType<LarvaHolePanel>(), 0);
    
                        randomBoards[r].Piece.GO.GetComponent<GrowingMonster>().SetIdle();
                    }
                }
			}
		}
        spiders.Clear();
		return GM.vinePump;
	}

	List<Board> GetNonHitArea(Board _pivot)
	{
		List<Board> l = null;
		l = GetAvailableMoveBoard(_pivot);
		l.RemoveAll(child =>
		{
			// Only a NormalPiece on a BasicPanel that is not waiting to be destroyed can be taken.
			// Hole cells themselves are dropped here.
			if(child.PD is NormalPiece && child.PND is BasicPanel && child.State != Board.STATE.WAIT_DESTROY)
			{
                return false;
			}
			return true;
		});
		return l;
	}

	List<Board> GetAvailableMoveBoard(Board _spider)
	{
		List<Board> result = new List<Board>();
		FindAroundBoard(result, _spider);
		return result;
	}

	/// <summary>
	/// Skips diagonals, stones and ants. It recurses through LarvaHolePanel cells, so it reaches
	/// every cell next to the connected hole region. The Contains check stops cells from being
	/// revisited.
	/// </summary>
	void FindAroundBoard(List<Board> _list, Board _pivot)
	{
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

            if (_pivot.Neighbours[i].PD is AntPiece)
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

			if(_pivot.Neighbours[i].PND is LarvaHolePanel)
			{
				FindAroundBoard(_list, _pivot.Neighbours[i]);
			}
		}
	}
}
