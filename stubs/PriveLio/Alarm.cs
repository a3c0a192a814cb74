// Stand-in for the maker's PriveLio.Alarm (local notifications): no device shows them; the
// registered ones are kept by id and each request is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PriveLio
{
	public static class Alarm
	{
		static readonly Dictionary<string, DateTime> registered = new Dictionary<string, DateTime>();

		#region Registering
		/// <summary>Registers (or replaces) the notification id, shown at time (again and again when repeat).</summary>
		public static void Register( string id, string title, string message, DateTime time, bool repeat )
		{
			PriveLio.Diagnostics.Debugger.Assert( id != null, "Alarm.Register : id is null." );
			registered[id] = time;
			Debug.Log( string.Format( "Alarm : {0} at {1:yyyy-MM-dd HH:mm}{2} \"{3}\" {4}", id, time, repeat ? " (repeating)" : "", title, message ) );
		}

		public static void Unregister( string id )
		{
			if( id != null && registered.Remove( id ) ) Debug.Log( "Alarm : " + id + " cancelled." );
		}

		public static void AllUnregister()
		{
			if( registered.Count > 0 ) Debug.Log( "Alarm : all cancelled." );
			registered.Clear();
		}
		#endregion
	}
}
