// Stand-in for HOTween's Sequence: a timeline of tweens, intervals and callbacks that plays once Play is called.
using System;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Sequence : TweenComponent
	{
		#region Timeline
		readonly Timeline timeline;
		/// <summary>The loop last rendered, so a jump across loops plays out the loops it passes.</summary>
		int lastLoop;
		#endregion

		#region Construction
		public Sequence() : this( new SequenceParms() )
		{
		}

		/// <summary>Paused until Play.</summary>
		public Sequence( SequenceParms parms )
		{
			timeline = new Timeline( this );
			intId = parms.intId;
			loops = parms.loops;
			onComplete = parms.onComplete;
			HOTween.Track( this );
		}
		#endregion

		#region Building
		/// <summary>Places the tween (or sequence) at the end of the timeline; the sequence plays it from now on.</summary>
		public void Append( TweenComponent twMember )
		{
			Insert( Duration, twMember );
		}

		public void AppendCallback( TweenDelegate.TweenCallback callback )
		{
			InsertCallback( Duration, callback );
		}

		/// <summary>Empty time at the end of the timeline.</summary>
		public void AppendInterval( float duration )
		{
			timeline.AppendInterval( duration );
		}

		/// <summary>Places the tween at time; it overlaps whatever else runs then.</summary>
		public void Insert( float time, TweenComponent twMember )
		{
			if( twMember == null )
			{
				UnityEngine.Debug.LogWarning( "HOTween: Sequence.Insert got no tween" );
				return;
			}
			timeline.Insert( time, twMember );
		}

		public void InsertCallback( float time, TweenDelegate.TweenCallback callback )
		{
			timeline.InsertCallback( time, callback );
		}
		#endregion

		#region Playing
		public void Play()
		{
			if( !destroyed )
			{
				isPlaying = true;
			}
		}

		internal override float Duration
		{
			get { return timeline.Duration; }
		}

		/// <summary>Each member starts lazily when the timeline reaches it.</summary>
		internal override void Startup()
		{
		}

		internal override void Render( float t, bool atEnd )
		{
			float duration = Duration;
			if( atEnd || duration <= 0f )
			{
				timeline.Advance( duration );
				return;
			}
			int loop = (int)Math.Floor( t / duration );
			float pos = t - loop * duration;
			// A long jump plays at most a couple of whole loops; the ones skipped would look the same.
			if( loop - lastLoop > 2 )
			{
				lastLoop = loop - 2;
			}
			while( lastLoop < loop && !destroyed )
			{
				timeline.Advance( duration );
				timeline.Rewind();
				lastLoop++;
			}
			if( !destroyed )
			{
				timeline.Advance( pos );
			}
		}

		internal override void Rewind()
		{
			timeline.Rewind();
			lastLoop = 0;
			base.Rewind();
		}
		#endregion
	}
}
