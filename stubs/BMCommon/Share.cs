// Stand-in for BMCommon's Share: the feedback mail is not sent anywhere; each request is recorded
// and printed.
using System.Collections.Generic;
using UnityEngine;

namespace BMCommon
{
	public static class Share
	{
		#region Records
		static readonly List<string> requests = new List<string>();

		/// <summary>What was asked of Share, oldest first.</summary>
		public static IReadOnlyList<string> Requests { get { return requests; } }
		#endregion

		#region Feedback
		/// <summary>Would open a mail to the maker with the device's details; here it is recorded.</summary>
		public static void SendFeedback()
		{
			string request = string.Format( "feedback mail ({0}, {1})", Application.platform, Application.systemLanguage );
			requests.Add( request );
			Debug.Log( "Share: " + request );
		}
		#endregion
	}
}
