// The host's player: runs frames, passes a player's taps and keys in, and prints the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Player
{
	/// <summary>The fixed frame step, in seconds.</summary>
	public const float FrameStep = 1f / 30f;

	readonly TextWriter output;
	string shownScene;
	string shownPopups = "";

	public bool Quit { get; private set; }

	public Player( string prefsPath, TextWriter output )
	{
		this.output = output;
		PlayerPrefs.FilePath = prefsPath;
	}

	#region Start and frames
	/// <summary>Makes the boot scene's Director (or, like the editor, starts in a named scene) and runs its first frame.</summary>
	public void Boot( string sceneName = null )
	{
		PlayerLoop.Reset();
		Blank.Prepared = SceneList.Prepare;
		if( sceneName == null ) new GameObject( "Director" ).AddComponent<Director>();
		else Scene.ChangeTo( sceneName, null );
		Wait( FrameStep );
	}

	public void Wait( float seconds )
	{
		for( float t = 0; t < seconds - 1e-4f; t += FrameStep )
		{
			PlayerLoop.Step( FrameStep );
			ReportChanges();
			if( UnityEngine.Application.isQuitting ) { Quit = true; return; }
		}
	}

	/// <summary>Prints a line when the scene or the open popups change.</summary>
	void ReportChanges()
	{
		string sceneName = Scene.CurrentSceneName;
		if( sceneName != shownScene )
		{
			shownScene = sceneName;
			output.WriteLine( "scene: " + sceneName );
		}
		string popups = string.Join( ", ", Scene.OpenPopupNames );
		if( popups != shownPopups )
		{
			shownPopups = popups;
			output.WriteLine( "popups: " + ( popups.Length == 0 ? "none" : popups ) );
		}
	}

	public void Shutdown()
	{
		PlayerPrefs.Save();
	}
	#endregion

	#region Commands
	/// <summary>Runs one command line; unknown or failing commands print why.</summary>
	public void Execute( string line )
	{
		string[] words = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		if( words.Length == 0 ) return;
		try
		{
			switch( words[0] )
			{
			case "wait": Wait( words.Length > 1 ? float.Parse( words[1], System.Globalization.CultureInfo.InvariantCulture ) : 1f ); break;
			case "click": Click( words[1], words[2], words.Length > 3 ? words[3] : null ); break;
			case "back": Scene.Escape(); Wait( 0.5f ); break;
			case "tap": Drag( words.Skip( 1 ).Take( 1 ) ); break;
			case "drag": Drag( words.Skip( 1 ) ); break;
			case "show": Show(); break;
			case "pref": Pref( words[1], int.Parse( words[2] ) ); break;
			case "network": Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; break;
			case "quit": Quit = true; break;
			default: output.WriteLine( "unknown command: " + words[0] ); break;
			}
		}
		catch( Exception e )
		{
			output.WriteLine( "error: " + e.Message );
		}
	}

	/// <summary>
	/// A tap on a button of the window, as the device takes it: the window's button for the method
	/// (named or labelled NAME among look-alikes) is pressed, and a hidden or disabled one, or any
	/// while the window manager is locked, is refused. A blank window's unwritten button sends the
	/// method to the window as tk2d's click would, with the named item where it takes one.
	/// </summary>
	public void Click( string window, string method, string name = null )
	{
		GameObject root = Scene.Windows.FirstOrDefault( w => w.name == window );
		if( root == null ) throw new InvalidOperationException( window + " is not open" );
		if( Scene.IsLocked )
		{
			output.WriteLine( window + " " + method + ": not shown (the screen is locked while a transition is under way)" );
			return;
		}
		tk2dUIItem[] buttons = root.GetComponentsInChildren<tk2dUIItem>( true ).Where( b => b.SendMessageOnClickMethodName == method )
			.Concat( root.GetComponentsInChildren<tk2dUIToggleButton>( true ).Where( t => t.SendMessageOnToggleMethodName == method ).Select( t => t.uiItem ) ).ToArray();
		if( buttons.Length > 0 )
		{
			tk2dUIItem button = buttons.FirstOrDefault( b => name == null || b.gameObject.name == name ) ?? buttons.FirstOrDefault( b => Label( b ) == name );
			if( button == null ) throw new InvalidOperationException( window + " has no button " + name + " for " + method );
			if( button.SimulateClick() ) Wait( 0.5f );
			else output.WriteLine( window + " " + method + ": not shown" );
			return;
		}
		MethodInfo m = root.GetComponents<MonoBehaviour>().Select( c => Find( c.GetType(), method ) ).FirstOrDefault( x => x != null );
		if( m == null ) throw new InvalidOperationException( window + " has no " + method );
		object arg = null;
		ParameterInfo[] ps = m.GetParameters();
		if( ps.Length == 1 )
		{
			Component[] items = root.GetComponentsInChildren<Component>( true ).Where( c => ps[0].ParameterType.IsInstanceOfType( c ) ).ToArray();
			Component item = items.FirstOrDefault( c => name == null || c.gameObject.name == name ) ?? items.FirstOrDefault( c => Label( c ) == name );
			// A blank window stands for a scene whose buttons were not written: the tapped one is made.
			if( item == null && typeof( Component ).IsAssignableFrom( ps[0].ParameterType ) )
				item = root.transform.Find( name ?? method )?.GetComponent( ps[0].ParameterType );
			if( item == null ) throw new InvalidOperationException( window + " has no " + ps[0].ParameterType.Name + " " + name );
			arg = item;
		}
		root.SendMessage( method, arg, SendMessageOptions.DontRequireReceiver );
		Wait( 0.5f );
	}

	/// <summary>The text on a button, so one of look-alike buttons (the map's levels) is named by it.</summary>
	static string Label( Component item )
	{
		tk2dTextMesh text = item.GetComponentInChildren<tk2dTextMesh>( true );
		return text != null ? text.text : null;
	}

	/// <summary>Sets one of the profile's settings (the testers' cheat switch); nothing else, so no purchase can be set.</summary>
	public void Pref( string key, int value )
	{
		if( !key.StartsWith( "PriveLio.Profile." ) ) throw new InvalidOperationException( "only PriveLio.Profile settings can be set" );
		PlayerPrefs.SetInt( key, value );
		PlayerPrefs.Save();
	}

	static MethodInfo Find( Type t, string name )
	{
		for( ; t != null; t = t.BaseType )
		{
			MethodInfo m = t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ).FirstOrDefault( x => x.Name == name );
			if( m != null ) return m;
		}
		return null;
	}

	/// <summary>The pointer pressed on the first cell, moved through the next ones and released.</summary>
	public void Drag( IEnumerable<string> cells )
	{
		Point[] points = cells.Select( c => { string[] p = c.Split( ',' ); return new Point( int.Parse( p[0] ), int.Parse( p[1] ) ); } ).ToArray();
		for( int i = 0; i < points.Length; i++ )
		{
			Input.MovePointer( JMFUtils.GM[points[i]].Position );
			if( i == 0 ) Input.Press();
			Wait( FrameStep * 3 );
		}
		Input.Lift();
		Wait( 1.5f );
	}
	#endregion

	#region Screen
	/// <summary>The scene, the popups, the visible texts and sprite names of each window, and the board.</summary>
	public void Show()
	{
		output.WriteLine( "scene: " + Scene.CurrentSceneName + "; popups: " + ( Scene.OpenPopupNames.Any() ? string.Join( ", ", Scene.OpenPopupNames ) : "none" ) );
		foreach( GameObject window in Scene.Windows )
		{
			List<string> parts = new List<string>();
			foreach( Component c in window.GetComponentsInChildren<Component>() )
			{
				if( c is tk2dTextMesh && !string.IsNullOrEmpty( ( (tk2dTextMesh)c ).text ) ) parts.Add( c.gameObject.name + "=\"" + ( (tk2dTextMesh)c ).text + "\"" );
				else if( c is tk2dBaseSprite && !string.IsNullOrEmpty( ( (tk2dBaseSprite)c ).spriteName ) ) parts.Add( c.gameObject.name + "[" + ( (tk2dBaseSprite)c ).spriteName + "]" );
			}
			output.WriteLine( "  " + window.name + ": " + string.Join( " ", parts ) );
		}
		if( Scene.CurrentSceneName == "PlayScene" && JMFUtils.GM != null ) ShowBoard();
	}

	void ShowBoard()
	{
		GameManager gm = JMFUtils.GM;
		for( int y = 8; y >= 0; y-- )
		{
			string row = "";
			for( int x = 0; x < 9; x++ ) row += " " + SceneList.CellCode( gm[x, y] );
			output.WriteLine( "  " + y + " |" + row );
		}
		output.WriteLine( "     " + string.Concat( Enumerable.Range( 0, 9 ).Select( x => " " + x + " " ) ) );
	}
	#endregion
}
