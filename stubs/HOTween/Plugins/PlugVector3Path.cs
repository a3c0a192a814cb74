// Stand-in for HOTween's PlugVector3Path: moves a Vector3 along a smooth curve through points.
using System;
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public class PlugVector3Path : TweenPlugin
	{
		#region State
		readonly Vector3[] path;
		Vector3[] points;
		/// <summary>Where each segment ends, as a share (0..1] of the whole length.</summary>
		float[] ends;
		#endregion

		#region Construction
		/// <summary>pathType is Curved, the only kind there is.</summary>
		public PlugVector3Path( Vector3[] path, PathType pathType ) : base( path, false )
		{
			this.path = path;
		}
		#endregion

		#region Interpolation
		/// <summary>The path starts where the value is; a first point elsewhere is joined to it.</summary>
		internal override bool Startup( object startValue, Type type )
		{
			if( type != typeof( Vector3 ) || path == null || path.Length == 0 )
			{
				return false;
			}
			Vector3 start = (Vector3)startValue;
			bool joinStart = ( path[0] - start ).sqrMagnitude > 1e-8f;
			points = new Vector3[path.Length + ( joinStart ? 1 : 0 )];
			if( joinStart )
			{
				points[0] = start;
			}
			Array.Copy( path, 0, points, joinStart ? 1 : 0, path.Length );

			// Time is shared out by chord length, so the speed is about even along the path.
			ends = new float[Math.Max( points.Length - 1, 0 )];
			float total = 0f;
			for( int i = 0; i < ends.Length; i++ )
			{
				total += Vector3.Distance( points[i], points[i + 1] );
				ends[i] = total;
			}
			for( int i = 0; i < ends.Length; i++ )
			{
				ends[i] = total > 0f ? ends[i] / total : ( i + 1f ) / ends.Length;
			}
			return true;
		}

		internal override object Evaluate( float ratio )
		{
			if( points.Length == 1 )
			{
				return points[0];
			}
			ratio = Mathf.Clamp01( ratio );
			int seg = 0;
			while( seg < ends.Length - 1 && ratio > ends[seg] )
			{
				seg++;
			}
			float segStart = seg == 0 ? 0f : ends[seg - 1];
			float span = ends[seg] - segStart;
			float t = span > 0f ? ( ratio - segStart ) / span : 1f;
			Vector3 a = points[seg];
			Vector3 b = points[seg + 1];
			// Catmull-Rom through the points; the ends are mirrored so the curve starts and stops on them.
			Vector3 before = seg > 0 ? points[seg - 1] : a * 2f - b;
			Vector3 after = seg + 2 < points.Length ? points[seg + 2] : b * 2f - a;
			float t2 = t * t;
			float t3 = t2 * t;
			return 0.5f * ( a * 2f
				+ ( b - before ) * t
				+ ( before * 2f - a * 5f + b * 4f - after ) * t2
				+ ( a * 3f - before - b * 3f + after ) * t3 );
		}
		#endregion
	}
}
