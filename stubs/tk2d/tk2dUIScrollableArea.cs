// Stand-in for tk2d's tk2dUIScrollableArea: holds the content and visible lengths and the scroll value, and moves the content to match.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
	#region Settings
	/// <summary>The object holding the scrolled content; it moves as Value changes.</summary>
	public GameObject contentContainer;

	[SerializeField]
	float contentLength;
	[SerializeField]
	float visibleAreaLength = 1f;
	[SerializeField]
	float percent;
	#endregion

	#region Values
	/// <summary>Length of all the content along the scroll axis.</summary>
	public float ContentLength
	{
		get { return contentLength; }
		set
		{
			contentLength = value;
			MoveContent();
		}
	}

	/// <summary>Length of the window onto the content.</summary>
	public float VisibleAreaLength
	{
		get { return visibleAreaLength; }
		set
		{
			visibleAreaLength = value;
			MoveContent();
		}
	}

	/// <summary>Scroll position from 0 (start) to 1 (end); values outside are clamped.</summary>
	public float Value
	{
		get { return percent; }
		set
		{
			percent = Mathf.Clamp01( value );
			MoveContent();
		}
	}
	#endregion

	#region Scrolling
	/// <summary>Shifts the content up by Value times the part that does not fit.</summary>
	void MoveContent()
	{
		if( contentContainer == null )
		{
			return;
		}
		float offset = percent * Mathf.Max( contentLength - visibleAreaLength, 0f );
		Vector3 p = contentContainer.transform.localPosition;
		p.y = offset;
		contentContainer.transform.localPosition = p;
	}
	#endregion
}
