// Stand-in for the maker's ad manager (PriveLio.Context.AdManager): there is no network, so no
// banner or interstitial ever loads; a rewarded video plays a blank placeholder to its end and then
// reports it watched, driven by the player loop.
using System;
using UnityEngine;

namespace PriveLio.Context
{
	public static class AdManager
	{
		#region Fields
		/// <summary>How long the placeholder video plays, in unscaled seconds.</summary>
		public const float VideoSeconds = 1f;

		static RewardedVideo playing;
		#endregion

		#region Service
		/// <summary>Starts the ad service; with no network no banner loads, so BannerAnchor stays inactive.</summary>
		public static void Run()
		{
			Debug.Log( "AdManager: running (no network: no banner loads)" );
		}

		public static void Stop()
		{
			Debug.Log( "AdManager: stopped" );
		}

		/// <summary>No interstitial before seconds from now (none would load anyway).</summary>
		public static void SkipInterstitial( float seconds )
		{
		}
		#endregion

		#region Rewarded video
		/// <summary>
		/// Plays the rewarded video for placement: a blank placeholder object that plays for
		/// VideoSeconds and then calls onFinished(true). While one plays, another is refused with
		/// onFinished(false) at once.
		/// </summary>
		public static void ShowVideo( string placement, Action<bool> onFinished )
		{
			// The placeholder of an earlier video may have been destroyed with everything else.
			if( playing != null )
			{
				Debug.Log( "AdManager: video " + placement + " refused, another is playing" );
				if( onFinished != null ) onFinished( false );
				return;
			}

			playing = new GameObject( "RewardedVideo" ).AddComponent<RewardedVideo>();
			playing.placement = placement;
			playing.onFinished = onFinished;
			playing.left = VideoSeconds;
			Debug.Log( "AdManager: video " + placement + " playing" );
		}

		/// <summary>The blank placeholder shown while a video plays; it ends the video when its time is up.</summary>
		sealed class RewardedVideo : MonoBehaviour
		{
			internal string placement;
			internal Action<bool> onFinished;
			internal float left;

			void Update()
			{
				// Unscaled: a paused game does not pause the video.
				left -= Time.unscaledDeltaTime;
				if( left > 0f ) return;

				playing = null;
				Destroy( gameObject );
				Debug.Log( "AdManager: video " + placement + " watched to the end" );
				if( onFinished != null ) onFinished( true );
			}
		}
		#endregion
	}
}
