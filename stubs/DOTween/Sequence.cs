// Stand-in for DOTween's Sequence: a timeline of tweens, intervals and callbacks that plays from the next frame.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		#region Timeline
		sealed class Item
		{
			internal float at;
			internal Tween tween;
			internal TweenCallback callback;
			internal bool fired;
		}

		readonly List<Item> items = new List<Item>();
		/// <summary>End of the appended part, which intervals extend even with nothing in them.</summary>
		float appendedEnd;
		#endregion

		internal Sequence()
		{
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
			DOTween.Forget( t );
			t.owner = this;
			items.Add( new Item { at = Math.Max( atPosition, 0f ), tween = t } );
			appendedEnd = Math.Max( appendedEnd, Duration );
			return this;
		}

		public Sequence AppendInterval( float interval )
		{
			appendedEnd = Duration + Math.Max( interval, 0f );
			return this;
		}

		public Sequence AppendCallback( TweenCallback callback )
		{
			items.Add( new Item { at = Duration, callback = callback } );
			return this;
		}
		#endregion

		#region Playing
		internal override float Duration
		{
			get
			{
				float end = appendedEnd;
				foreach( Item item in items )
				{
					end = Math.Max( end, item.at + ( item.tween != null ? item.tween.FullDuration : 0f ) );
				}
				return end;
			}
		}

		internal override void Startup()
		{
		}

		/// <summary>
		/// Plays up to t: members that finish by then and callbacks that pass are run in the order of
		/// their times, and members still running are set to t.
		/// </summary>
		internal override void Render( float t, bool atEnd )
		{
			List<(float key, int order, Item item)> due = new List<(float, int, Item)>();
			for( int i = 0; i < items.Count; i++ )
			{
				Item item = items[i];
				if( item.at > t )
				{
					continue;
				}
				if( item.callback != null )
				{
					if( !item.fired )
					{
						due.Add( (item.at, i, item) );
					}
				}
				else if( !item.tween.completed && !item.tween.killed )
				{
					float end = item.at + item.tween.FullDuration;
					due.Add( (end <= t ? end : t, i, item) );
				}
			}
			due.Sort( ( a, b ) => a.key != b.key ? a.key.CompareTo( b.key ) : a.order.CompareTo( b.order ) );
			foreach( var entry in due )
			{
				if( killed )
				{
					return;
				}
				if( entry.item.callback != null )
				{
					entry.item.fired = true;
					entry.item.callback();
				}
				else
				{
					entry.item.tween.GoTo( t - entry.item.at );
				}
			}
		}
		#endregion
	}
}
