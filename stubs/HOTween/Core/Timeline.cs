// Stand-in for the timeline inside HOTween's Sequence (also played by DOTween's Sequence): tweens and callbacks placed at times.
using System;
using System.Collections.Generic;

namespace Holoville.HOTween.Core
{
	internal sealed class Timeline
	{
		#region Items
		/// <summary>A tween or a callback placed at a time on the timeline.</summary>
		sealed class Item
		{
			internal float at;
			internal TweenComponent tween;
			internal TweenDelegate.TweenCallback callback;
			internal bool fired;
		}

		/// <summary>The sequence that plays this timeline; it owns the members.</summary>
		readonly TweenComponent sequence;
		readonly List<Item> items = new List<Item>();
		/// <summary>End of the appended part, which intervals extend even with nothing in them.</summary>
		float appendedEnd;
		#endregion

		internal Timeline( TweenComponent sequence )
		{
			this.sequence = sequence;
		}

		#region Building
		/// <summary>Places the tween at time; it overlaps whatever else runs then, and the sequence plays it from now on.</summary>
		internal void Insert( float time, TweenComponent member )
		{
			HOTween.Forget( member );
			member.owner = sequence;
			member.isPlaying = false;
			items.Add( new Item { at = Math.Max( time, 0f ), tween = member } );
			appendedEnd = Math.Max( appendedEnd, Duration );
		}

		internal void InsertCallback( float time, TweenDelegate.TweenCallback callback )
		{
			items.Add( new Item { at = Math.Max( time, 0f ), callback = callback } );
		}

		/// <summary>Empty time at the end of the timeline.</summary>
		internal void AppendInterval( float duration )
		{
			appendedEnd = Duration + Math.Max( duration, 0f );
		}
		#endregion

		#region Playing
		/// <summary>The later of the appended end and the end of the last item.</summary>
		internal float Duration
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

		/// <summary>
		/// Plays the current loop up to pos: members that finish by then and callbacks that pass are
		/// run in the order of their times, and members still running are set to pos.
		/// </summary>
		internal void Advance( float pos )
		{
			List<(float key, int order, Item item)> due = new List<(float, int, Item)>();
			for( int i = 0; i < items.Count; i++ )
			{
				Item item = items[i];
				if( item.at > pos )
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
				else if( !item.tween.completed && !item.tween.destroyed )
				{
					float end = item.at + item.tween.FullDuration;
					due.Add( (end <= pos ? end : pos, i, item) );
				}
			}
			due.Sort( ( a, b ) => a.key != b.key ? a.key.CompareTo( b.key ) : a.order.CompareTo( b.order ) );
			foreach( var entry in due )
			{
				if( sequence.destroyed )
				{
					return;
				}
				Item item = entry.item;
				if( item.callback != null )
				{
					item.fired = true;
					item.callback();
				}
				else
				{
					// A member that ends by pos is played to its exact end: at + length - at can round
					// just short of it, and the member would never complete.
					float end = item.at + item.tween.FullDuration;
					item.tween.GoTo( end <= pos ? item.tween.FullDuration : pos - item.at );
				}
			}
		}

		/// <summary>Puts every member back to its start, latest first, for the next loop.</summary>
		internal void Rewind()
		{
			for( int i = items.Count - 1; i >= 0; i-- )
			{
				Item item = items[i];
				item.fired = false;
				item.tween?.Rewind();
			}
		}
		#endregion
	}
}
