// Stand-in for HOTween's Sequence: a timeline of tweens, intervals and callbacks that plays once Play is called.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Sequence : TweenComponent
	{
		#region Timeline
		/// <summary>A tween or a callback placed at a time on the timeline.</summary>
		sealed class Item
		{
			internal float at;
			internal TweenComponent tween;
			internal TweenDelegate.TweenCallback callback;
			internal bool fired;
		}

		readonly List<Item> items = new List<Item>();
		/// <summary>End of the appended part, which intervals extend even with nothing in them.</summary>
		float appendedEnd;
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
			appendedEnd = Duration + Math.Max( duration, 0f );
		}

		/// <summary>Places the tween at time; it overlaps whatever else runs then.</summary>
		public void Insert( float time, TweenComponent twMember )
		{
			if( twMember == null )
			{
				UnityEngine.Debug.LogWarning( "HOTween: Sequence.Insert got no tween" );
				return;
			}
			HOTween.Forget( twMember );
			twMember.owner = this;
			twMember.isPlaying = false;
			items.Add( new Item { at = Math.Max( time, 0f ), tween = twMember } );
			appendedEnd = Math.Max( appendedEnd, Duration );
		}

		public void InsertCallback( float time, TweenDelegate.TweenCallback callback )
		{
			items.Add( new Item { at = Math.Max( time, 0f ), callback = callback } );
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

		/// <summary>The later of the appended end and the end of the last item.</summary>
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

		/// <summary>Each member starts lazily when the timeline reaches it.</summary>
		internal override void Startup()
		{
		}

		internal override void Render( float t, bool atEnd )
		{
			float duration = Duration;
			if( atEnd || duration <= 0f )
			{
				Advance( duration );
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
				Advance( duration );
				RewindItems();
				lastLoop++;
			}
			if( !destroyed )
			{
				Advance( pos );
			}
		}

		/// <summary>
		/// Plays the current loop up to pos: members that finish by then and callbacks that pass are
		/// run in the order of their times, and members still running are set to pos.
		/// </summary>
		void Advance( float pos )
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
				if( destroyed )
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
		void RewindItems()
		{
			for( int i = items.Count - 1; i >= 0; i-- )
			{
				Item item = items[i];
				item.fired = false;
				item.tween?.Rewind();
			}
		}

		internal override void Rewind()
		{
			RewindItems();
			lastLoop = 0;
			base.Rewind();
		}
		#endregion
	}
}
