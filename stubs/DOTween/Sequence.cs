// Stand-in for DOTween's Sequence: a timeline of tweens, intervals and callbacks that plays from the next frame.
using Holoville.HOTween.Core;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		/// <summary>HOTween's timeline; a sequence plays it once, whatever its loops.</summary>
		readonly Timeline timeline;

		internal Sequence()
		{
			timeline = new Timeline( this );
		}

		#region Building
		/// <summary>Places the tween at the end of the timeline; the sequence plays it from now on.</summary>
		public Sequence Append( Tween t )
		{
			return Insert( Duration, t );
		}

		/// <summary>Places the tween at atPosition, overlapping whatever runs then.</summary>
		public Sequence Insert( float atPosition, Tween t )
		{
			timeline.Insert( atPosition, t );
			return this;
		}

		public Sequence AppendInterval( float interval )
		{
			timeline.AppendInterval( interval );
			return this;
		}

		public Sequence AppendCallback( TweenCallback callback )
		{
			timeline.InsertCallback( Duration, callback == null ? null : callback.Invoke );
			return this;
		}
		#endregion

		#region Playing
		internal override float Duration
		{
			get { return timeline.Duration; }
		}

		internal override void Startup()
		{
		}

		internal override void Render( float t, bool atEnd )
		{
			timeline.Advance( t );
		}
		#endregion
	}
}
