// The start: plays the engine's part. It makes the boot scene's Director, runs frames at a fixed
// step, and reads a player's commands from standard input, printing what the screen would show.
using System;
using System.IO;

public static class Program
{
	static int Main( string[] args )
	{
		string prefs = "Saved/PlayerPrefs.json";
		string scene = null;
		for( int i = 0; i + 1 < args.Length; i += 2 )
		{
			if( args[i] == "--prefs" ) prefs = args[i + 1];
			else if( args[i] == "--scene" ) scene = args[i + 1];
		}
		Player player = new Player( prefs, Console.Out );
		player.Boot( scene );
		string line;
		while( !player.Quit && ( line = Console.ReadLine() ) != null )
		{
			player.Execute( line );
		}
		player.Shutdown();
		return 0;
	}
}
