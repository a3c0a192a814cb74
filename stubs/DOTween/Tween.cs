// Stand-in for DOTween's Tween base, TweenCallback, Ease and LoopType: the clock, loops, id and completion callback.
using System;

namespace DG.Tweening
{
	#region Types
	public delegate void TweenCallback();

	/// <summary>The eases the game uses.</summary>
	public enum Ease
	{
		Linear,
		InQuad,
		OutQuad
	}

	/// <summary>Yoyo plays odd loops backwards; Restart starts each loop from the start value.</summary>
	public enum LoopType
	{
		Restart,
		Yoyo
	}
	#endregion

	/// <summary>
	/// A tweener or a sequence. The clock is the time played over all loops; GoTo renders it and fires
	/// OnComplete once at the end. Tweens play on their own from the next frame unless a sequence takes them.
	/// </summary>
	public abstract class Tween
	{
		#region Settings
		internal object id;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		#endregion

		#region State
		internal Sequence owner;
		internal bool started;
		internal bool completed;
		internal bool killed;
		internal float elapsed;
		#endregion

		protected Tween()
		{
			DOTween.Track( this );
		}

		#region Timing
		internal abstract float Duration { get; }

		internal bool IsInfinite
		{
			get { return loops < 0 && owner == null; }
		}

		internal float FullDuration
		{
			get { return Duration * Math.Max( loops, 1 ); }
		}

		internal abstract void Startup();

		internal abstract void Render( float t, bool atEnd );

		internal void GoTo( float t, bool forceEnd = false )
		{
			if( killed || completed )
			{
				return;
			}
			if( !started )
			{
				started = true;
				Startup();
				if( killed )
				{
					return;
				}
			}
			bool atEnd = forceEnd || !IsInfinite && t >= FullDuration;
			if( atEnd && !IsInfinite )
			{
				t = FullDuration;
			}
			elapsed = Math.Max( t, 0f );
			Render( elapsed, atEnd );
			if( killed )
			{
				return;
			}
			if( atEnd )
			{
				completed = true;
				onComplete?.Invoke();
			}
		}

		/// <summary>Position in the current loop as 0..1 before easing; Yoyo plays odd loops backwards.</summary>
		internal float TimeRatio( float t, bool atEnd )
		{
			float duration = Duration;
			int loop = 0;
			float ratio = 1f;
			if( atEnd )
			{
				loop = IsInfinite ? 0 : Math.Max( loops, 1 ) - 1;
			}
			else if( duration > 0f )
			{
				loop = (int)Math.Floor( t / duration );
				ratio = ( t - loop * duration ) / duration;
			}
			return loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - ratio : ratio;
		}

		internal static float Eased( Ease ease, float t )
		{
			switch( ease )
			{
				case Ease.InQuad:
					return t * t;
				case Ease.OutQuad:
					return -t * ( t - 2f );
				default:
					return t;
			}
		}
		#endregion

		#region Control
		internal void Kill()
		{
			killed = true;
			DOTween.Forget( this );
		}

		/// <summary>Jumps to the end firing OnComplete, then dies; an endless tween ends where its loop ends.</summary>
		internal void Complete()
		{
			if( killed )
			{
				return;
			}
			GoTo( IsInfinite ? elapsed : FullDuration, true );
			Kill();
		}

		internal void Step( float dt )
		{
			GoTo( elapsed + dt );
			if( completed )
			{
				Kill();
			}
		}
		#endregion
	}
}
