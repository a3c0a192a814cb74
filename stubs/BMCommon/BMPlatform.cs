// Stand-in for BMCommon's BMPlatform: tells whether this is the first run of the game on this
// device, remembered in PlayerPrefs.
using UnityEngine;

public static class BMPlatform
{
	#region First run
	const string RunKey = "BMPlatform.HasRun";
	static bool? firstRun;

	/// <summary>True for the whole of the first run on this device (no earlier run recorded).</summary>
	public static bool isFirstRun
	{
		get
		{
			if( firstRun == null )
			{
				// Decided once per run, and the run recorded at once, so the next run is not a first one.
				firstRun = PlayerPrefs.GetInt( RunKey, 0 ) == 0;
				PlayerPrefs.SetInt( RunKey, 1 );
				PlayerPrefs.Save();
			}
			return firstRun.Value;
		}
	}
	#endregion
}
