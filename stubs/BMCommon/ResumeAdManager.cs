// Stand-in for the maker's resume ad manager (an ad shown when the game comes back to the front):
// it prints what it was set up with; with no network no such ad ever loads.
using UnityEngine;

namespace PriveLio.Context
{
	public static class ResumeAdManager
	{
		#region Setup
		/// <summary>owner is the object whose pause and resume the ads would follow.</summary>
		public static void Initialize( GameObject owner, string adUnitID )
		{
			Debug.Log( "ResumeAdManager: set up with ad unit '" + adUnitID + "' (no network: no ad loads)" );
		}
		#endregion
	}
}
