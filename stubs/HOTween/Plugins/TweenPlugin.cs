// Stand-in for HOTween's plugin base: turns a start value and an end value into the value at an eased time.
using System;
using UnityEngine;

namespace Holoville.HOTween.Plugins.Core
{
	/// <summary>
	/// Interpolates one property. The default works on the value's components (float, int, Vector2,
	/// Vector3, Color, and Quaternion through its Euler angles); a path overrides it.
	/// </summary>
	public abstract class TweenPlugin
	{
		#region Settings
		internal readonly object endValue;
		internal readonly bool isRelative;
		/// <summary>An ease of the plugin's own, used instead of the tween's; null uses the tween's.</summary>
		internal EaseType? ease;
		/// <summary>Rotations take the raw Euler difference (turning past 360) instead of the short way.</summary>
		internal bool beyond360;
		#endregion

		#region State
		Type valueType;
		float[] from;
		float[] to;
		#endregion

		protected TweenPlugin( object endValue, bool isRelative )
		{
			this.endValue = endValue;
			this.isRelative = isRelative;
		}

		#region Interpolation
		/// <summary>Captures the start; false when this kind of value cannot be tweened to the end value.</summary>
		internal virtual bool Startup( object startValue, Type type )
		{
			valueType = type;
			from = ToComponents( startValue );
			float[] end = ToComponents( endValue );
			if( from == null || end == null || end.Length != from.Length )
			{
				return false;
			}
			to = new float[from.Length];
			bool rotation = type == typeof( Quaternion );
			for( int i = 0; i < to.Length; i++ )
			{
				if( isRelative )
				{
					to[i] = from[i] + end[i];
				}
				else if( rotation && !beyond360 )
				{
					// The short way round: 350 -> 10 turns 20 degrees, not 340.
					to[i] = from[i] + ShortAngle( end[i] - from[i] );
				}
				else
				{
					to[i] = end[i];
				}
			}
			return true;
		}

		/// <summary>The value at eased time ratio (may lie outside 0..1 for Back and Elastic).</summary>
		internal virtual object Evaluate( float ratio )
		{
			float[] c = new float[from.Length];
			for( int i = 0; i < c.Length; i++ )
			{
				c[i] = from[i] + ( to[i] - from[i] ) * ratio;
			}
			return FromComponents( c, valueType );
		}
		#endregion

		#region Components
		static float ShortAngle( float delta )
		{
			delta %= 360f;
			if( delta > 180f )
			{
				delta -= 360f;
			}
			else if( delta < -180f )
			{
				delta += 360f;
			}
			return delta;
		}

		static float[] ToComponents( object v )
		{
			switch( v )
			{
				case float f:
					return new[] { f };
				case int n:
					return new float[] { n };
				case double d:
					return new[] { (float)d };
				case Vector2 v2:
					return new[] { v2.x, v2.y };
				case Vector3 v3:
					return new[] { v3.x, v3.y, v3.z };
				case Color c:
					return new[] { c.r, c.g, c.b, c.a };
				case Quaternion q:
					Vector3 e = q.eulerAngles;
					return new[] { e.x, e.y, e.z };
				default:
					return null;
			}
		}

		static object FromComponents( float[] c, Type type )
		{
			if( type == typeof( float ) )
			{
				return c[0];
			}
			if( type == typeof( int ) )
			{
				return (int)Math.Round( c[0] );
			}
			if( type == typeof( double ) )
			{
				return (double)c[0];
			}
			if( type == typeof( Vector2 ) )
			{
				return new Vector2( c[0], c[1] );
			}
			if( type == typeof( Vector3 ) )
			{
				return new Vector3( c[0], c[1], c[2] );
			}
			if( type == typeof( Color ) )
			{
				return new Color( c[0], c[1], c[2], c[3] );
			}
			return Quaternion.Euler( c[0], c[1], c[2] );
		}
		#endregion
	}

	/// <summary>The plugin a plain Prop value gets.</summary>
	internal sealed class PlugValue : TweenPlugin
	{
		internal PlugValue( object endValue, bool isRelative ) : base( endValue, isRelative )
		{
		}
	}
}
