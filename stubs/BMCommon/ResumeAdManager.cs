// Stand-in for the maker's resume ad manager (an ad shown when the game comes back to the front):
// it records what it was set up with; with no network no such ad ever loads.
using UnityEngine;

namespace PriveLio.Context
{
	public static class ResumeAdManager
	{
		#region Setup
		/// <summary>The object whose pause and resume the ads would follow.</summary>
		public static GameObject Owner { get; private set; }

		/// <summary>The ad unit asked for; empty where the platform has none.</summary>
		public static string AdUnitID { get; private set; }

		public static void Initialize( GameObject owner, string adUnitID )
		{
			Owner = owner;
			AdUnitID = adUnitID ?? string.Empty;
			Debug.Log( "ResumeAdManager: set up with ad unit '" + AdUnitID + "' (no network: no ad loads)" );
		}
		#endregion
	}
}
