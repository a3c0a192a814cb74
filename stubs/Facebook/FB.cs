// Stand-in for the Facebook SDK's FB (Facebook.Unity): no network, so nothing reaches Facebook;
// Init marks the SDK ready and calls back, ActivateApp (the app-launch event) is printed.
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public static class FB
	{
		#region State
		public static bool IsInitialized { get; private set; }
		#endregion

		#region SDK
		/// <summary>Readies the SDK and calls onInitComplete (the real one does so once its setup is done).</summary>
		public static void Init( InitDelegate onInitComplete = null )
		{
			IsInitialized = true;
			Debug.Log( "FB: initialized" );
			if( onInitComplete != null ) onInitComplete();
		}

		/// <summary>Logs the app-launch event; it needs Init first, as the SDK does.</summary>
		public static void ActivateApp()
		{
			if( !IsInitialized )
			{
				Debug.LogError( "FB.ActivateApp: FB.Init has not been called" );
				return;
			}
			Debug.Log( "FB: app activated" );
		}
		#endregion
	}
}
