// Stand-in for the engine's player loop: frames, messages, coroutines, Invoke, destruction and
// pointer messages to colliders. Not engine API: the host and tests drive it with Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds( float seconds ) { this.seconds = seconds; }
	}

	/// <summary>
	/// Advance treats this like any other plain yield, so the coroutine resumes in the next frame's
	/// coroutine pass. In the engine it resumes at the end of the same frame.
	/// </summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool stopped, done;
		internal float waitUntil;
		internal Coroutine waitFor;
	}

	public static class PlayerLoop
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly List<(Object obj, float due)> pendingDestroys = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static Collider pressedCollider, hoveredCollider;

		/// <summary>Every exception a message, coroutine or Invoke threw, as the engine logs them.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		internal static IEnumerable<GameObject> AllObjects { get { return objects.Where( g => !g.destroyed ).ToArray(); } }

		#region Frames
		/// <summary>Runs one frame of dt seconds.</summary>
		public static void Step( float dt )
		{
			// A frame here sends only Start, Update and LateUpdate, along with the pointer
			// messages. Unlike the engine, it never sends FixedUpdate or OnGUI.
			Time.Advance( dt );
			PointerMessages();
			MonoBehaviour[] live = Behaviours();
			foreach( MonoBehaviour mb in live )
			{
				if( mb.awoken && !mb.started && mb.enabled && Alive( mb ) )
				{
					mb.started = true;
					Send( mb, "Start", null );
				}
			}
			foreach( MonoBehaviour mb in live )
				if( mb.started && mb.enabled && Alive( mb ) ) Send( mb, "Update", null );
			RunInvokes();
			RunCoroutines();
			foreach( MonoBehaviour mb in live )
				if( mb.started && mb.enabled && Alive( mb ) ) Send( mb, "LateUpdate", null );
			foreach( var d in pendingDestroys.ToArray() )
			{
				if( d.due > Time.time ) continue;
				pendingDestroys.Remove( d );
				DestroyNow( d.obj );
			}
			Input.EndFrame();
		}

		/// <summary>Destroys every object and clears time, for a fresh start in tests.</summary>
		public static void Reset()
		{
			foreach( GameObject g in objects.ToArray() ) if( !g.destroyed && g.transform.parent == null ) DestroyNow( g );
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroys.Clear();
			Errors.Clear();
			pressedCollider = hoveredCollider = null;
			Time.Reset();
			Input.Release();
			Application.Reset();
		}

		static MonoBehaviour[] Behaviours()
		{
			return objects.Where( g => !g.destroyed && g.activeInHierarchy ).SelectMany( g => g.components ).OfType<MonoBehaviour>().ToArray();
		}

		static bool Alive( MonoBehaviour mb ) { return !mb.destroyed && mb.gameObject.activeInHierarchy; }
		#endregion

		#region Objects
		internal static void Register( GameObject g ) { objects.Add( g ); }

		internal static void Awaken( Component c )
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if( mb == null || mb.awoken ) return;
			mb.awoken = true;
			Send( mb, "Awake", null );
			if( mb.enabled && !mb.destroyed ) Send( mb, "OnEnable", null );
		}

		internal static void ActivationChanged( GameObject g, bool nowActive )
		{
			foreach( Component c in g.components.ToArray() )
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if( mb == null || mb.destroyed ) continue;
				if( nowActive ) { if( !mb.awoken ) Awaken( mb ); else if( mb.enabled ) Send( mb, "OnEnable", null ); }
				else if( mb.awoken && mb.enabled ) { Send( mb, "OnDisable", null ); StopCoroutines( mb, null ); }
			}
			foreach( Transform child in g.transform.children.ToArray() )
				if( child.gameObject.activeSelf ) ActivationChanged( child.gameObject, nowActive );
		}

		internal static void ScheduleDestroy( Object o, float t ) { pendingDestroys.Add( (o, Time.time + t) ); }

		internal static void DestroyNow( Object o )
		{
			if( o.destroyed ) return;
			GameObject g = o as GameObject;
			if( g != null )
			{
				foreach( Transform child in g.transform.children.ToArray() ) DestroyNow( child.gameObject );
				bool active = g.activeInHierarchy;
				foreach( Component c in g.components.ToArray() ) DestroyComponent( c, active );
				if( g.transform.parent != null ) g.transform.parent.children.Remove( g.transform );
				g.destroyed = true;
				objects.Remove( g );
				return;
			}
			Component comp = (Component)o;
			DestroyComponent( comp, comp.gameObject.activeInHierarchy );
			comp.gameObject.components.Remove( comp );
		}

		static void DestroyComponent( Component c, bool active )
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if( mb != null && mb.awoken )
			{
				if( active && mb.enabled ) Send( mb, "OnDisable", null );
				Send( mb, "OnDestroy", null );
			}
			c.destroyed = true;
		}
		#endregion

		#region Messages
		internal static MethodInfo Find( Type type, string name, int maxParams = 1 )
		{
			MethodInfo found;
			if( methods.TryGetValue( (type, name), out found ) ) return found;
			for( Type t = type; t != null && found == null; t = t.BaseType )
			{
				found = t.GetMethods( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly )
					.FirstOrDefault( m => m.Name == name && m.GetParameters().Length <= maxParams && !m.IsGenericMethodDefinition );
			}
			methods[(type, name)] = found;
			return found;
		}

		/// <summary>Calls a message by name; an exception is logged and the frame goes on.</summary>
		internal static bool Send( Component c, string name, object arg )
		{
			MethodInfo m = Find( c.GetType(), name );
			if( m == null ) return false;
			try
			{
				object result = m.Invoke( c, m.GetParameters().Length == 0 ? null : new[] { arg } );
				IEnumerator routine = result as IEnumerator;
				if( routine != null ) StartCoroutine( (MonoBehaviour)c, routine );
			}
			catch( TargetInvocationException e )
			{
				LogException( e.InnerException );
			}
			return true;
		}

		internal static void LogException( Exception e )
		{
			Errors.Add( e );
			Debug.LogException( e );
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine( MonoBehaviour owner, IEnumerator routine )
		{
			Coroutine co = new Coroutine { owner = owner };
			// On an inactive object this stub returns a finished Coroutine without a word. The
			// engine logs an error that the coroutine couldn't be started.
			if( routine == null || !owner.gameObject.activeInHierarchy )
			{
				co.done = true;
				return co;
			}
			co.stack.Push( routine );
			Advance( co );
			if( !co.done ) coroutines.Add( co );
			return co;
		}

		internal static void StopCoroutines( MonoBehaviour owner, IEnumerator routine )
		{
			foreach( Coroutine co in coroutines )
				if( co.owner == owner && ( routine == null || co.stack.Contains( routine ) ) ) co.stopped = true;
		}

		static void RunCoroutines()
		{
			foreach( Coroutine co in coroutines.ToArray() )
			{
				if( co.stopped || co.owner.destroyed || !co.owner.gameObject.activeInHierarchy ) co.done = true;
				else if( co.waitFor != null && !co.waitFor.done && !co.waitFor.stopped ) continue;
				else if( Time.time + 1e-5f < co.waitUntil ) continue;
				else Advance( co );
				if( co.done ) coroutines.Remove( co );
			}
		}

		static void Advance( Coroutine co )
		{
			co.waitFor = null;
			co.waitUntil = 0;
			while( co.stack.Count > 0 && !co.stopped )
			{
				IEnumerator top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch( Exception e ) { LogException( e ); co.done = true; return; }
				if( !more ) { co.stack.Pop(); continue; }
				object y = top.Current;
				if( y is IEnumerator ) { co.stack.Push( (IEnumerator)y ); continue; }
				if( y is WaitForSeconds ) co.waitUntil = Time.time + ( (WaitForSeconds)y ).seconds;
				else if( y is Coroutine ) co.waitFor = (Coroutine)y;
				return;
			}
			co.done = true;
		}
		#endregion

		#region Invoke
		internal static void AddInvoke( MonoBehaviour mb, string method, float time ) { invokes.Add( (mb, method, Time.time + time) ); }
		internal static void CancelInvoke( MonoBehaviour mb, string method ) { invokes.RemoveAll( i => i.mb == mb && ( method == null || i.method == method ) ); }

		static void RunInvokes()
		{
			foreach( var i in invokes.ToArray() )
			{
				if( i.due > Time.time + 1e-5f || !invokes.Contains( i ) ) continue;
				invokes.Remove( i );
				if( i.mb.destroyed ) continue;
				Send( i.mb, i.method, null );
			}
		}
		#endregion

		#region Pointer
		/// <summary>The collider under the pointer gets OnMouseDown/Enter/Exit/Drag/Up/UpAsButton, as the engine sends them.</summary>
		static void PointerMessages()
		{
			if( !Input.hasPointer ) return;
			Collider hit = ColliderAt( Input.mousePosition );
			if( hit != hoveredCollider )
			{
				if( hoveredCollider ) hoveredCollider.gameObject.SendMessage( "OnMouseExit", null, SendMessageOptions.DontRequireReceiver );
				hoveredCollider = hit;
				if( hit ) hit.gameObject.SendMessage( "OnMouseEnter", null, SendMessageOptions.DontRequireReceiver );
			}
			if( Input.GetMouseButtonDown( 0 ) )
			{
				pressedCollider = hit;
				if( hit ) hit.gameObject.SendMessage( "OnMouseDown", null, SendMessageOptions.DontRequireReceiver );
			}
			else if( Input.GetMouseButton( 0 ) && pressedCollider )
			{
				pressedCollider.gameObject.SendMessage( "OnMouseDrag", null, SendMessageOptions.DontRequireReceiver );
			}
			if( Input.GetMouseButtonUp( 0 ) )
			{
				Collider pressed = pressedCollider;
				pressedCollider = null;
				if( pressed )
				{
					pressed.gameObject.SendMessage( "OnMouseUp", null, SendMessageOptions.DontRequireReceiver );
					if( pressed == hit ) pressed.gameObject.SendMessage( "OnMouseUpAsButton", null, SendMessageOptions.DontRequireReceiver );
				}
			}
		}

		/// <summary>The nearest enabled collider (smallest z) whose area holds the point.</summary>
		public static Collider ColliderAt( Vector3 point )
		{
			Collider best = null;
			foreach( GameObject g in objects.ToArray() )
			{
				if( g.destroyed || !g.activeInHierarchy ) continue;
				foreach( Component c in g.components )
				{
					Collider col = c as Collider;
					if( col == null || col.destroyed || !col.enabled || !col.Contains( point ) ) continue;
					if( best == null || col.transform.position.z < best.transform.position.z ) best = col;
				}
			}
			return best;
		}
		#endregion
	}
}
