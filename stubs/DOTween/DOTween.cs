// Stand-in for DOTween's static entry point: makes sequences and finds tweens by id; HOTween's hidden driver plays them every frame.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace DG.Tweening
{
	public static class DOTween
	{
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
			foreach( TweenComponent tween in Find( id ) )
			{
				tween.Complete();
			}
		}

		/// <summary>Stops the tweens with this id; with complete they first jump to their end.</summary>
		public static void Kill( object id, bool complete = false )
		{
			foreach( TweenComponent tween in Find( id ) )
			{
				if( complete )
				{
					tween.Complete();
				}
				tween.Kill();
			}
		}

		/// <summary>The live tweens playing on their own (not in a sequence) with this id, from HOTween's registry.</summary>
		static List<TweenComponent> Find( object id )
		{
			return Holoville.HOTween.HOTween.Find( t => t is Tween tween && Equals( tween.id, id ) );
		}
		#endregion
	}
}
