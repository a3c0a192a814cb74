// Stand-in for BMCommon's BMTerms: the terms-of-service notice; whether the player agreed is kept
// in PlayerPrefs, and showing the notice prints it (there is no dialog to agree in).
using UnityEngine;

public static class BMTerms
{
	#region Terms
	const string AgreeKey = "BMTerms.Agreed";

	public static bool IsTermsAgree()
	{
		return PlayerPrefs.GetInt( AgreeKey, 0 ) != 0;
	}

	/// <summary>Shows the notice (printed); agreeing is the player's, so it records nothing.</summary>
	public static void ShowTerms()
	{
		Debug.Log( "BMTerms: terms of service and privacy policy shown; not agreed yet" );
	}
	#endregion
}
