// Stand-in for HOTween's static entry point: starts tweens and finds them again by id or target; a hidden driver plays them every frame.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween
{
	public static class HOTween
	{
		#region Registry
		/// <summary>Tweens and sequences HOTween plays itself (members of a sequence are not here).</summary>
		static readonly List<TweenComponent> tweens = new List<TweenComponent>();
		static HOTweenDriver driver;

		internal static void Track( TweenComponent tween )
		{
			// PlayerLoop.Reset destroys the driver with everything else, so it is made again when missing.
			if( driver == null )
			{
				GameObject host = new GameObject( "HOTweenDriver" );
				driver = host.AddComponent<HOTweenDriver>();
				UnityEngine.Object.DontDestroyOnLoad( host );
			}
			if( !tweens.Contains( tween ) )
			{
				tweens.Add( tween );
			}
		}

		internal static void Forget( TweenComponent tween )
		{
			tweens.Remove( tween );
		}

		/// <summary>The driver went with a reset of the world: every tween goes with it.</summary>
		internal static void DriverGone( HOTweenDriver gone )
		{
			if( !ReferenceEquals( gone, driver ) )
			{
				return;
			}
			driver = null;
			foreach( TweenComponent tween in tweens.ToArray() )
			{
				tween.Kill();
			}
			tweens.Clear();
		}

		/// <summary>
		/// One frame. A callback that throws stops only its own tween's frame; the first such exception
		/// is rethrown at the end so the engine logs it, the others are logged here.
		/// </summary>
		internal static void Tick( float dt )
		{
			ExceptionDispatchInfo first = null;
			foreach( TweenComponent tween in tweens.ToArray() )
			{
				if( tween.destroyed || tween.owner != null || !tween.isPlaying )
				{
					continue;
				}
				try
				{
					tween.Step( dt );
				}
				catch( Exception e )
				{
					if( first == null )
					{
						first = ExceptionDispatchInfo.Capture( e );
					}
					else
					{
						Debug.LogException( e );
					}
				}
			}
			first?.Throw();
		}
		#endregion

		#region Starting
		/// <summary>Tweens the target's properties named in parms over duration seconds, starting now.</summary>
		public static Tweener To( object target, float duration, TweenParms parms )
		{
			Tweener tweener = new Tweener( target, duration, parms ?? new TweenParms() );
			if( target == null )
			{
				Debug.LogWarning( "HOTween.To: target is null" );
				tweener.Kill();
				return tweener;
			}
			Track( tweener );
			tweener.isPlaying = true;
			return tweener;
		}

		/// <summary>Tweens one property p of the target to endVal.</summary>
		public static Tweener To( object target, float duration, string p, object endVal )
		{
			return To( target, duration, new TweenParms().Prop( p, endVal ) );
		}
		#endregion

		#region Control by id or target
		/// <summary>Stops, without callbacks, the tweens and sequences with this int id.</summary>
		public static void Kill( int intId )
		{
			foreach( TweenComponent tween in Find( t => t.intId == intId ) )
			{
				tween.Kill();
			}
		}

		/// <summary>Stops, without callbacks, the tweens with this string id.</summary>
		public static void Kill( string id )
		{
			foreach( TweenComponent tween in Find( t => t.id == id ) )
			{
				tween.Kill();
			}
		}

		/// <summary>Jumps the tweens and sequences with this int id to their end, firing their callbacks.</summary>
		public static void Complete( int intId )
		{
			foreach( TweenComponent tween in Find( t => t.intId == intId ) )
			{
				tween.Complete();
			}
		}

		public static void Complete( string id )
		{
			foreach( TweenComponent tween in Find( t => t.id == id ) )
			{
				tween.Complete();
			}
		}

		/// <summary>Jumps the tweeners of this target to their end, firing their callbacks.</summary>
		public static void Complete( object target )
		{
			foreach( TweenComponent tween in Find( t => t is Tweener tweener && ReferenceEquals( tweener.Target, target ) ) )
			{
				tween.Complete();
			}
		}

		/// <summary>True while a tween or sequence with this int id is playing and not finished.</summary>
		public static bool IsTweening( int intId )
		{
			return Find( t => t.intId == intId && t.isPlaying && !t.completed ).Count > 0;
		}

		/// <summary>A copy, since killing or completing changes the registry while walking it.</summary>
		internal static List<TweenComponent> Find( Predicate<TweenComponent> match )
		{
			return tweens.FindAll( t => !t.destroyed && match( t ) );
		}
		#endregion
	}
}
