using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PriveLio.Diagnostics;

public partial class GameManager
{
	#region Drag
	Preview preview;
	readonly List<Board> dragList = new List<Board>();
	bool dragBroken;

	/// <summary>
	/// The pointer went down on a piece: a chain starts there when the board is at rest.
	/// </summary>
	public void OnPieceDown(Point pt)
	{
		if (!CanStartDrag()) return;
		Board b = this[pt];
		if (b == null || !b.IsMatchable) return;

		IsTouchDown = true;
		dragBroken = false;
		dragList.Clear();
		AddToDrag(b);
		JMFRelay.FireOnClickPiece(pt);
	}

	/// <summary>
	/// The pointer entered a piece: a same-coloured neighbour of the chain's end joins it, the cell
	/// before the end takes the end back off, another colour spoils the drag.
	/// </summary>
	public void OnPieceEnter(Point pt)
	{
		if (!IsTouchDown || dragBroken) return;
		Board b = this[pt];
		if (b == null) return;

		Board last = dragList[dragList.Count - 1];
		if (dragList.Count >= 2 && b == dragList[dragList.Count - 2])
		{
			dragList.RemoveAt(dragList.Count - 1);
			if (last.Piece != null && last.Piece.GO != null) last.Piece.HighLight(false);
			preview.UpdatePreView(dragList);
			return;
		}
		if (dragList.Contains(b) || !last.IsNeighbour(b)) return;

		if (!b.IsMatchable || b.ColorIndex != last.ColorIndex)
		{
			// Onto another colour: this drag will clear nothing.
			dragBroken = true;
			ClearDragVisuals();
			return;
		}
		AddToDrag(b);
	}

	/// <summary>
	/// The pointer was lifted: a chain of three or more is taken as a move.
	/// </summary>
	public void OnPieceUp(Point pt)
	{
		ReleaseDrag();
	}

	bool CanStartDrag()
	{
		if (CurrentLevel == null || paused || IsTouchDown) return false;
		if (State != JMF_GAMESTATE.PLAY || !CanMove) return false;
		if (pump != idlePump || !IsAllBoardStable || IsCreateSpecial) return false;
		if (TutorialOverlayHandler.IsActive()) return false;
		var overlayHandler = playOverlayHandler;
		if (overlayHandler != null && overlayHandler.equipment != GAME_ITEM.NONE) return false;
		return true;
	}

	void AddToDrag(Board b)
	{
		dragList.Add(b);
		b.Piece.HighLight(true);
		BMSoundHelper.Play("block_select");
		preview.UpdatePreView(dragList);
	}

	void ClearDragVisuals()
	{
		foreach (var b in dragList)
		{
			if (b.Piece != null && b.Piece.GO != null) b.Piece.HighLight(false);
		}
		preview.Init();
	}

	void CancelDrag()
	{
		if (preview != null && IsTouchDown) ClearDragVisuals();
		IsTouchDown = false;
		dragList.Clear();
	}

	void ReleaseDrag()
	{
		if (!IsTouchDown) return;
		IsTouchDown = false;

		var chain = new List<Board>(dragList);
		dragList.Clear();
		foreach (var b in chain)
		{
			if (b.Piece != null && b.Piece.GO != null) b.Piece.HighLight(false);
		}

		if (dragBroken || chain.Count < MIN_CHAIN || State != JMF_GAMESTATE.PLAY)
		{
			preview.Init();
			return;
		}

		// The bowls keep what the preview gave them; the lights go.
		preview.Init(false);
		TakeMove(chain);
	}

	/// <summary>
	/// The chain becomes the move: MatchPump clears it, a long one leaves a special at its end.
	/// </summary>
	void TakeMove(List<Board> chain)
	{
		Moves++;
		PlayMoved = true;

		if (chain.Count >= SPECIAL_CHAIN)
		{
			Board end = chain[chain.Count - 1];
			end.marsh = BMPool.GetItem<MarshmallowEffect>("Marshmallow");
			var pos = end.Position;
			pos.z = MARSH_Z;
			end.marsh.transform.position = pos;
			end.IsThirdSpecial = chain.Count >= CROSS_CHAIN;
			IsCreateSpecial = true;
		}

		SelectedBoard.Clear();
		SelectedBoard.AddRange(chain);
		foreach (var b in chain)
		{
			b.IsSelected = true;
		}

		BMSoundHelper.Play("block_match");
		JMFRelay.FireOnPlayerMove();
		JMFRelay.FireOnChangeRemainMove(AllowedMoves - Moves);
	}

	/// <summary>
	/// A special was made where a marshmallow sat; none left means creation is over.
	/// </summary>
	public void OnSpecialCreated()
	{
		IsCreateSpecial = Boards.Any(b => b.marsh != null);
	}

	/// <summary>
	/// A marshmallow whose cell kept its piece (the hit never reached it) is dropped once the
	/// board rests, so play is not held up.
	/// </summary>
	void CheckSpecialCreation()
	{
		if (!IsCreateSpecial || pump != idlePump || !IsAllBoardStable || PlayMoved) return;
		if (Boards.Any(b => b.IsSelected)) return;
		foreach (var b in Boards)
		{
			if (b.marsh != null)
			{
				BMPool.Abandon(b.marsh.gameObject);
				b.marsh = null;
			}
		}
		IsCreateSpecial = false;
	}

	const int MIN_CHAIN = 3;
	const float MARSH_Z = -2f;
	#endregion

	#region Powers
	/// <summary>
	/// Fires a special's power from origin: the cells it reaches are hit one after another going
	/// out, and specials among them go off across the line.
	/// </summary>
	public void FirePower(Board origin, PERFORMPOWER power)
	{
		Debugger.Assert(origin != null, "GameManager.FirePower : origin is null.");
		var targets = new List<Board>();
		var across = new Dictionary<Board, PERFORMPOWER>();

		switch (power)
		{
			case PERFORMPOWER.HORIZONTAL:
				AddLine(targets, across, origin, PERFORMPOWER.HORIZONTAL);
				ShowLineEffect(origin, PERFORMPOWER.HORIZONTAL);
				break;
			case PERFORMPOWER.VERTICAL:
				AddLine(targets, across, origin, PERFORMPOWER.VERTICAL);
				ShowLineEffect(origin, PERFORMPOWER.VERTICAL);
				break;
			case PERFORMPOWER.CROSS:
				AddLine(targets, across, origin, PERFORMPOWER.HORIZONTAL);
				AddLine(targets, across, origin, PERFORMPOWER.VERTICAL);
				ShowLineEffect(origin, PERFORMPOWER.CROSS);
				break;
			case PERFORMPOWER.CROSSTRIPLE:
				foreach (var row in new[] { origin, origin.Top, origin.Bottom })
				{
					if (row != null) AddLine(targets, across, row, PERFORMPOWER.HORIZONTAL, row != origin);
				}
				foreach (var col in new[] { origin, origin.Left, origin.Right })
				{
					if (col != null) AddLine(targets, across, col, PERFORMPOWER.VERTICAL, col != origin);
				}
				ShowLineEffect(origin, PERFORMPOWER.CROSS);
				break;
			case PERFORMPOWER.BOARD_ALL:
				// MatchPump already hits every cell for this power.
				return;
			default:
				return;
		}
		targets.Remove(origin);

		BMSoundHelper.Play("special_line");
		CalcScoreBySpecialPiece(targets);
		foreach (var b in targets)
		{
			PERFORMPOWER next = PERFORMPOWER.NONE;
			PERFORMPOWER dir;
			if (b.IsFilled && b.Piece.IsSpecialPiece() && across.TryGetValue(b, out dir))
			{
				b.PD.OnComboPerformPower(b.Piece, dir);
				next = b.Piece.ComboPerformPower;
			}
			int distance = Mathf.Max(Mathf.Abs(b.X - origin.X), Mathf.Abs(b.Y - origin.Y));
			b.Hit(false, next, sequenceDelay * distance);
		}
	}

	/// <summary>
	/// Adds the row or column through pivot (pivot too when withPivot) and notes the direction a
	/// special in it fires when the line reaches it: across the line.
	/// </summary>
	void AddLine(List<Board> targets, Dictionary<Board, PERFORMPOWER> across, Board pivot, PERFORMPOWER line, bool withPivot = false)
	{
		var cells = new List<Board>();
		if (withPivot) cells.Add(pivot);
		if (line == PERFORMPOWER.HORIZONTAL)
		{
			cells.AddRange(pivot.GetBoardsInDirection(JMF_DIRECTION.LEFT));
			cells.AddRange(pivot.GetBoardsInDirection(JMF_DIRECTION.RIGHT));
		}
		else
		{
			cells.AddRange(pivot.GetBoardsInDirection(JMF_DIRECTION.UP));
			cells.AddRange(pivot.GetBoardsInDirection(JMF_DIRECTION.DOWN));
		}
		PERFORMPOWER opposite = line == PERFORMPOWER.HORIZONTAL ? PERFORMPOWER.VERTICAL : PERFORMPOWER.HORIZONTAL;
		foreach (var c in cells)
		{
			if (!targets.Contains(c)) targets.Add(c);
			if (!across.ContainsKey(c)) across[c] = opposite;
		}
	}

	void ShowLineEffect(Board origin, PERFORMPOWER power)
	{
		var effect = BMPool.GetItem<SpecialEffect>("LineBreaker01");
		if (power == PERFORMPOWER.HORIZONTAL) effect.ShowEffectHorizontal(origin.Position);
		else if (power == PERFORMPOWER.VERTICAL) effect.ShowEffectVertical(origin.Position);
		else effect.ShowEffectCross(origin.Position);
	}

	/// <summary>
	/// A match also hits what sits beside it (straight neighbours): crackers, leaves, stones,
	/// ants and larvae, each once.
	/// </summary>
	public void SplashHit(List<Board> matched, int colorIndex)
	{
		Debugger.Assert(matched != null, "GameManager.SplashHit : matched is null.");
		var around = new List<Board>();
		foreach (var m in matched)
		{
			foreach (var n in new[] { m.Top, m.Bottom, m.Left, m.Right })
			{
				if (n != null && !matched.Contains(n) && !around.Contains(n)) around.Add(n);
			}
		}
		float delay = startDelay + sequenceDelay * matched.Count;
		foreach (var n in around)
		{
			n.SplashHit(delay);
		}
	}
	#endregion

	#region Score
	/// <summary>
	/// Each piece of a chain is worth more the longer the chain: destroyScore + 10 per piece
	/// beyond three.
	/// </summary>
	public void CalcScoreByDrag(List<Board> boards)
	{
		Debugger.Assert(boards != null, "GameManager.CalcScoreByDrag : boards is null.");
		int bonus = Mathf.Max(0, boards.Count - MIN_CHAIN) * CHAIN_BONUS;
		foreach (var b in boards)
		{
			if (b.IsFilled) b.Piece.DestroyScore = b.PD.destroyScore + bonus;
		}
	}

	/// <summary>
	/// Pieces cleared by a special's power are worth their base score.
	/// </summary>
	public void CalcScoreBySpecialPiece(List<Board> boards)
	{
		Debugger.Assert(boards != null, "GameManager.CalcScoreBySpecialPiece : boards is null.");
		foreach (var b in boards)
		{
			if (b.IsFilled) b.Piece.DestroyScore = b.PD.destroyScore;
		}
	}

	/// <summary>
	/// Adds score for something gone at pt and counts it toward the move's combo.
	/// </summary>
	public void IncreaseScore(int score, Point pt, int colorIndex)
	{
		if (score <= 0) return;
		Score += score;
		ComboCount++;
		JMFRelay.FireOnChangeScore(Score);

		Board b = this[pt];
		if (b != null)
		{
			var point = BMPool.GetItem<BlockPoint>("BlockPoint");
			var pos = b.Position;
			pos.z = POINT_Z;
			point.transform.position = pos;
			point.ShowPoint(Mathf.Clamp(colorIndex, 0, 6), score);
		}
	}

	const int CHAIN_BONUS = 10;
	const float POINT_Z = -5f;
	#endregion
}
