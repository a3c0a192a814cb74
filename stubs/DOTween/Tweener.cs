// Stand-in for DOTween's Tweener: moves one Vector3 (a transform's position or scale) to an end value, or punches it.
using System;
using Holoville.HOTween.Core;
using UnityEngine;

namespace DG.Tweening
{
	public sealed class Tweener : Tween
	{
		#region Settings
		readonly UnityEngine.Object target;
		readonly Func<Vector3> getter;
		readonly Action<Vector3> setter;
		readonly Vector3 endValue;
		float duration;
		/// <summary>The duration given is a speed in units per second instead.</summary>
		internal bool speedBased;
		/// <summary>Set for a punch: endValue is the punch, swung around the start value.</summary>
		readonly int vibrato = -1;
		readonly float elasticity;
		#endregion

		#region State
		Vector3 startValue;
		#endregion

		#region Construction
		internal Tweener( UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration )
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = Math.Max( duration, 0f );
		}

		internal Tweener( UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity )
			: this( target, getter, setter, punch, duration )
		{
			this.vibrato = Math.Max( vibrato, 0 );
			this.elasticity = Mathf.Clamp01( elasticity );
		}
		#endregion

		#region Timing
		internal override float Duration
		{
			get { return duration; }
		}

		/// <summary>Reads the start value when the tween first plays; a speed becomes a duration here.</summary>
		internal override void Startup()
		{
			if( target == null )
			{
				Kill();
				return;
			}
			startValue = getter();
			if( speedBased && vibrato < 0 )
			{
				duration = duration > 0f ? Vector3.Distance( startValue, endValue ) / duration : 0f;
			}
		}

		internal override void Render( float t, bool atEnd )
		{
			// A destroyed target ends its tweens quietly.
			if( target == null )
			{
				Kill();
				return;
			}
			float ratio = TimeRatio( t, atEnd );
			if( vibrato >= 0 )
			{
				setter( startValue + endValue * Punch( ratio ) );
			}
			else
			{
				setter( Vector3.LerpUnclamped( startValue, endValue, EaseCurve.Evaluate( (Holoville.HOTween.EaseType)ease, ratio, float.NaN, float.NaN ) ) );
			}
		}

		/// <summary>
		/// Out to the full punch first, then vibrato smaller swings, the backward ones scaled by
		/// elasticity; the swing shrinks to nothing at the end, back on the start value.
		/// </summary>
		float Punch( float t )
		{
			if( t <= 0f || t >= 1f )
			{
				return 0f;
			}
			float wave = (float)Math.Sin( ( vibrato + 1 ) * Math.PI * t );
			return ( 1f - t ) * ( wave >= 0f ? wave : wave * elasticity );
		}
		#endregion
	}
}
