// Stand-in for DOTween's Tween base, TweenCallback, Ease and LoopType: the id and ease on top of HOTween's clock, loops and completion.
using Holoville.HOTween.Core;

namespace DG.Tweening
{
	#region Types
	public delegate void TweenCallback();

	/// <summary>The eases the game uses, numbered as HOTween's EaseType so its EaseCurve computes them.</summary>
	public enum Ease
	{
		Linear = Holoville.HOTween.EaseType.Linear,
		InQuad = Holoville.HOTween.EaseType.EaseInQuad,
		OutQuad = Holoville.HOTween.EaseType.EaseOutQuad
	}

	/// <summary>Yoyo plays odd loops backwards; Restart starts each loop from the start value. Numbered as HOTween's LoopType.</summary>
	public enum LoopType
	{
		Restart = Holoville.HOTween.LoopType.Restart,
		Yoyo = Holoville.HOTween.LoopType.Yoyo
	}
	#endregion

	/// <summary>
	/// A tweener or a sequence, played by HOTween's runner as one of its TweenComponents (clock, loops,
	/// OnComplete, Kill and Complete are HOTween's). Tweens play on their own from the next frame unless a sequence takes them.
	/// </summary>
	public abstract class Tween : TweenComponent
	{
		#region Settings
		/// <summary>DOTween's id, compared by value; it hides HOTween's string id, which stays unused.</summary>
		internal new object id;
		internal Ease ease = Ease.OutQuad;
		#endregion

		protected Tween()
		{
			Holoville.HOTween.HOTween.Track( this );
			isPlaying = true;
		}
	}
}
