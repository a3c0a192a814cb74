// Stand-in for DOTween's static entry point: makes sequences and finds tweens by id; a hidden driver plays them every frame.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		#region Registry
		/// <summary>Tweens playing on their own (members of a sequence are not here).</summary>
		static readonly List<Tween> tweens = new List<Tween>();
		static DOTweenDriver driver;

		internal static void Track( Tween tween )
		{
			// PlayerLoop.Reset destroys the driver with everything else, so it is made again when missing.
			if( driver == null )
			{
				GameObject host = new GameObject( "DOTweenDriver" );
				driver = host.AddComponent<DOTweenDriver>();
				UnityEngine.Object.DontDestroyOnLoad( host );
			}
			tweens.Add( tween );
		}

		internal static void Forget( Tween tween )
		{
			tweens.Remove( tween );
		}

		internal static void DriverGone( DOTweenDriver gone )
		{
			if( !ReferenceEquals( gone, driver ) )
			{
				return;
			}
			driver = null;
			foreach( Tween tween in tweens.ToArray() )
			{
				tween.Kill();
			}
			tweens.Clear();
		}

		/// <summary>One frame; the first exception a callback throws is rethrown at the end so the engine logs it.</summary>
		internal static void Tick( float dt )
		{
			ExceptionDispatchInfo first = null;
			foreach( Tween tween in tweens.ToArray() )
			{
				if( tween.killed || tween.owner != null )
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

		static List<Tween> Find( object id )
		{
			return tweens.FindAll( t => !t.killed && Equals( t.id, id ) );
		}
		#endregion

		#region API
		/// <summary>An empty sequence that plays from the next frame.</summary>
		public static Sequence Sequence()
		{
			return new Sequence();
		}

		/// <summary>True while a tween with this id is alive and not finished.</summary>
		public static bool IsTweening( object id )
		{
			return Find( id ).Exists( t => !t.completed );
		}

		/// <summary>Jumps the tweens with this id to their end, firing OnComplete.</summary>
		public static void Complete( object id )
		{
			foreach( Tween tween in Find( id ) )
			{
				tween.Complete();
			}
		}

		/// <summary>Stops the tweens with this id; with complete they first jump to their end.</summary>
		public static void Kill( object id, bool complete = false )
		{
			foreach( Tween tween in Find( id ) )
			{
				if( complete )
				{
					tween.Complete();
				}
				tween.Kill();
			}
		}
		#endregion
	}

	/// <summary>Hidden component that plays the tweens each frame.</summary>
	internal sealed class DOTweenDriver : MonoBehaviour
	{
		#region Messages
		void Update()
		{
			DOTween.Tick( Time.deltaTime );
		}

		void OnDestroy()
		{
			DOTween.DriverGone( this );
		}
		#endregion
	}
}
