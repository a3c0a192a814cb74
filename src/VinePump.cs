/*
 * Grows the vines by at most one cell per turn. It picks a random vine cell, then uses
 * GetNonHitArea to list the cells reachable around its connected vine region that hold no vine. It
 * picks one at random, plays a sound and increments its VineInfo. Control always goes to bossPump.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VinePump : GamePump
{
	public override PUMP_STATE State
	{
		get
		{
			return PUMP_STATE.VINE;
		}
	}

	public VinePump()
	{
	}

	public override GamePump Next()
	{
		List<Board> list = new List<Board>();
		for (int i = 0; i < this.GM.Boards.Count; i++)
		{
			// VineInfo >= 0 marks a vine cell in every check here.
			if (this.GM.Boards[i].VineInfo >= 0)
			{
				list.Add(this.GM.Boards[i]);
			}
		}
		if (list.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, list.Count);
			List<Board> nonHitArea = this.GetNonHitArea(list[index]);
			int index2 = UnityEngine.Random.Range(0, nonHitArea.Count);
			// With no free cell next to the chosen region, no vine grows this turn, even if
			// another region could grow.
			if (nonHitArea.Count == 0)
			{
				return GM.bossPump;
			}
            BMSoundHelper.Play("vines_move", false);
            // A cell at -1 becomes 0 here, which the checks treat as vine.
            nonHitArea[index2].VineInfo++;
		}
		return GM.bossPump;
	}

	List<Board> GetNonHitArea(Board _pivot)
	{
		List<Board> l = null;
		l = GetAvailableMoveBoard(_pivot);
		l.RemoveAll(delegate(Board child)
		{
			if(child.VineInfo >= 0)
			{
				return true;
			}
			return false;
		});
		return l;
	}

	List<Board> GetAvailableMoveBoard(Board vine)
	{
		List<Board> result = new List<Board>();
		FindAroundBoard(result, vine);
		return result;
	}

	/// <summary>
	/// Skips diagonals, empty panels and invisible obstructions. It recurses through vine cells, so
	/// the whole connected vine region and its border are collected, and GetNonHitArea then drops
	/// the vine cells.
	/// </summary>
	void FindAroundBoard(List<Board> _list, Board _pivot)
	{
		for (int i = 0; i < _pivot.Neighbours.Count; i++)
		{
			if (_list.Contains(_pivot.Neighbours[i]))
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
            if (_pivot.Neighbours[i].PND is EmptyPanel)
            {
                continue;
            }
            if (_pivot.Neighbours[i].PND is InvisibleObstructionPanel)
            {
                continue;
            }
			_list.Add(_pivot.Neighbours[i]);
			if (_pivot.Neighbours[i].VineInfo >= 0)
			{
				FindAroundBoard(_list, _pivot.Neighbours[i]);
			}
		}
	}
}
