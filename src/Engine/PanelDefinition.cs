using System;
using UnityEngine;
using PriveLio.Diagnostics;

/// <summary>
/// Shared rules of a panel kind. One instance per kind lives in GameManager.PanelTypes.
/// skin holds mold names per remaining hit (index = durability); empty skin means nothing shows.
/// </summary>
public abstract class PanelDefinition
{
	#region Rules
	public string[] skin;
	public int destroyScore = 0;

	/// <summary>
	/// Whether hits on the cell (lines, splashes, items) wear this panel down.
	/// </summary>
	public bool isHitable = false;

	/// <summary>
	/// Whether pieces may fall through this cell to the cells below.
	/// </summary>
	public bool isPassable = true;

	protected virtual Type MoldComponent { get { return typeof(Panel); } }
	#endregion

	protected GameManager GM { get { return JMFUtils.GM; } }

	protected PanelDefinition(params string[] _skin)
	{
		skin = _skin;
	}

	#region Molds
	public bool HasMold { get { return skin != null && skin.Length > 0; } }

	public Mold GetMold(int durability)
	{
		Debugger.Assert(HasMold, "PanelDefinition.GetMold : no skin.");
		int index = Mathf.Clamp(durability, 0, skin.Length - 1);
		return Molds.Get(skin[index], MoldComponent);
	}
	#endregion

	#region Rules asked by the board
	/// <summary>
	/// Whether the cell holds a piece (and so gets one from above).
	/// </summary>
	public virtual bool IsFillable(BoardPanel panel)
	{
		return true;
	}

	/// <summary>
	/// True when the panel itself takes the piece's going on this cell (a bowl swallows it):
	/// GamePiece.Destroy then leaves the piece to BoardPanel.Destroy.
	/// </summary>
	public virtual bool IsPieceEffectAndDestroy()
	{
		return false;
	}

	/// <summary>
	/// Wears the panel by one hit (or fills a bowl by amount). Returns whether it changed.
	/// </summary>
	public virtual bool OnHit(BoardPanel panel, bool isByMatch, int amount)
	{
		Debugger.Assert(panel != null, "PanelDefinition.OnHit : panel is null.");
		if (!isHitable) return false;
		panel.Durability--;
		return true;
	}

	/// <summary>
	/// The panel broke: the cell becomes a plain one and may take pieces again.
	/// </summary>
	public virtual void FireOnPanelDestroyed(Board board)
	{
		Debugger.Assert(board != null, "PanelDefinition.FireOnPanelDestroyed : board is null.");
		board.ResetPanel(GM.GetPanelType<BasicPanel>(), 0);
		board.IsNeedDropCheck = true;
	}

	public virtual void OnPreView(BoardPanel panel, bool isOn)
	{
		Debugger.Assert(panel != null, "PanelDefinition.OnPreView : panel is null.");
		if (panel.GO == null) return;
		var dp = panel.GO.GetComponent<DefaultPanel>();
		if (dp != null && dp.shadowSpriteRenderer != null)
		{
			dp.SetPreview(isOn);
		}
	}
	#endregion

	public override string ToString()
	{
		return GetType().Name;
	}
}

#region Panel kinds
/// <summary>
/// The plain floor: holds a piece, checkerboard coloured.
/// </summary>
public class BasicPanel : PanelDefinition
{
	public BasicPanel() : base("panel_basic") { }
	protected override Type MoldComponent { get { return typeof(DefaultPanel); } }
}

/// <summary>
/// No cell at all: holds nothing, shows nothing, pieces don't pass.
/// </summary>
public class EmptyPanel : PanelDefinition
{
	public EmptyPanel() : base() { isPassable = false; }
	public override bool IsFillable(BoardPanel panel) { return false; }
}

/// <summary>
/// A plain cell that ants and vine may not enter.
/// </summary>
public class InvisibleObstructionPanel : PanelDefinition
{
	public InvisibleObstructionPanel() : base("panel_basic") { }
	protected override Type MoldComponent { get { return typeof(DefaultPanel); } }
}

/// <summary>
/// The hole a larva sits in; moves with the larva and is cleared with it.
/// </summary>
public class LarvaHolePanel : PanelDefinition
{
	public LarvaHolePanel() : base("crater") { isPassable = false; }
	protected override Type MoldComponent { get { return typeof(Growing); } }
	public override bool IsFillable(BoardPanel panel) { return false; }
}

/// <summary>
/// A stone block: holds no piece, breaks after durability+1 hits beside it or by lines.
/// </summary>
public class StonePanel : PanelDefinition
{
	public StonePanel() : base("stone_1", "stone_2", "stone_3")
	{
		isHitable = true;
		isPassable = false;
		destroyScore = 50;
	}
	public override bool IsFillable(BoardPanel panel) { return false; }
}

/// <summary>
/// A wooden bowl holding a piece: each chain through it fills it by the chain's length, each line
/// across it by 5; Durability is the fill still missing, and a full bowl goes.
/// </summary>
public class WoodenBowlPanel : PanelDefinition
{
	public WoodenBowlPanel() : base("bowl")
	{
		isHitable = true;
		destroyScore = 100;
	}

	/// <summary>
	/// The bowls on the current board.
	/// </summary>
	public static int TotalCount
	{
		get
		{
			var gm = JMFUtils.GM;
			return gm == null ? 0 : gm.GetBoards<WoodenBowlPanel>().Count;
		}
	}

	public override bool IsPieceEffectAndDestroy() { return true; }

	public override bool OnHit(BoardPanel panel, bool isByMatch, int amount)
	{
		Debugger.Assert(panel != null, "WoodenBowlPanel.OnHit : panel is null.");
		panel.Durability -= amount;
		// Full: marked below zero so callers see it broke.
		if (panel.Durability <= 0) panel.Durability = -1;
		return true;
	}

	public override void FireOnPanelDestroyed(Board board)
	{
		base.FireOnPanelDestroyed(board);
		JMFRelay.FireOnChangeRemainIce(TotalCount);
	}

	public override void OnPreView(BoardPanel panel, bool isOn)
	{
		Debugger.Assert(panel != null, "WoodenBowlPanel.OnPreView : panel is null.");
		if (panel.GO == null) return;
		var sr = panel.GO.GetComponent<SpriteRenderer>();
		if (sr != null) sr.color = isOn ? new Color(1f, 1f, 0.7f, 1f) : Color.white;
	}
}
#endregion
