// Stand-in for HOTween's hidden updater: a component on a hidden object that plays the tweens each frame.
using UnityEngine;

namespace Holoville.HOTween.Core
{
	internal sealed class HOTweenDriver : MonoBehaviour
	{
		#region Messages
		void Update()
		{
			HOTween.Tick( Time.deltaTime );
		}

		void OnDestroy()
		{
			HOTween.DriverGone( this );
		}
		#endregion
	}
}
