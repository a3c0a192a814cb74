// Stand-in for DOTween's shortcut and settings extensions: Transform.DOMove/DOScale/DOPunchScale and the chained Set*/OnComplete.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		#region Transform shortcuts
		/// <summary>Moves the world position to endValue.</summary>
		public static Tweener DOMove( this Transform target, Vector3 endValue, float duration )
		{
			return new Tweener( target, () => target.position, v => target.position = v, endValue, duration );
		}

		/// <summary>Scales the local scale to endValue.</summary>
		public static Tweener DOScale( this Transform target, Vector3 endValue, float duration )
		{
			return new Tweener( target, () => target.localScale, v => target.localScale = v, endValue, duration );
		}

		/// <summary>Swings the local scale by punch and back to where it started.</summary>
		public static Tweener DOPunchScale( this Transform target, Vector3 punch, float duration, int vibrato, float elasticity )
		{
			return new Tweener( target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity );
		}
		#endregion
	}

	public static class TweenSettingsExtensions
	{
		#region Settings
		public static T SetEase<T>( this T t, Ease ease ) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		/// <summary>An id for DOTween.IsTweening / Complete / Kill (compared by value).</summary>
		public static T SetId<T>( this T t, object id ) where T : Tween
		{
			t.id = id;
			return t;
		}

		/// <summary>The duration given becomes a speed in units per second.</summary>
		public static T SetSpeedBased<T>( this T t ) where T : Tween
		{
			Tweener tweener = t as Tweener;
			if( tweener != null )
			{
				tweener.speedBased = true;
			}
			return t;
		}

		/// <summary>Loop count (-1 forever) and how each next loop plays.</summary>
		public static T SetLoops<T>( this T t, int loops, LoopType loopType ) where T : Tween
		{
			t.loops = loops;
			t.loopType = (Holoville.HOTween.LoopType)loopType;
			return t;
		}

		public static T OnComplete<T>( this T t, TweenCallback action ) where T : Tween
		{
			t.onComplete = action == null ? null : action.Invoke;
			return t;
		}
		#endregion
	}
}
