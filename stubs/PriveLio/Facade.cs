// Stand-in for the maker's window manager (Facade, HomeSceneMediator, SceneAction): a scene, popup
// or overlay named N is a blank object holding the component N + "Handler", found by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

#region Type arguments
/// <summary>
/// The hidden object the window manager keeps while windows are open. When it is gone (the engine
/// was reset and every object destroyed) the manager's records of open windows are dropped too.
/// </summary>
public class HomeSceneMediator : MonoBehaviour
{
}

/// <summary>Named by the game only as a type argument of the facade.</summary>
public enum SceneAction
{
}
#endregion

/// <summary>
/// One scene at a time, overlays over it and a stack of popups over those. Windows get their
/// messages through the engine's SendMessage, so an exception inside a handler is logged by the
/// engine and the window manager goes on.
/// </summary>
public class Facade<TMediator, TAction, TParam, TName> where TMediator : Component
{
	#region Records
	sealed class Window
	{
		public string name;
		public Component handler;
		public Action<TParam> callback;

		public GameObject gameObject { get { return handler.gameObject; } }
	}

	sealed class QueuedPopup
	{
		public TName name;
		public TParam param;
		public Action<TParam> callback;
	}

	static TMediator mediator;
	static Window scene;
	static readonly List<Window> overlays = new List<Window>();
	static readonly List<Window> popups = new List<Window>();
	static readonly Queue<QueuedPopup> queue = new Queue<QueuedPopup>();
	static bool locked;
	static readonly Dictionary<string, Type> handlerTypes = new Dictionary<string, Type>();
	#endregion

	#region Settings
	/// <summary>The device's back key reaches the windows only while this is on (Director turns it on).</summary>
	public static bool EnableAndroidEscapeEvent;

	/// <summary>The length of the fade between scenes. Nothing is drawn, so a change happens at once.</summary>
	public static float SceneChangeTime;
	#endregion

	#region Scenes
	public static void ChangeTo( TName name )
	{
		ChangeTo( name, default( TParam ) );
	}

	/// <summary>
	/// Closes the popups (top first), leaves the scene (which may close its overlays itself), closes
	/// the overlays left, destroys the scene and enters the next one with param.
	/// </summary>
	public static void ChangeTo( TName name, TParam param )
	{
		Touch();
		Window old = scene;
		if( old != null )
		{
			queue.Clear();
			while( popups.Count > 0 ) Leave( popups[popups.Count - 1], default( TParam ), false );
			Send( old, "OnLeaveScene" );
			while( overlays.Count > 0 ) CloseOverlay( overlays[overlays.Count - 1] );
			scene = null;
			UnityEngine.Object.Destroy( old.gameObject );
		}
		Window next = Open( name );
		if( next == null ) return;
		scene = next;
		Send( next, "OnEnterScene", param );
	}

	/// <summary>The current scene's object, or null before the first scene.</summary>
	public static GameObject CurrentScene()
	{
		return Alive && scene != null ? scene.gameObject : null;
	}

	/// <summary>The current scene's own camera, or the main camera when it has none.</summary>
	public static Camera SceneCamera
	{
		get
		{
			Camera cam = Alive && scene != null ? scene.gameObject.GetComponentInChildren<Camera>( true ) : null;
			return cam != null ? cam : Camera.main;
		}
	}

	/// <summary>Everything the renderers under root cover; the root's position when none.</summary>
	public static Bounds GetRenderBound( GameObject root )
	{
		PriveLio.Diagnostics.Debugger.Assert( root != null, "Scene.GetRenderBound : root is null." );
		Renderer[] renderers = root.GetComponentsInChildren<Renderer>();
		if( renderers.Length == 0 ) return new Bounds( root.transform.position, Vector3.zero );
		Bounds bounds = renderers[0].bounds;
		for( int i = 1; i < renderers.Length; i++ ) bounds.Encapsulate( renderers[i].bounds );
		return bounds;
	}
	#endregion

	#region Popups
	public static void ShowPopup( TName name )
	{
		ShowPopup( name, default( TParam ), null );
	}

	public static void ShowPopup( TName name, TParam param )
	{
		ShowPopup( name, param, null );
	}

	/// <summary>Opens the popup now, over the others; callback gets the result it closes with.</summary>
	public static void ShowPopup( TName name, TParam param, Action<TParam> callback )
	{
		Touch();
		Window popup = Open( name );
		if( popup == null ) return;
		popup.callback = callback;
		popups.Add( popup );
		Send( popup, "OnEnterPopup", param );
	}

	public static void QueuePopup( TName name )
	{
		QueuePopup( name, default( TParam ), null );
	}

	public static void QueuePopup( TName name, TParam param )
	{
		QueuePopup( name, param, null );
	}

	/// <summary>Opens the popup now when none is open or waiting, otherwise once those have closed.</summary>
	public static void QueuePopup( TName name, TParam param, Action<TParam> callback )
	{
		Touch();
		if( popups.Count == 0 && queue.Count == 0 ) ShowPopup( name, param, callback );
		else queue.Enqueue( new QueuedPopup { name = name, param = param, callback = callback } );
	}

	public static void ClosePopup( TName name )
	{
		ClosePopup( name, default( TParam ) );
	}

	/// <summary>
	/// Closes the named popup (the top one of that name): OnWillLeavePopup, OnLeavePopup, then the
	/// opener's callback with result, then the next queued popup when none is left open.
	/// </summary>
	public static void ClosePopup( TName name, TParam result )
	{
		Touch();
		string key = NameOf( name );
		Window popup = popups.LastOrDefault( p => p.name == key );
		if( popup == null )
		{
			// A second tap on a closing popup's button lands here.
			Debug.LogWarning( "Scene.ClosePopup : " + key + " is not open." );
			return;
		}
		try
		{
			Leave( popup, result, true );
		}
		finally
		{
			OpenQueued();
		}
	}

	public static bool IsPopupOpen()
	{
		return Alive && popups.Count > 0;
	}

	public static bool IsPopupOpen( TName name )
	{
		string key = NameOf( name );
		return Alive && popups.Any( p => p.name == key );
	}

	static void Leave( Window popup, TParam result, bool answer )
	{
		Send( popup, "OnWillLeavePopup" );
		popups.Remove( popup );
		Send( popup, "OnLeavePopup" );
		UnityEngine.Object.Destroy( popup.gameObject );
		if( answer && popup.callback != null ) popup.callback( result );
	}

	static void OpenQueued()
	{
		while( popups.Count == 0 && queue.Count > 0 )
		{
			QueuedPopup next = queue.Dequeue();
			ShowPopup( next.name, next.param, next.callback );
		}
	}
	#endregion

	#region Overlays
	public static void ShowOverlay( TName name, TParam param )
	{
		Touch();
		Window overlay = Open( name );
		if( overlay == null ) return;
		overlays.Add( overlay );
		Send( overlay, "OnEnterUIOveray", param );
	}

	public static void CloseOverlay( TName name )
	{
		Touch();
		string key = NameOf( name );
		Window overlay = overlays.LastOrDefault( o => o.name == key );
		if( overlay == null )
		{
			Debug.LogWarning( "Scene.CloseOverlay : " + key + " is not open." );
			return;
		}
		CloseOverlay( overlay );
	}

	static void CloseOverlay( Window overlay )
	{
		overlays.Remove( overlay );
		Send( overlay, "OnLeaveUIOveray" );
		UnityEngine.Object.Destroy( overlay.gameObject );
	}
	#endregion

	#region Messages, lock and the back key
	/// <summary>Sends the message to every open window whose handler is a T; nothing when none is open.</summary>
	public static void SendMessage<T>( string method, object value = null )
	{
		foreach( Window window in OpenWindows().Where( w => w.handler is T ).ToArray() )
			window.gameObject.SendMessage( method, value, SendMessageOptions.RequireReceiver );
	}

	/// <summary>Holds the back key off (a loading spinner with the message would show) until Unlock.</summary>
	public static void Lock( string message = null )
	{
		Touch();
		locked = true;
	}

	public static void Unlock()
	{
		Touch();
		locked = false;
	}

	/// <summary>Between Lock and Unlock; the host refuses clicks on buttons meanwhile.</summary>
	public static bool IsLocked
	{
		get { return Alive && locked; }
	}

	/// <summary>
	/// The device's back key (the host calls this): OnEscape to the top popup, or to the scene when
	/// no popup is open. Ignored while locked or while EnableAndroidEscapeEvent is off.
	/// </summary>
	public static void Escape()
	{
		if( !Alive || locked || !EnableAndroidEscapeEvent ) return;
		Window top = popups.Count > 0 ? popups[popups.Count - 1] : scene;
		if( top != null ) Send( top, "OnEscape" );
	}
	#endregion

	#region What is open (for the host)
	public static string CurrentSceneName
	{
		get { return Alive && scene != null ? scene.name : null; }
	}

	/// <summary>The open popups' names, top first.</summary>
	public static IReadOnlyList<string> OpenPopupNames
	{
		get { return Alive ? popups.Select( p => p.name ).Reverse().ToArray() : new string[0]; }
	}

	/// <summary>The open windows' objects, top first: popups, overlays, then the scene.</summary>
	public static IReadOnlyList<GameObject> Windows
	{
		get { return OpenWindows().Select( w => w.gameObject ).ToArray(); }
	}

	static IEnumerable<Window> OpenWindows()
	{
		if( !Alive ) yield break;
		for( int i = popups.Count - 1; i >= 0; i-- ) yield return popups[i];
		for( int i = overlays.Count - 1; i >= 0; i-- ) yield return overlays[i];
		if( scene != null ) yield return scene;
	}
	#endregion

	#region Windows
	static bool Alive
	{
		get { return mediator != null; }
	}

	/// <summary>Drops the records of a reset engine and keeps the mediator object alive.</summary>
	static void Touch()
	{
		if( Alive ) return;
		scene = null;
		overlays.Clear();
		popups.Clear();
		queue.Clear();
		locked = false;
		mediator = new GameObject( typeof( TMediator ).Name ).AddComponent<TMediator>();
	}

	static string NameOf( TName name )
	{
		return name == null ? null : name.ToString();
	}

	/// <summary>A new blank window object holding the N + "Handler" component, after its DoDataExchange.</summary>
	static Window Open( TName name )
	{
		string key = NameOf( name );
		Type type = key == null ? null : HandlerType( key + "Handler" );
		if( type == null )
		{
			Debug.LogError( "Scene : no window " + key + " (no component " + key + "Handler)." );
			return null;
		}
		Window window = new Window { name = key, handler = Blank.Create( type, key ) };
		Send( window, "DoDataExchange" );
		return window;
	}

	static Type HandlerType( string typeName )
	{
		Type found;
		if( handlerTypes.TryGetValue( typeName, out found ) ) return found;
		foreach( Assembly assembly in AppDomain.CurrentDomain.GetAssemblies() )
		{
			found = assembly.GetType( typeName, false ) ?? TypesOf( assembly ).FirstOrDefault( t => t.Name == typeName );
			if( found != null && typeof( Component ).IsAssignableFrom( found ) && !found.IsAbstract ) break;
			found = null;
		}
		// Misses are not remembered: the game's assembly may load later.
		if( found != null ) handlerTypes[typeName] = found;
		return found;
	}

	static IEnumerable<Type> TypesOf( Assembly assembly )
	{
		try
		{
			return assembly.GetTypes();
		}
		catch( ReflectionTypeLoadException e )
		{
			return e.Types.Where( t => t != null );
		}
	}

	static void Send( Window window, string method, object value = null )
	{
		window.gameObject.SendMessage( method, value, SendMessageOptions.DontRequireReceiver );
	}
	#endregion
}
