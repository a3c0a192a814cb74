using System;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

/// <summary>
/// Shared rules of a piece kind. One instance per kind lives in GameManager.PieceTypes.
/// skin holds the mold names: per colour for coloured pieces, per remaining hit for durable ones.
/// </summary>
public abstract class PieceDefinition
{
	#region Rules
	public string[] skin;
	public int destroyScore = 20;
	public bool isMatchable = true;
	public bool isFallable = true;
	public bool isDestroyable = true;
	public bool isSlidableSide = false;
	public bool isSpecialPiece = false;
	public bool isSplashHitable = false;

	/// <summary>
	/// The power a piece of this kind fires when it is destroyed on its own.
	/// </summary>
	public virtual PERFORMPOWER BasePerformPower { get { return PERFORMPOWER.NONE; } }

	/// <summary>
	/// The component the molds of this kind carry, so the pool makes the right objects.
	/// </summary>
	protected virtual Type MoldComponent { get { return typeof(Block); } }
	#endregion

	protected GameManager GM { get { return JMFUtils.GM; } }

	protected PieceDefinition(params string[] _skin)
	{
		skin = _skin;
	}

	#region Molds
	/// <summary>
	/// The mold for a skin index; out-of-range indices use the last skin.
	/// </summary>
	public Mold GetMold(int index)
	{
		Debugger.Assert(skin != null && skin.Length > 0, "PieceDefinition.GetMold : no skin.");
		index = Mathf.Clamp(index, 0, skin.Length - 1);
		return Molds.Get(skin[index], MoldComponent);
	}
	#endregion

	#region Events
	/// <summary>
	/// The new object shows its mold's art (the boss knows its weaknesses by sprite name).
	/// </summary>
	public virtual void FireOnPieceCreate(GamePiece piece)
	{
		Debugger.Assert(piece != null, "PieceDefinition.FireOnPieceCreate : piece is null.");
		if (piece.GO == null) return;
		var sr = piece.GO.GetComponent<SpriteRenderer>();
		if (sr != null) sr.sprite = GameManager.SpriteOf(piece.GO.name);
	}

	/// <summary>
	/// Extra score for the piece's going, and the goal counting of special kinds.
	/// </summary>
	public virtual int FireOnPieceDestroy(GamePiece piece, bool isByMatch)
	{
		Debugger.Assert(piece != null, "PieceDefinition.FireOnPieceDestroy : piece is null.");
		return 0;
	}

	/// <summary>
	/// Only a mystery piece picks its own colour; everything else keeps the one it was given.
	/// </summary>
	public virtual int GetColorOfMystery(GamePiece piece)
	{
		Debugger.Assert(piece != null, "PieceDefinition.GetColorOfMystery : piece is null.");
		return piece.ColorIndex;
	}
	#endregion

	#region Powers
	/// <summary>
	/// Fires the power from the piece's cell (a line, a cross, ...).
	/// </summary>
	public virtual void PerformPower(GamePiece piece, PERFORMPOWER power)
	{
		Debugger.Assert(piece != null, "PieceDefinition.PerformPower : piece is null.");
		if (power == PERFORMPOWER.NONE || piece.Owner == null) return;
		GM.FirePower(piece.Owner, power);
	}

	/// <summary>
	/// A special hit by another special's line goes off across it: the caller passes the
	/// direction it must fire in.
	/// </summary>
	public virtual void OnComboPerformPower(GamePiece piece, PERFORMPOWER power)
	{
		Debugger.Assert(piece != null, "PieceDefinition.OnComboPerformPower : piece is null.");
		if (!isSpecialPiece) return;
		piece.isComboHit = true;
		piece.ComboPerformPower = power;
	}
	#endregion

	#region Effects
	/// <summary>
	/// Returns how long the piece's going takes to show; the score waits that long.
	/// </summary>
	public virtual float ShowDestroyEffect(GamePiece piece)
	{
		Debugger.Assert(piece != null, "PieceDefinition.ShowDestroyEffect : piece is null.");
		int color = piece.ColorIndex;
		if (color >= 0 && color < (int)PIECE_COLOR.none)
		{
			var crash = BMPool.GetItem<BlockCrash>("BlockCrash");
			crash.transform.position = piece.Position;
			crash.Play(color);
		}
		return DESTROY_DELAY;
	}

	public virtual float ShowHitEffect(GamePiece piece)
	{
		Debugger.Assert(piece != null, "PieceDefinition.ShowHitEffect : piece is null.");
		BMSoundHelper.Play("block_hit");
		return HIT_DELAY;
	}

	/// <summary>
	/// Lights a piece that the current drag will clear; off clears the preview marks.
	/// </summary>
	public virtual void OnPreView(GamePiece piece, bool isOn, bool isPreview)
	{
		Debugger.Assert(piece != null, "PieceDefinition.OnPreView : piece is null.");
		if (piece.material != null)
		{
			piece.material.SetColor("_Color", isOn ? PREVIEW_COLOR : Color.white);
		}
		if (!isOn)
		{
			piece.SpecialHitOn(false);
			piece.previewData = null;
		}
	}
	#endregion

	public override string ToString()
	{
		return GetType().Name;
	}

	protected static readonly Color PREVIEW_COLOR = new Color(1f, 1f, 0.7f, 1f);
	const float DESTROY_DELAY = 0.2f;
	const float HIT_DELAY = 0.1f;

	/// <summary>
	/// Mold names per colour with a suffix, in the order of Mission.GetBlockName.
	/// </summary>
	protected static string[] ColorSkins(string suffix)
	{
		var names = new string[(int)PIECE_COLOR.none];
		for (int i = 0; i < names.Length; i++)
		{
			names[i] = Mission.GetBlockName(i) + suffix;
		}
		return names;
	}
}

#region Coloured pieces
/// <summary>
/// A plain fruit: matched by a drag of its colour.
/// </summary>
public class NormalPiece : PieceDefinition
{
	public NormalPiece() : base(ColorSkins(string.Empty)) { }
	protected NormalPiece(params string[] _skin) : base(_skin) { }

	/// <summary>
	/// On a boss level a fruit whose sprite is one of the boss's weaknesses hits the boss.
	/// </summary>
	public override int FireOnPieceDestroy(GamePiece piece, bool isByMatch)
	{
		Debugger.Assert(piece != null, "NormalPiece.FireOnPieceDestroy : piece is null.");
		// Its sprite is named as its object (FireOnPieceCreate).
		GM.HitBossWith(piece.GO.name, piece.Position);
		return 0;
	}
}

/// <summary>
/// Clears its row when it goes.
/// </summary>
public class HorizontalPiece : NormalPiece
{
	public HorizontalPiece() : base(ColorSkins("_h")) { isSpecialPiece = true; destroyScore = 40; }
	public override PERFORMPOWER BasePerformPower { get { return PERFORMPOWER.HORIZONTAL; } }
}

/// <summary>
/// Clears its column when it goes.
/// </summary>
public class VerticalPiece : NormalPiece
{
	public VerticalPiece() : base(ColorSkins("_v")) { isSpecialPiece = true; destroyScore = 40; }
	public override PERFORMPOWER BasePerformPower { get { return PERFORMPOWER.VERTICAL; } }
}

/// <summary>
/// Clears its row and its column when it goes.
/// </summary>
public class CrossPiece : NormalPiece
{
	public CrossPiece() : base(ColorSkins("_c")) { isSpecialPiece = true; destroyScore = 60; }
	public override PERFORMPOWER BasePerformPower { get { return PERFORMPOWER.CROSS; } }
}

/// <summary>
/// A fruit that changes colour each turn (MysteriousPump), shown by Mystery.
/// </summary>
public class MisteriousPiece : PieceDefinition
{
	public MisteriousPiece() : base(ColorSkins("_mystery")) { }
	protected override Type MoldComponent { get { return typeof(Mystery); } }

	/// <summary>
	/// The colour a mystery piece takes: the one set by Change, else a random one of the level.
	/// </summary>
	public override int GetColorOfMystery(GamePiece piece)
	{
		Debugger.Assert(piece != null, "MisteriousPiece.GetColorOfMystery : piece is null.");
		if (piece.ColorIndex >= 0 && piece.ColorIndex < (int)PIECE_COLOR.none)
		{
			return piece.ColorIndex;
		}
		return GM.RandomColor();
	}

	public override void FireOnPieceCreate(GamePiece piece)
	{
		base.FireOnPieceCreate(piece);
		piece.isJustSpawn = true;
	}

	/// <summary>
	/// Turns the piece into another colour of the level, then reports its cell.
	/// </summary>
	public void Change(GamePiece piece, Action<Board> onComplete)
	{
		Debugger.Assert(piece != null, "MisteriousPiece.Change : piece is null.");
		int color = GM.RandomColor(piece.ColorIndex);
		piece.Reset(this, color, -1);
		piece.isJustSpawn = false;
		if (onComplete != null)
		{
			onComplete(piece.Owner);
		}
	}
}
#endregion

#region Obstacles and goal pieces
/// <summary>
/// A leaf: not matched, breaks under hits beside it or lines; its skin shows the hits left.
/// </summary>
public class LeafPiece : NormalPiece
{
	public LeafPiece() : base("leaf", "leaf_2", "leaf_3")
	{
		isMatchable = false;
		isSplashHitable = true;
		destroyScore = 30;
	}

	public override int FireOnPieceDestroy(GamePiece piece, bool isByMatch)
	{
		return 0;
	}
}

/// <summary>
/// An ant: walks each turn (AntPump), goes under hits; a goal of ant levels.
/// </summary>
public class AntPiece : PieceDefinition
{
	public AntPiece() : base("ant")
	{
		isMatchable = false;
		isFallable = false;
		isSplashHitable = true;
		destroyScore = 50;
	}
	protected override Type MoldComponent { get { return typeof(Ant); } }

	public override int FireOnPieceDestroy(GamePiece piece, bool isByMatch)
	{
		Debugger.Assert(piece != null, "AntPiece.FireOnPieceDestroy : piece is null.");
		GM.AnimateAntBossMission(piece.Owner, 0);
		return 0;
	}
}

/// <summary>
/// A larva on its hole: moves each turn (GrowingPump), goes under hits; a goal of larva levels.
/// </summary>
public class LarvaPiece : PieceDefinition
{
	public LarvaPiece() : base("larva")
	{
		isMatchable = false;
		isFallable = false;
		isSplashHitable = true;
		destroyScore = 50;
	}
	protected override Type MoldComponent { get { return typeof(GrowingMonster); } }

	public override int FireOnPieceDestroy(GamePiece piece, bool isByMatch)
	{
		Debugger.Assert(piece != null, "LarvaPiece.FireOnPieceDestroy : piece is null.");
		GM.AnimateGrowingCollectMission(piece.Owner, 0);
		return 0;
	}
}

/// <summary>
/// A jam jar that falls with the fruits and breaks under hits.
/// </summary>
public class JamPiece : PieceDefinition
{
	public JamPiece() : base("jam")
	{
		isMatchable = false;
		isSplashHitable = true;
	}
	protected override Type MoldComponent { get { return typeof(Jam); } }
}

/// <summary>
/// A treasure bottle: falls with the fruits and is collected at the bottom row.
/// </summary>
public class TreasurePiece : PieceDefinition
{
	public TreasurePiece() : base("treasure")
	{
		isMatchable = false;
		isDestroyable = false;
		destroyScore = 0;
	}
}
#endregion
