using UnityEngine;

/// <summary>
/// PT is the cell the piece is on (GamePiece keeps it up to date). Block turns the tracker off
/// while the object rests in the pool.
/// </summary>
public class PieceTracker : MonoBehaviour
{
	public Point PT = default(Point);

	#region Pointer
	void OnMouseDown()
	{
		if (!enabled || JMFUtils.GM == null) return;
		JMFUtils.GM.OnPieceDown(PT);
	}

	void OnMouseEnter()
	{
		if (!enabled || JMFUtils.GM == null) return;
		JMFUtils.GM.OnPieceEnter(PT);
	}

	void OnMouseUp()
	{
		if (!enabled || JMFUtils.GM == null) return;
		JMFUtils.GM.OnPieceUp(PT);
	}

	/// <summary>
	/// The piece covers its cell's panel, so a tap with an item chosen is the cell's tap.
	/// </summary>
	void OnMouseUpAsButton()
	{
		if (!enabled || JMFUtils.GM == null) return;
		var overlay = JMFUtils.GM.playOverlayHandler;
		if (overlay != null && overlay.equipment != GAME_ITEM.NONE)
		{
			JMFRelay.FireOnClickPanel(PT);
		}
	}
	#endregion
}
