// Stand-in for HOTween's Tweener: moves named properties or fields of one target over time.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween
{
	public class Tweener : TweenComponent
	{
		#region Settings
		readonly object target;
		readonly float duration;
		readonly EaseType ease;
		readonly float amplitude;
		readonly float period;
		readonly List<PropTween> props;
		#endregion

		internal Tweener( object target, float duration, TweenParms parms )
		{
			this.target = target;
			this.duration = Math.Max( duration, 0f );
			ease = parms.ease;
			amplitude = parms.amplitude;
			period = parms.period;
			props = parms.props.ConvertAll( p => p.Copy() );
			id = parms.id;
			intId = parms.intId;
			loops = parms.loops;
			loopType = parms.loopType;
			onStart = parms.onStart;
			onUpdate = parms.onUpdate;
			onComplete = parms.onComplete;
		}

		#region Timing
		internal object Target
		{
			get { return target; }
		}

		internal override float Duration
		{
			get { return duration; }
		}

		/// <summary>The start values are read here, when the tween first plays, not when it is made.</summary>
		internal override void Startup()
		{
			if( !TargetAlive() )
			{
				Kill();
				return;
			}
			foreach( PropTween p in props )
			{
				p.Startup( target );
			}
		}

		internal override void Render( float t, bool atEnd )
		{
			// A destroyed target ends its tweens quietly, as the engine's objects vanish.
			if( !TargetAlive() )
			{
				Kill();
				return;
			}
			float ratio = TimeRatio( t, atEnd );
			foreach( PropTween p in props )
			{
				p.Apply( target, ratio, ease, amplitude, period );
			}
		}

		bool TargetAlive()
		{
			UnityEngine.Object engineObject = target as UnityEngine.Object;
			return engineObject is null ? target != null : engineObject != null;
		}
		#endregion
	}
}
