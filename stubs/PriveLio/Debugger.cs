// Stand-in for the maker's PriveLio.Diagnostics.Debugger: a failed assertion is logged as an error.
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace PriveLio.Diagnostics
{
	public static class Debugger
	{
		#region Assert
		/// <summary>
		/// Logs an error naming the caller when the condition is false, and returns: callers go on
		/// after a failed assertion (LevelSceneHandler asserts false, then returns by itself).
		/// </summary>
		public static void Assert( bool condition, string message = null, [CallerFilePath] string file = "", [CallerLineNumber] int line = 0 )
		{
			if( condition ) return;
			Debug.LogError( string.Format( "Assertion failed ({0}:{1}): {2}", Path.GetFileName( file ), line, message ?? "no message" ) );
		}
		#endregion
	}
}
