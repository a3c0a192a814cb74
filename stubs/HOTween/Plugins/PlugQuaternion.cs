// Stand-in for HOTween's PlugQuaternion: turns a rotation to Euler angles, with its own ease, optionally past 360 degrees.
using Holoville.HOTween.Plugins.Core;
using UnityEngine;

namespace Holoville.HOTween.Plugins
{
	public class PlugQuaternion : TweenPlugin
	{
		#region Construction
		/// <summary>Turns to the Euler angles endValue with easeType (relative adds them to the start).</summary>
		public PlugQuaternion( Vector3 endValue, EaseType easeType, bool isRelative ) : base( endValue, isRelative )
		{
			ease = easeType;
		}

		/// <summary>Turns through the raw angle difference, so 0 to -360 makes one full turn.</summary>
		public PlugQuaternion Beyond360()
		{
			beyond360 = true;
			return this;
		}
		#endregion

		#region Interpolation
		internal override bool Startup( object startValue, System.Type type )
		{
			return type == typeof( Quaternion ) && base.Startup( startValue, type );
		}
		#endregion
	}
}
