using UnityEngine;
using PriveLio.Diagnostics;

public static class JMFUtils
{
	static GameManager gm;

	/// <summary>
	/// The GameManager of the play scene; looked up again when the one held was destroyed.
	/// </summary>
	public static GameManager GM
	{
		get
		{
			if (gm == null)
			{
				gm = Object.FindObjectOfType<GameManager>();
			}
			return gm;
		}
		set
		{
			gm = value;
		}
	}

	#region Scaling
	/// <summary>
	/// Art is one world unit square, so a cell object is scaled to the cell size.
	/// </summary>
	public static void autoScale(GameObject go)
	{
		Debugger.Assert(go != null, "JMFUtils.autoScale : go is null.");
		float size = GM != null ? GM.Size : GameManager.DEFAULT_SIZE;
		go.transform.localScale = Vector3.one * size;
	}

	/// <summary>
	/// Pieces sit a little inside their cell so neighbours don't touch.
	/// </summary>
	public static void autoScalePadded(GameObject go)
	{
		Debugger.Assert(go != null, "JMFUtils.autoScalePadded : go is null.");
		float size = GM != null ? GM.Size : GameManager.DEFAULT_SIZE;
		go.transform.localScale = Vector3.one * size * PADDING;
	}
	#endregion

	const float PADDING = 0.9f;
}
