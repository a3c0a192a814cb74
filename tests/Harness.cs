// Starts the player as the host does, on a fresh PlayerPrefs file of its own, with the shipped data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

public static class Harness
{
	/// <summary>The checkout's root, found from the test's folder, so the shipped data set is read.</summary>
	public static readonly string Root = FindRoot();
	static readonly List<string> prefsFiles = new List<string>();

	static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while( !Directory.Exists( Path.Combine( dir, "Assets", "Data" ) ) ) dir = Path.GetDirectoryName( dir );
		return dir;
	}

	/// <summary>A player on a new PlayerPrefs file (or the given one), booted into its first scene.</summary>
	public static Player Start( StringWriter output, string prefs = null, string scene = null )
	{
		Directory.SetCurrentDirectory( Root );
		prefs = prefs ?? Path.Combine( Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json" );
		prefsFiles.Add( prefs );
		UnityEngine.Random.InitState( 1 );
		// The last test's scene was never left: its handlers still listen to the board's and the wallet's events.
		TutorialOverlayHandler.Deactivate();
		foreach( FieldInfo f in typeof( JMFRelay ).GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic ) )
			if( typeof( Delegate ).IsAssignableFrom( f.FieldType ) ) f.SetValue( null, null );
		typeof( PriveLio.Wallet ).GetField( "itemChangedCallback", BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, null );
		Player player = new Player( prefs, output );
		player.Boot( scene );
		return player;
	}

	/// <summary>Deletes the PlayerPrefs files of the players started since the last call.</summary>
	public static void DeletePrefs()
	{
		foreach( string f in prefsFiles ) File.Delete( f );
		prefsFiles.Clear();
	}
}

/// <summary>Tests that start players: each test's PlayerPrefs files are deleted when it ends.</summary>
public abstract class PlayerTests : IDisposable
{
	public void Dispose()
	{
		Harness.DeletePrefs();
	}
}
