// Stand-in for HOTween's ease equations: maps a 0..1 time to an eased 0..1 (overshooting for Back and Elastic).
using System;

namespace Holoville.HOTween.Core
{
	internal static class EaseCurve
	{
		#region Defaults
		const float BackOvershoot = 1.70158f;
		const float ElasticPeriod = 0.3f;
		#endregion

		#region Evaluation
		/// <summary>
		/// The eased value at time t (0..1). amplitude and period are NaN when not given; for Back the
		/// amplitude is the overshoot, for Elastic they shape the wobble (period in units of the duration).
		/// </summary>
		internal static float Evaluate( EaseType ease, float t, float amplitude, float period )
		{
			if( t <= 0f )
			{
				return 0f;
			}
			if( t >= 1f )
			{
				return 1f;
			}
			switch( ease )
			{
				case EaseType.EaseInQuad:
					return t * t;
				case EaseType.EaseOutQuad:
					return -t * ( t - 2f );
				case EaseType.EaseInOutQuart:
					if( t < 0.5f )
					{
						return 8f * t * t * t * t;
					}
					float q = t - 1f;
					return 1f - 8f * q * q * q * q;
				case EaseType.EaseInOutSine:
					return -0.5f * ( (float)Math.Cos( Math.PI * t ) - 1f );
				case EaseType.EaseInCirc:
					return 1f - (float)Math.Sqrt( 1f - t * t );
				case EaseType.EaseOutCirc:
					float c = t - 1f;
					return (float)Math.Sqrt( 1f - c * c );
				case EaseType.EaseInBack:
					float si = float.IsNaN( amplitude ) ? BackOvershoot : amplitude;
					return t * t * ( ( si + 1f ) * t - si );
				case EaseType.EaseOutBack:
					float so = float.IsNaN( amplitude ) ? BackOvershoot : amplitude;
					float b = t - 1f;
					return b * b * ( ( so + 1f ) * b + so ) + 1f;
				case EaseType.EaseOutElastic:
					return OutElastic( t, amplitude, period );
				default:
					return t;
			}
		}

		/// <summary>A decaying sine that settles on 1; an amplitude below 1 is raised to 1.</summary>
		static float OutElastic( float t, float amplitude, float period )
		{
			float p = float.IsNaN( period ) || period <= 0f ? ElasticPeriod : period;
			float a = float.IsNaN( amplitude ) ? 1f : amplitude;
			float s;
			if( a < 1f )
			{
				a = 1f;
				s = p / 4f;
			}
			else
			{
				s = p / ( 2f * (float)Math.PI ) * (float)Math.Asin( 1f / a );
			}
			return a * (float)Math.Pow( 2, -10 * t ) * (float)Math.Sin( ( t - s ) * ( 2 * Math.PI ) / p ) + 1f;
		}
		#endregion
	}
}
