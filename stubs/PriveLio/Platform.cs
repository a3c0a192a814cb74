// Stand-in for the maker's PriveLio.Platform: starting the framework's services on this device.
namespace PriveLio
{
	public static class Platform
	{
		/// <summary>The only service with state to start here is the profile: the first run is recorded.</summary>
		public static void Init()
		{
			Profile.RecordFirstRun();
		}
	}
}
