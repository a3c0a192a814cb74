// Stand-in for the engine's services: Time, Debug, Random, PlayerPrefs (kept in a JSON file),
// Application, Screen and Input (a pointer the host moves and presses).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		/// <summary>
		/// Moves only when Step advances time, so it equals time, unlike the engine, where it
		/// follows the wall clock.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }

		internal static void Advance( float dt )
		{
			unscaledDeltaTime = deltaTime = dt;
			time += dt;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0;
		}
	}

	public static class Debug
	{
		/// <summary>Where the log goes: the console's error stream, so standard output stays the screen.</summary>
		public static TextWriter Output = Console.Error;

		public static void Log( object message ) { Output.WriteLine( message ); }
		public static void LogWarning( object message ) { Output.WriteLine( "Warning: " + message ); }
		public static void LogError( object message ) { Output.WriteLine( "Error: " + message ); }
		public static void LogException( Exception e ) { Output.WriteLine( "Exception: " + e ); }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		public static void InitState( int seed ) { generator = new System.Random( seed ); }
		public static int seed { set { InitState( value ); } }
		public static float value { get { return (float)generator.NextDouble(); } }

		/// <summary>min inclusive, max exclusive, as the engine's integer Range.</summary>
		public static int Range( int min, int max ) { return max <= min ? min : generator.Next( min, max ); }
		public static float Range( float min, float max ) { return min + (float)generator.NextDouble() * ( max - min ); }
	}

	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static string filePath = "Saved/PlayerPrefs.json";
		static Store store;

		/// <summary>The file the settings are kept in; setting it reads that file afresh.</summary>
		public static string FilePath
		{
			get { return filePath; }
			set { filePath = value; store = null; }
		}

		static Store Data
		{
			get
			{
				if( store == null )
					store = File.Exists( filePath ) ? JsonSerializer.Deserialize<Store>( File.ReadAllText( filePath ) ) : new Store();
				return store;
			}
		}

		#region Values
		public static int GetInt( string key, int defaultValue = 0 ) { int v; return Data.ints.TryGetValue( key, out v ) ? v : defaultValue; }
		public static string GetString( string key, string defaultValue = "" ) { string v; return Data.strings.TryGetValue( key, out v ) ? v : defaultValue; }
		/// <summary>
		/// Each type has its own table, so one key can hold an int, a float and a string at once.
		/// In the engine, setting a key replaces whatever value it held before.
		/// </summary>
		public static void SetInt( string key, int value ) { Data.ints[key] = value; }
		public static void SetFloat( string key, float value ) { Data.floats[key] = value; }
		public static void SetString( string key, string value ) { Data.strings[key] = value; }
		public static bool HasKey( string key ) { return Data.ints.ContainsKey( key ) || Data.floats.ContainsKey( key ) || Data.strings.ContainsKey( key ); }
		#endregion

		public static void Save()
		{
			string dir = Path.GetDirectoryName( Path.GetFullPath( filePath ) );
			Directory.CreateDirectory( dir );
			File.WriteAllText( filePath, JsonSerializer.Serialize( Data ) );
		}
	}

	public enum SystemLanguage { English, Korean, Japanese, Chinese, Unknown }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>A setting: the host makes it NotReachable to try the game without a network.</summary>
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>
		/// Always LinuxPlayer, whatever machine this runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isQuitting { get; private set; }

		public static void Quit() { isQuitting = true; }
		/// <summary>A new start of the player: not quitting, the network reachable.</summary>
		internal static void Reset() { isQuitting = false; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static bool fullScreen;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		/// <summary>
		/// Width and height are fixed at 640 by 1136, unlike the engine, which reports the actual
		/// screen.
		/// </summary>
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}

	public static class Input
	{
		static bool pressed, down, up;

		/// <summary>The pointer, in world units (the camera maps screen to world one to one).</summary>
		public static Vector3 mousePosition { get; private set; }
		internal static bool hasPointer { get; private set; }

		/// <summary>
		/// Only button 0 is modelled; buttons 1 and 2 always read false here.
		/// </summary>
		public static bool GetMouseButton( int button ) { return button == 0 && pressed; }
		public static bool GetMouseButtonDown( int button ) { return button == 0 && down; }
		public static bool GetMouseButtonUp( int button ) { return button == 0 && up; }

		#region The host's pointer
		public static void MovePointer( Vector3 position ) { mousePosition = position; hasPointer = true; }
		public static void Press() { if( !pressed ) { pressed = true; down = true; } }
		public static void Lift() { if( pressed ) { pressed = false; up = true; } }
		#endregion

		internal static void EndFrame() { down = up = false; }
		internal static void Release() { pressed = down = up = hasPointer = false; }
	}
}
