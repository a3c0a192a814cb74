// Stand-in for Talranialib's NativeInterface (calls into the phone's own code): quitting ends the
// player through the engine's Application.Quit, which the host turns into the end of its loop.
using UnityEngine;

namespace Talranialib
{
	public static class NativeInterface
	{
		#region Application
		public static void ApplicationQuit()
		{
			Application.Quit();
		}
		#endregion
	}
}
