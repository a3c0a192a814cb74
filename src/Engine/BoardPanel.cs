using System;
using UnityEngine;
using PriveLio.Diagnostics;

/// <summary>
/// What Board.Panel returns. Mirrors GamePiece on the floor side.
/// </summary>
public class BoardPanel
{
	#region State
	public Board Owner { get; private set; }
	public PanelDefinition PND { get; private set; }
	public GameObject GO { get; private set; }

	/// <summary>
	/// Hits left minus one for stones (below zero: broken); fill still missing for bowls.
	/// </summary>
	public int Durability { get; set; }

	/// <summary>
	/// What the current drag will do to this panel (a bowl's fill), set by Preview.
	/// </summary>
	public object previewData;
	#endregion

	public BoardPanel(Board owner)
	{
		Debugger.Assert(owner != null, "BoardPanel : owner is null.");
		Owner = owner;
	}

	#region Building
	/// <summary>
	/// Sets the kind and durability and swaps the shown object for the kind's mold.
	/// </summary>
	public void Reset(PanelDefinition pnd, int durability)
	{
		Debugger.Assert(pnd != null, "BoardPanel.Reset : pnd is null.");
		PND = pnd;
		Durability = durability;
		previewData = null;
		UpdateVisual();
	}

	/// <summary>
	/// Shows the skin for the current durability.
	/// </summary>
	public void UpdateVisual()
	{
		Release();
		if (PND == null || !PND.HasMold) return;

		GO = BMPool.GetItem(PND.GetMold(Durability).name);
		var t = GO.transform;
		t.parent = JMFUtils.GM.gameObject.transform;
		t.localEulerAngles = Vector3.zero;
		var pos = Owner.Position;
		pos.z = PANEL_Z;
		t.position = pos;
		JMFUtils.autoScale(GO);

		var tracker = GO.GetComponent<PanelTracker>();
		if (tracker != null) tracker.PT = Owner.PT;

		var dp = GO.GetComponent<DefaultPanel>();
		if (dp != null && dp.sprite != null && dp.sprite.Length >= 2 && dp.spriteRenderer != null && dp.shadowSpriteRenderer != null)
		{
			dp.UpdatePanel(Owner.PT);
		}
	}

	public void Release()
	{
		if (GO != null)
		{
			BMPool.Abandon(GO);
			GO = null;
		}
	}
	#endregion

	#region Hits
	/// <summary>
	/// Hits the panel: a bowl takes the piece on it and fills by previewData (or amount), a stone
	/// wears down. onComplete gets whether the panel changed; the result is the score earned.
	/// </summary>
	public int Destroy(bool isByMatch, bool isSplash, int amount, Action<bool> onComplete)
	{
		Debugger.Assert(PND != null, "BoardPanel.Destroy : PND is null.");
		int score = 0;

		if (PND.IsPieceEffectAndDestroy())
		{
			// The piece on a bowl goes into it.
			var piece = Owner.Piece;
			if (piece != null && piece.GO != null && piece.Durability <= 0)
			{
				piece.Remove();
			}
		}

		if (amount < 0)
		{
			// Preview counts a bowl's fill (the chain through it, 5 a line across it); a hit it did
			// not count (a splash beside the piece in the bowl) adds none.
			amount = previewData is int ? (int)previewData : (isByMatch ? 1 : 0);
		}
		previewData = null;

		bool changed = PND.OnHit(this, isByMatch, amount);
		if (changed)
		{
			if (Durability < 0)
			{
				score = PND.destroyScore;
			}
			else
			{
				UpdateVisual();
			}
		}

		if (onComplete != null)
		{
			onComplete(changed);
		}
		return score;
	}
	#endregion

	#region Preview
	public void OnPreView(bool isOn)
	{
		if (PND != null)
		{
			PND.OnPreView(this, isOn);
		}
	}

	public void HighLightSameColor(Color color)
	{
		if (GO == null) return;
		var sr = GO.GetComponent<SpriteRenderer>();
		if (sr != null) sr.color = color;
	}
	#endregion

	public override string ToString()
	{
		return string.Format("Panel[{0}, {1}]", PND == null ? "none" : PND.ToString(), Durability);
	}

	const float PANEL_Z = 1f;
}
