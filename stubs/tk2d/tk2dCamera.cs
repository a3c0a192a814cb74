// Stand-in for tk2d's tk2dCamera: holds the zoom factor the play scene sets; nothing is rendered.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	#region Held values
	[SerializeField]
	float zoomFactor = 1f;

	/// <summary>Magnification of the view (1 is unzoomed).</summary>
	public float ZoomFactor
	{
		get { return zoomFactor; }
		set { zoomFactor = value; }
	}
	#endregion
}
