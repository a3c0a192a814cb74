// Stand-in for the maker's PriveLio.Profile: the player's install date and the cheat setting,
// kept in PlayerPrefs.
using System;
using System.Globalization;
using UnityEngine;

namespace PriveLio
{
	public static class Profile
	{
		const string InstallDateKey = "PriveLio.Profile.InstallDate";
		const string CheatKey = "PriveLio.Profile.EnableCheat";

		#region Install date
		/// <summary>Whole days (24 hours each) since the first run.</summary>
		public static int DaysAfterInstall
		{
			get { return Math.Max( 0, ( DateTime.Now - InstallDate ).Days ); }
		}

		/// <summary>Stores (and saves) the first run's time unless it is stored already.</summary>
		internal static void RecordFirstRun()
		{
			if( PlayerPrefs.HasKey( InstallDateKey ) ) return;
			PlayerPrefs.SetString( InstallDateKey, DateTime.Now.ToString( "o", CultureInfo.InvariantCulture ) );
			PlayerPrefs.Save();
		}

		static DateTime InstallDate
		{
			get
			{
				RecordFirstRun();
				return DateTime.Parse( PlayerPrefs.GetString( InstallDateKey ), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind );
			}
		}
		#endregion

		#region Settings
		/// <summary>The testers' cheat switch: PlayerPrefs PriveLio.Profile.EnableCheat = 1. Off by default.</summary>
		public static bool IsEnableCheat
		{
			get { return PlayerPrefs.GetInt( CheatKey, 0 ) == 1; }
		}
		#endregion
	}
}
