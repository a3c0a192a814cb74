// Stand-in for the analytics helper DWATTHelper: events are not sent anywhere; each is printed.
using UnityEngine;

namespace BMCommon
{
	public static class DWATTHelper
	{
		#region Records
		static void Record( string line )
		{
			Debug.Log( "DWATT: " + line );
		}
		#endregion

		#region Events
		public static void startStageEvent( string stageName )
		{
			Record( "start stage " + stageName );
		}

		/// <summary>grade is the stars won, -1 when the stage was not cleared.</summary>
		public static void endStageEvent( bool cleared, int grade )
		{
			Record( string.Format( "end stage {0} grade {1}", cleared ? "cleared" : "not cleared", grade ) );
		}

		public static void logEvent( string name, object[] values )
		{
			string joined = values == null ? string.Empty : string.Join( ", ", values );
			Record( string.Format( "{0} [{1}]", name, joined ) );
		}
		#endregion
	}
}
