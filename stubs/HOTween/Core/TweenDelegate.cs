// Stand-in for HOTween's TweenDelegate: the callback type tweens and sequences call.
namespace Holoville.HOTween.Core
{
	public static class TweenDelegate
	{
		#region Callbacks
		/// <summary>A callback without parameters (OnStart, OnUpdate, OnComplete, sequence callbacks).</summary>
		public delegate void TweenCallback();
		#endregion
	}
}
