// Stand-in for HOTween's common base of Tweener and Sequence: ids, loops, callbacks and the clock.
using System;

namespace Holoville.HOTween.Core
{
	/// <summary>
	/// Something that plays over time: a Tweener or a Sequence. The clock is the time played so far
	/// over all loops; GoTo renders that time, fires OnStart once, OnUpdate every render and OnComplete
	/// once at the end.
	/// </summary>
	public abstract class TweenComponent
	{
		#region Settings
		internal string id;
		internal int intId = -1;
		/// <summary>Loop count; any negative value plays forever.</summary>
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal TweenDelegate.TweenCallback onStart;
		internal TweenDelegate.TweenCallback onUpdate;
		internal TweenDelegate.TweenCallback onComplete;
		#endregion

		#region State
		/// <summary>The sequence (HOTween's or DOTween's) that plays this one; null for a tween HOTween plays itself.</summary>
		internal TweenComponent owner;
		internal bool isPlaying;
		internal bool started;
		internal bool completed;
		internal float elapsed;
		bool isDestroyed;

		/// <summary>True once killed or completed; a destroyed tween never moves anything again.</summary>
		public bool destroyed
		{
			get { return isDestroyed; }
		}
		#endregion

		#region Timing
		/// <summary>Length of one loop in seconds.</summary>
		internal abstract float Duration { get; }

		/// <summary>Endless only when HOTween plays it; inside a sequence an endless tween plays one loop.</summary>
		internal bool IsInfinite
		{
			get { return loops < 0 && owner == null; }
		}

		/// <summary>All loops together (one loop for an endless tween).</summary>
		internal float FullDuration
		{
			get { return Duration * Math.Max( loops, 1 ); }
		}

		/// <summary>Sets the clock to t seconds and renders it; reaching the end completes.</summary>
		internal void GoTo( float t )
		{
			GoTo( t, false );
		}

		void GoTo( float t, bool forceEnd )
		{
			if( isDestroyed || completed )
			{
				return;
			}
			if( !started )
			{
				started = true;
				Startup();
				if( isDestroyed )
				{
					return;
				}
				onStart?.Invoke();
			}
			bool atEnd = forceEnd || !IsInfinite && t >= FullDuration;
			if( atEnd && !IsInfinite )
			{
				t = FullDuration;
			}
			elapsed = Math.Max( t, 0f );
			Render( elapsed, atEnd );
			if( isDestroyed )
			{
				return;
			}
			onUpdate?.Invoke();
			if( atEnd && !completed )
			{
				completed = true;
				onComplete?.Invoke();
			}
		}

		/// <summary>Position in the current loop as 0..1; Yoyo plays odd loops backwards.</summary>
		internal float TimeRatio( float t, bool atEnd )
		{
			float duration = Duration;
			int loop;
			float pos;
			if( atEnd )
			{
				// An endless tween completed early ends on its forward end.
				loop = IsInfinite ? 0 : Math.Max( loops, 1 ) - 1;
				pos = duration;
			}
			else if( duration <= 0f )
			{
				loop = 0;
				pos = 0f;
			}
			else
			{
				loop = (int)Math.Floor( t / duration );
				pos = t - loop * duration;
			}
			float ratio = duration <= 0f ? 1f : pos / duration;
			if( loopType == LoopType.Yoyo && loop % 2 == 1 )
			{
				ratio = 1f - ratio;
			}
			return ratio;
		}

		/// <summary>Captures the start values; called once, on the first render.</summary>
		internal abstract void Startup();

		/// <summary>Shows time t (over all loops); atEnd means the final state of the last loop.</summary>
		internal abstract void Render( float t, bool atEnd );

		/// <summary>Back to time zero for a sequence's next loop, keeping the captured start values.</summary>
		internal virtual void Rewind()
		{
			completed = false;
			elapsed = 0f;
			if( started && !isDestroyed )
			{
				Render( 0f, false );
			}
		}
		#endregion

		#region Control
		/// <summary>Stops for good without firing any callback.</summary>
		public void Kill()
		{
			if( isDestroyed )
			{
				return;
			}
			isDestroyed = true;
			isPlaying = false;
			HOTween.Forget( this );
		}

		/// <summary>
		/// Jumps to the end, firing the callbacks on the way, then dies. An endless tween ends where
		/// the loop it is in ends.
		/// </summary>
		internal void Complete()
		{
			if( isDestroyed )
			{
				return;
			}
			if( !completed )
			{
				GoTo( IsInfinite ? elapsed : FullDuration, true );
			}
			Kill();
		}

		/// <summary>Advances a tween HOTween plays by dt seconds; a finished one dies.</summary>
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
