// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
// Objects live in the PlayerLoop; messages are found by name, private methods included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		internal bool destroyed;

		public string name { get; set; }

		public int GetInstanceID() { return instanceId; }

		#region Null semantics
		// A destroyed object compares equal to null, as in the engine.
		static bool IsNull( Object o ) { return ReferenceEquals( o, null ) || o.destroyed; }
		public static implicit operator bool( Object o ) { return !IsNull( o ); }
		public static bool operator ==( Object a, Object b )
		{
			bool an = IsNull( a ), bn = IsNull( b );
			return an || bn ? an && bn : ReferenceEquals( a, b );
		}
		public static bool operator !=( Object a, Object b ) { return !( a == b ); }
		public override bool Equals( object o ) { return o is Object ? this == (Object)o : o == null && IsNull( this ); }
		public override int GetHashCode() { return instanceId; }
		/// <summary>
		/// Gives just the name, unlike the engine's Object.ToString, which adds the type in
		/// brackets after it.
		/// </summary>
		public override string ToString() { return name; }
		#endregion

		#region Creation and destruction
		public static void Destroy( Object o ) { Destroy( o, 0f ); }
		public static void Destroy( Object o, float t )
		{
			if( !IsNull( o ) ) PlayerLoop.ScheduleDestroy( o, t );
		}
		/// <summary>
		/// allowDestroyingAssets is ignored in this stub, so assets and scene objects are both
		/// destroyed at once. In the engine, the flag decides whether assets may be destroyed.
		/// </summary>
		public static void DestroyImmediate( Object o, bool allowDestroyingAssets ) { DestroyImmediate( o ); }
		public static void DestroyImmediate( Object o )
		{
			if( !IsNull( o ) ) PlayerLoop.DestroyNow( o );
		}
		/// <summary>
		/// The body is empty here, unlike the engine, where the object is kept alive through a
		/// scene load.
		/// </summary>
		public static void DontDestroyOnLoad( Object o ) { }

		public static T Instantiate<T>( T original ) where T : Object { return (T)Cloner.Clone( original, null ); }
		public static T Instantiate<T>( T original, Transform parent ) where T : Object { return (T)Cloner.Clone( original, parent ); }
		public static T Instantiate<T>( T original, Vector3 position, Quaternion rotation ) where T : Object
		{
			T copy = (T)Cloner.Clone( original, null );
			Transform t = Cloner.TransformOf( copy );
			if( t != null ) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static T Instantiate<T>( T original, Vector3 position, Quaternion rotation, Transform parent ) where T : Object
		{
			T copy = (T)Cloner.Clone( original, parent );
			Transform t = Cloner.TransformOf( copy );
			if( t != null ) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		public static Object Instantiate( Object original ) { return Cloner.Clone( original, null ); }
		#endregion

		#region Search
		public static T FindObjectOfType<T>() where T : class { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : class
		{
			return PlayerLoop.AllObjects.Where( g => g.activeInHierarchy ).SelectMany( g => g.components ).OfType<T>().ToArray();
		}
		#endregion
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isBlank;
		bool active = true;

		#region Construction
		public GameObject() : this( "New Game Object" ) { }
		public GameObject( string name, params Type[] types )
		{
			this.name = name;
			PlayerLoop.Register( this );
			AddComponent( typeof( Transform ) );
			foreach( Type t in types ) AddComponent( t );
		}
		#endregion

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && !destroyed && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); }
		}

		public void SetActive( bool value )
		{
			if( active == value ) return;
			bool was = activeInHierarchy;
			active = value;
			if( was != activeInHierarchy ) PlayerLoop.ActivationChanged( this, !was );
		}

		#region Components
		public T AddComponent<T>() where T : Component { return (T)AddComponent( typeof( T ) ); }
		public Component AddComponent( Type type )
		{
			Component c = (Component)Activator.CreateInstance( type, true );
			c.gameObject = this;
			// The GameObject's name is copied once, when the component is added. Renaming the
			// GameObject later leaves its components' names unchanged, unlike the engine, where a
			// component's name always reads and writes the GameObject's name.
			c.name = name;
			components.Add( c );
			if( activeInHierarchy ) PlayerLoop.Awaken( c );
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent( typeof( T ) ); }
		public Component GetComponent( Type type )
		{
			foreach( Component c in components )
				if( !c.destroyed && type.IsInstanceOfType( c ) ) return c;
			// Blank content stands for a prefab that holds what is asked for.
			if( isBlank && typeof( Component ).IsAssignableFrom( type ) && ( !type.IsAbstract || type == typeof( Collider ) ) ) return Blank.Add( this, type );
			return null;
		}
		public Component GetComponent( string type )
		{
			return components.FirstOrDefault( c => !c.destroyed && c.GetType().Name == type );
		}
		public T[] GetComponents<T>() { return components.Where( c => !c.destroyed ).OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>( bool includeInactive = false )
		{
			return GetComponentsInChildren<T>( includeInactive ).FirstOrDefault();
		}
		public T[] GetComponentsInChildren<T>( bool includeInactive = false )
		{
			List<T> found = new List<T>();
			Collect( this, includeInactive, found );
			return found.ToArray();
		}
		static void Collect<T>( GameObject g, bool includeInactive, List<T> found )
		{
			if( !includeInactive && !g.activeInHierarchy ) return;
			found.AddRange( g.GetComponents<T>() );
			foreach( Transform child in g.transform.children ) Collect( child.gameObject, includeInactive, found );
		}
		#endregion

		#region Messages
		public void SendMessage( string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver )
		{
			if( !activeInHierarchy ) return;
			bool received = false;
			foreach( Component c in components.ToArray() )
				if( c is MonoBehaviour && !c.destroyed ) received |= PlayerLoop.Send( c, method, value );
			if( !received && options == SendMessageOptions.RequireReceiver )
				Debug.LogError( "SendMessage " + method + " has no receiver on " + name );
		}
		public void SendMessage( string method, SendMessageOptions options ) { SendMessage( method, null, options ); }
		#endregion

		public static GameObject Find( string name )
		{
			// Compares the whole name only, so a path such as "a/b" finds nothing. The engine's
			// GameObject.Find follows such a path down the hierarchy.
			return PlayerLoop.AllObjects.FirstOrDefault( g => g.name == name && g.activeInHierarchy );
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		#region Forwarded to the object
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent( Type type ) { return gameObject.GetComponent( type ); }
		public Component GetComponent( string type ) { return gameObject.GetComponent( type ); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>( bool includeInactive = false ) { return gameObject.GetComponentInChildren<T>( includeInactive ); }
		public T[] GetComponentsInChildren<T>( bool includeInactive = false ) { return gameObject.GetComponentsInChildren<T>( includeInactive ); }
		public void SendMessage( string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver )
		{
			gameObject.SendMessage( method, value, options );
		}
		#endregion
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if( isEnabled == value ) return;
				isEnabled = value;
				if( gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour )
					PlayerLoop.Send( this, value ? "OnEnable" : "OnDisable", null );
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		#region Coroutines
		public Coroutine StartCoroutine( IEnumerator routine ) { return PlayerLoop.StartCoroutine( this, routine ); }
		public Coroutine StartCoroutine( string method ) { return StartCoroutine( (IEnumerator)PlayerLoop.Find( GetType(), method, 0 ).Invoke( this, null ) ); }
		public void StopCoroutine( Coroutine routine ) { if( routine != null ) routine.stopped = true; }
		public void StopCoroutine( IEnumerator routine ) { PlayerLoop.StopCoroutines( this, routine ); }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines( this, null ); }
		#endregion

		#region Invoke
		public void Invoke( string method, float time ) { PlayerLoop.AddInvoke( this, method, time ); }
		public void CancelInvoke() { PlayerLoop.CancelInvoke( this, null ); }
		public void CancelInvoke( string method ) { PlayerLoop.CancelInvoke( this, method ); }
		#endregion
	}

	[AttributeUsage( AttributeTargets.Field )]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage( AttributeTargets.Class )]
	public sealed class ExecuteInEditMode : Attribute { }
}
