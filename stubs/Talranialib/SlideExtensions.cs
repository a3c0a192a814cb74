// Stand-in for Talranialib's slide extension: SlideLocal moves an object by an offset from where
// it is, over a time, as a HOTween tween (so it can go into a Sequence). Outside the Talranialib
// namespace because the game calls it without importing that namespace.
using Holoville.HOTween;
using UnityEngine;

public static class TalraniaSlideExtensions
{
	#region Slides
	/// <summary>A tween moving go's local position by offset over duration seconds, from wherever it starts.</summary>
	public static Tweener SlideLocal( this GameObject go, Vector3 offset, float duration )
	{
		if( go == null ) throw new System.ArgumentNullException( "go" );
		return HOTween.To( go.transform, duration, new TweenParms().Prop( "localPosition", offset, true ) );
	}
	#endregion
}
