// Stand-in for BMCommon's AdManagerV3: the size of the banner on screen; with no network none is
// shown unless the game marks one active.
using UnityEngine;

namespace BMCommon
{
	public static class AdManagerV3
	{
		#region Banner
		// A standard banner: 320 by 50 points, stretched across the screen's width.
		const float BannerWidthInPoints = 320f;
		const float BannerHeightInPoints = 50f;

		/// <summary>The banner's height in screen pixels; 0 when no banner is shown.</summary>
		public static float GetBannerHeightInPixel()
		{
			if( !BannerAnchor.BannerActive ) return 0f;
			return BannerHeightInPoints * Screen.width / BannerWidthInPoints;
		}
		#endregion
	}
}
