using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;
using Holoville.HOTween;

/// <summary>
/// A board cell at PT (x the column from the left, y the row from the bottom).
/// </summary>
public class Board
{
	/// <summary>
	/// STABLE at rest, WAIT_DESTROY while a hit on it is pending, SWAP while pieces trade places.
	/// </summary>
	public enum STATE
	{
		STABLE,
		SWAP,
		WAIT_DESTROY,
	}

	GameManager GM { get { return JMFUtils.GM; } }

	public Board(int x, int y)
	{
		PT = new Point(x, y);
		Panel = new BoardPanel(this);
	}

	#region Place
	public Point PT { get; private set; }
	public int X { get { return PT.x; } }
	public int Y { get { return PT.y; } }

	/// <summary>
	/// Cell centre relative to the GameManager: the board is centred on it, one cell is GM.Size.
	/// </summary>
	public Vector3 LocalPosition
	{
		get
		{
			float size = GM.Size;
			return new Vector3((X - (GM.MaxW - 1) * 0.5f) * size, (Y - (GM.MaxH - 1) * 0.5f) * size, 0f);
		}
	}

	public Vector3 Position
	{
		get { return GM.transform.position + LocalPosition; }
	}
	#endregion

	#region Contents
	GamePiece piece;
	/// <summary>
	/// Setting a piece makes this board its owner (the piece's tracker follows).
	/// </summary>
	public GamePiece Piece
	{
		get { return piece; }
		set
		{
			piece = value;
			if (piece != null)
			{
				piece.Owner = this;
			}
		}
	}

	public BoardPanel Panel { get; private set; }

	public PieceDefinition PD { get { return piece == null ? null : piece.PD; } }
	public PanelDefinition PND { get { return Panel == null ? null : Panel.PND; } }
	public int ColorIndex { get { return piece == null ? -1 : piece.ColorIndex; } }

	/// <summary>
	/// Holds a live piece.
	/// </summary>
	public bool IsFilled
	{
		get { return piece != null && piece.PD != null && piece.GO != null; }
	}

	/// <summary>
	/// Can join a drag: a matchable piece with no vine over it.
	/// </summary>
	public bool IsMatchable
	{
		get { return IsFilled && piece.IsMatchable() && VineInfo < 0 && State == STATE.STABLE; }
	}

	public STATE State { get; set; }

	public bool IsStable
	{
		get { return State == STATE.STABLE && (piece == null || piece.GO == null || piece.IsStable); }
	}
	#endregion

	#region Flags
	/// <summary>
	/// Part of the released drag; MatchPump takes it.
	/// </summary>
	public bool IsSelected { get; set; }
	public bool IsNeedDropCheck { get; set; }
	public bool IsStealed { get; set; }
	/// <summary>
	/// The special made here is a cross (a long chain) rather than a line.
	/// </summary>
	public bool IsThirdSpecial { get; set; }
	/// <summary>
	/// Top cell of its column that holds pieces: new pieces come in here.
	/// </summary>
	public bool IsSpawnPoint { get; set; }
	/// <summary>
	/// Set on the last cell of a long drag: when its piece goes, it comes back as a special.
	/// </summary>
	public MarshmallowEffect marsh;
	#endregion

	#region Cracker and vine
	int shadedDurability = -1;
	public GameObject CrackerGO { get; private set; }

	/// <summary>
	/// A cracker under the piece: -1 none, otherwise hits left minus one.
	/// </summary>
	public int ShadedDurability
	{
		get { return shadedDurability; }
		set
		{
			int old = shadedDurability;
			shadedDurability = Mathf.Max(-1, value);
			CrackerGO = ShowDecoration(CrackerGO, shadedDurability < 0 ? null : "cracker_" + Mathf.Min(3, shadedDurability + 1));
			if ((old < 0) != (shadedDurability < 0))
			{
				JMFRelay.FireOnChangeRemainShadeForDisplay();
			}
		}
	}

	int vineInfo = -1;
	public GameObject VineGO { get; private set; }

	/// <summary>
	/// Vine over the cell: -1 none, otherwise hits left minus one. A vined piece can't be chained
	/// and a hit takes the vine instead of the piece.
	/// </summary>
	public int VineInfo
	{
		get { return vineInfo; }
		set
		{
			vineInfo = Mathf.Max(-1, value);
			VineGO = ShowDecoration(VineGO, vineInfo < 0 ? null : "vine");
		}
	}

	/// <summary>
	/// Swaps the pooled object shown over the cell; null name shows nothing.
	/// </summary>
	GameObject ShowDecoration(GameObject current, string name)
	{
		if (current != null && (name == null || current.name != name))
		{
			BMPool.Abandon(current);
			current = null;
		}
		if (name != null && current == null)
		{
			current = BMPool.GetItem(Molds.Get(name, typeof(SpriteRenderer)).name);
			current.name = name;
			current.transform.parent = GM.gameObject.transform;
			var pos = Position;
			pos.z = name == "vine" ? VINE_Z : CRACKER_Z;
			current.transform.position = pos;
			JMFUtils.autoScale(current);
		}
		return current;
	}

	public void ObjectOnPreview(GameObject go, Color color)
	{
		if (go == null) return;
		var sr = go.GetComponent<SpriteRenderer>();
		if (sr != null) sr.color = color;
	}
	#endregion

	#region Neighbours
	public Board Top { get; set; }
	public Board Bottom { get; set; }
	public Board Left { get; set; }
	public Board Right { get; set; }
	public Board TopLeft { get; set; }
	public Board TopRight { get; set; }
	public Board BottomLeft { get; set; }
	public Board BottomRight { get; set; }

	/// <summary>
	/// All eight neighbours that exist, straight ones first.
	/// </summary>
	public List<Board> Neighbours { get; private set; }

	public Board this[JMF_DIRECTION direction]
	{
		get
		{
			switch (direction)
			{
				case JMF_DIRECTION.UP: return Top;
				case JMF_DIRECTION.DOWN: return Bottom;
				case JMF_DIRECTION.LEFT: return Left;
				case JMF_DIRECTION.RIGHT: return Right;
				case JMF_DIRECTION.UP_LEFT: return TopLeft;
				case JMF_DIRECTION.UP_RIGHT: return TopRight;
				case JMF_DIRECTION.DOWN_LEFT: return BottomLeft;
				case JMF_DIRECTION.DOWN_RIGHT: return BottomRight;
			}
			return null;
		}
	}

	/// <summary>
	/// Called once the whole grid exists.
	/// </summary>
	public void LinkNeighbours()
	{
		Top = GM.GetBoard(X, Y + 1);
		Bottom = GM.GetBoard(X, Y - 1);
		Left = GM.GetBoard(X - 1, Y);
		Right = GM.GetBoard(X + 1, Y);
		TopLeft = GM.GetBoard(X - 1, Y + 1);
		TopRight = GM.GetBoard(X + 1, Y + 1);
		BottomLeft = GM.GetBoard(X - 1, Y - 1);
		BottomRight = GM.GetBoard(X + 1, Y - 1);

		Neighbours = new List<Board>();
		foreach (var b in new[] { Top, Bottom, Left, Right, TopLeft, TopRight, BottomLeft, BottomRight })
		{
			if (b != null) Neighbours.Add(b);
		}
	}

	/// <summary>
	/// The cells from the next one in the direction out to the edge, nearest first.
	/// </summary>
	public List<Board> GetBoardsInDirection(JMF_DIRECTION direction)
	{
		var list = new List<Board>();
		Board b = this[direction];
		while (b != null)
		{
			list.Add(b);
			b = b[direction];
		}
		return list;
	}

	public bool IsNeighbour(Board other)
	{
		return other != null && Neighbours.Contains(other);
	}
	#endregion

	#region Pieces in and out
	/// <summary>
	/// Puts a piece of the kind here (reusing the piece holder), e.g. a boss's throw or a larva.
	/// </summary>
	public void ResetPiece(PieceDefinition pd, int colorIndex, int durability = -1)
	{
		Debugger.Assert(pd != null, "Board.ResetPiece : pd is null.");
		if (piece == null)
		{
			Piece = new GamePiece(this, pd, colorIndex, durability);
		}
		else
		{
			piece.Owner = this;
			piece.Reset(pd, colorIndex, durability);
		}
	}

	/// <summary>
	/// Changes the floor; colour is kept for kinds that have one (none of ours do).
	/// </summary>
	public void ResetPanel(PanelDefinition pnd, int durability, int colorIndex = 0)
	{
		Debugger.Assert(pnd != null, "Board.ResetPanel : pnd is null.");
		Panel.Reset(pnd, durability);
	}

	public void RemovePiece()
	{
		if (piece != null)
		{
			piece.Remove();
			piece = null;
		}
		IsNeedDropCheck = true;
	}

	/// <summary>
	/// withPanel also clears a larva hole or other floor under the piece back to a plain one.
	/// </summary>
	public void RemovePiece(bool withPanel)
	{
		RemovePiece();
		if (withPanel && !(PND is BasicPanel))
		{
			ResetPanel(GM.GetPanelType<BasicPanel>(), 0);
		}
	}

	/// <summary>
	/// Removes the piece with its crash shown and no score (an ant steps on it).
	/// </summary>
	public void RemovePieceAndShowEffect()
	{
		if (IsFilled)
		{
			piece.PD.ShowDestroyEffect(piece);
		}
		RemovePiece();
	}

	public void DeleteMarshmallow()
	{
		if (marsh != null)
		{
			BMPool.Abandon(marsh.gameObject);
			marsh = null;
		}
		GM.OnSpecialCreated();
	}
	#endregion

	#region Hits
	int pendingHits;

	public void Hit(float delay)
	{
		Hit(false, PERFORMPOWER.NONE, delay);
	}

	/// <summary>
	/// Hits the cell after delay seconds: vine first, else the piece (firing power from it), else a
	/// hitable panel; a cracker under it breaks too. The cell waits (WAIT_DESTROY) meanwhile.
	/// </summary>
	public void Hit(bool isByMatch, PERFORMPOWER power, float delay)
	{
		pendingHits++;
		State = STATE.WAIT_DESTROY;
		GM.Delay(delay, () =>
		{
			HitBossWithWhatGoes(() => DoHit(isByMatch, power, false));
			pendingHits--;
			if (pendingHits <= 0)
			{
				pendingHits = 0;
				State = STATE.STABLE;
			}
		});
	}

	/// <summary>
	/// An item's hit (spoon, wand): at once, and the piece goes whatever its durability.
	/// </summary>
	public void ItemHit()
	{
		HitBossWithWhatGoes(() => DoHit(false, IsFilled ? piece.PD.BasePerformPower : PERFORMPOWER.NONE, true));
	}

	/// <summary>
	/// A splash after delay seconds; the cell waits (WAIT_DESTROY) meanwhile, so what sat beside
	/// the match is what it hits, not what would fall in.
	/// </summary>
	public void SplashHit(float delay)
	{
		pendingHits++;
		State = STATE.WAIT_DESTROY;
		GM.Delay(delay, () =>
		{
			HitBossWithWhatGoes(SplashHit);
			pendingHits--;
			if (pendingHits <= 0)
			{
				pendingHits = 0;
				State = STATE.STABLE;
			}
		});
	}

	/// <summary>
	/// A splash from a match beside the cell: breaks crackers, leaves, stones, ants and larvae.
	/// </summary>
	public void SplashHit()
	{
		if (VineInfo >= 0)
		{
			VineInfo--;
			IsNeedDropCheck = true;
			return;
		}
		if (IsFilled && piece.IsSplashHitable() && piece.IsDestroyable())
		{
			piece.isHit = true;
			piece.Destroy(false, PERFORMPOWER.NONE, false, true);
		}
		else if (!IsFilled && PND != null && PND.isHitable)
		{
			HitPanel(false);
		}
		if (ShadedDurability >= 0)
		{
			ShadedDurability--;
		}
		IsNeedDropCheck = true;
	}

	void DoHit(bool isByMatch, PERFORMPOWER power, bool force)
	{
		IsNeedDropCheck = true;
		if (VineInfo >= 0)
		{
			VineInfo = force ? -1 : VineInfo - 1;
			return;
		}

		if (IsFilled && piece.IsDestroyable())
		{
			if (power == PERFORMPOWER.NONE && piece.isComboHit)
			{
				power = piece.ComboPerformPower;
			}
			if (force)
			{
				piece.Durability = 0;
			}
			piece.isHit = true;
			piece.Destroy(isByMatch, power, force, true);
		}
		else if (PND != null && PND.isHitable)
		{
			HitPanel(isByMatch);
		}

		if (ShadedDurability >= 0)
		{
			ShadedDurability--;
		}
	}

	/// <summary>
	/// Runs a hit; each of the boss's weapons after the fruits (Mission.GetAttackSpriteName: leaf,
	/// cracker, stone, vine, ant, crater) that it takes off the cell hits the boss.
	/// </summary>
	void HitBossWithWhatGoes(Action hit)
	{
		Func<bool[]> held = () => new[] { PD is LeafPiece, ShadedDurability >= 0, PND is StonePanel, VineInfo >= 0, PD is AntPiece, PND is LarvaHolePanel };
		bool[] before = held();
		hit();
		bool[] after = held();
		for (int i = 0; i < before.Length; i++)
		{
			if (before[i] && !after[i])
			{
				GM.HitBossWith(Mission.GetAttackSpriteName[(int)PIECE_COLOR.none + i], Position);
			}
		}
	}

	void HitPanel(bool isByMatch)
	{
		int score = Panel.Destroy(isByMatch, false, -1, (changed) =>
		{
			if (changed && Panel.Durability < 0)
			{
				PND.FireOnPanelDestroyed(this);
			}
		});
		if (score > 0)
		{
			GM.IncreaseScore(score, PT, (int)PIECE_COLOR.none);
		}
	}
	#endregion

	#region Falling
	/// <summary>
	/// Pulls a piece into this cell if it is empty (from above, from the spawn above the column, or
	/// sliding from an upper corner when nothing can come straight down), then asks the cell above.
	/// DropPump calls it on the bottom row each frame; IsStealed keeps it to once a pass.
	/// </summary>
	public void StealPiece()
	{
		if (IsStealed) return;
		IsStealed = true;
		IsNeedDropCheck = false;

		if (NeedsPiece)
		{
			if (Top != null && Top.CanGive(false))
			{
				TakeFrom(Top, false);
			}
			else if (IsSpawnPoint)
			{
				Spawn();
			}
			else if (!CanBeFedFromAbove())
			{
				if (TopLeft != null && TopLeft.CanGive(true) && !TopLeft.CanFallStraight())
				{
					TakeFrom(TopLeft, true);
				}
				else if (TopRight != null && TopRight.CanGive(true) && !TopRight.CanFallStraight())
				{
					TakeFrom(TopRight, true);
				}
			}
		}

		if (Top != null) Top.StealPiece();
	}

	/// <summary>
	/// Empty, fillable and not waiting for a hit.
	/// </summary>
	public bool NeedsPiece
	{
		get
		{
			return State == STATE.STABLE && (piece == null || piece.GO == null)
				&& PND != null && PND.IsFillable(Panel);
		}
	}

	bool CanGive(bool mustBeStable)
	{
		if (!IsFilled || State != STATE.STABLE || VineInfo >= 0) return false;
		if (!piece.IsFallable()) return false;
		if (mustBeStable && !piece.IsStable) return false;
		return true;
	}

	bool CanFallStraight()
	{
		return Bottom != null && Bottom.NeedsPiece;
	}

	/// <summary>
	/// Whether a piece will still come down this column: a falling piece or a spawn point above,
	/// with no blocker in between.
	/// </summary>
	bool CanBeFedFromAbove()
	{
		for (Board b = Top; b != null; b = b.Top)
		{
			if (b.PND == null || !b.PND.isPassable || b.VineInfo >= 0) return false;
			if (b.IsFilled)
			{
				return b.piece.IsFallable();
			}
			if (!b.PND.IsFillable(b.Panel)) return false;
			if (b.IsSpawnPoint) return true;
		}
		return false;
	}

	void TakeFrom(Board src, bool fromSide)
	{
		var p = src.piece;
		src.piece = null;
		src.IsNeedDropCheck = true;
		Piece = p;
		bool end = Bottom == null || !Bottom.NeedsPiece;
		p.Drop(end, fromSide);
	}

	void Spawn()
	{
		PieceDefinition pd;
		int color;
		GM.NextSpawn(this, out pd, out color);
		ResetPiece(pd, color, -1);
		piece.isJustSpawn = true;
		piece.Position = Position + Vector3.up * GM.Size;
		bool end = Bottom == null || !Bottom.NeedsPiece;
		piece.Drop(end, false);
	}
	#endregion

	#region Reset
	/// <summary>
	/// Empties the cell of everything (a new level is being built).
	/// </summary>
	public void Clear()
	{
		if (piece != null)
		{
			piece.Remove();
			piece = null;
		}
		Panel.Release();
		ShadedDurability = -1;
		VineInfo = -1;
		if (marsh != null)
		{
			BMPool.Abandon(marsh.gameObject);
			marsh = null;
		}
		pendingHits = 0;
		State = STATE.STABLE;
		IsSelected = false;
		IsNeedDropCheck = false;
		IsStealed = false;
		IsThirdSpecial = false;
	}
	#endregion

	#region Animation
	/// <summary>
	/// Spins the piece once, then calls back with the given board (the wand's targets).
	/// </summary>
	public void RotateAnimation(Board target, Action<object> onComplete)
	{
		if (!IsFilled)
		{
			if (onComplete != null) onComplete(target);
			return;
		}
		var t = piece.PieceTransform;
		var parms = new TweenParms()
			.Prop("localEulerAngles", new Vector3(0f, 0f, 360f))
			.OnComplete(() =>
			{
				if (t != null) t.localEulerAngles = Vector3.zero;
				if (onComplete != null) onComplete(target);
			});
		HOTween.To(t, ROTATE_TIME, parms);
	}
	#endregion

	/// <summary>
	/// Short text of the cell for a printed board: piece kind and colour, panel, cracker, vine.
	/// </summary>
	public override string ToString()
	{
		return string.Format("Board{0}[{1}, {2}, shade {3}, vine {4}]", PT, piece == null ? "empty" : piece.ToString(), Panel, ShadedDurability, VineInfo);
	}

	const float CRACKER_Z = 0.5f;
	const float VINE_Z = -0.5f;
	const float ROTATE_TIME = 0.3f;
}
