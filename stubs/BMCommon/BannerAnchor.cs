// Stand-in for the maker's BannerAnchor: whether a banner ad is on screen (the game lays its camera
// out around it). With no network no banner loads, so only the game's own writes change it.
public static class BannerAnchor
{
	#region Banner
	/// <summary>A banner is shown; the game turns it off when ads are stopped.</summary>
	public static bool BannerActive { get; set; }
	#endregion
}
