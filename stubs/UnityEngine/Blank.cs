// Stand-in for scenes and prefabs, which are not written: a blank object carries the component asked
// for, and its serialized engine-type fields get blank content. Cloner copies objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Blank
	{
		/// <summary>Entries given to a blank array field: enough for every index the code uses.</summary>
		public const int ArrayLength = 8;
		const int MaxDepth = 3;

		/// <summary>Called with each new blank object before its Awake: what only a scene would hold is added here.</summary>
		public static Action<GameObject> Prepared;

		#region Creation
		public static T Create<T>( string name ) where T : Component { return (T)Create( typeof( T ), name ); }

		/// <summary>A blank object named name with the component, fields filled before its Awake.</summary>
		public static Component Create( Type type, string name )
		{
			GameObject g = new GameObject( name ) { isBlank = true };
			g.SetActive( false );
			Component c = Add( g, type, 0 );
			if( Prepared != null ) Prepared( g );
			g.SetActive( true );
			return c;
		}

		internal static Component Add( GameObject g, Type type ) { return Add( g, type, 0 ); }

		static Component Add( GameObject g, Type type, int depth )
		{
			if( type == typeof( Transform ) ) return g.transform;
			// A prefab's collider is a concrete one; a box stands for it.
			if( type == typeof( Collider ) ) type = typeof( BoxCollider );
			bool active = g.activeSelf;
			g.SetActive( false );
			Component c = g.AddComponent( type );
			Fill( c, depth );
			g.SetActive( active );
			return c;
		}

		internal static Transform Child( Transform parent, string name )
		{
			GameObject g = new GameObject( name ) { isBlank = true };
			g.transform.SetParent( parent, false );
			return g.transform;
		}
		#endregion

		#region Filling
		static void Fill( Component c, int depth )
		{
			for( Type t = c.GetType(); t != null && !IsEngineBase( t ); t = t.BaseType )
			{
				foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					if( !( f.IsPublic || f.IsDefined( typeof( SerializeField ) ) ) || f.IsDefined( typeof( NonSerializedAttribute ) ) || f.IsInitOnly ) continue;
					object value = f.GetValue( c );
					Type ft = f.FieldType;
					// A null or empty array of engine objects gets ArrayLength new entries, each
					// made as a single field would be and named after the field and its index (a
					// field named a gives a0 to a7); an array that already has entries is kept as
					// it is.
					if( ft.IsArray && Fillable( ft.GetElementType() ) && ( value == null || ( (Array)value ).Length == 0 ) )
					{
						Array a = Array.CreateInstance( ft.GetElementType(), ArrayLength );
						for( int i = 0; i < ArrayLength; i++ ) a.SetValue( Make( ft.GetElementType(), c, f.Name + i, depth ), i );
						f.SetValue( c, a );
					}
					else if( value == null && Fillable( ft ) )
					{
						f.SetValue( c, Make( ft, c, f.Name, depth ) );
					}
				}
			}
		}

		static bool IsEngineBase( Type t )
		{
			return t == typeof( MonoBehaviour ) || t == typeof( Behaviour ) || t == typeof( Component ) || t == typeof( Object );
		}

		static bool Fillable( Type t )
		{
			return typeof( Object ).IsAssignableFrom( t ) && ( !t.IsAbstract || t == typeof( Collider ) ) && !t.IsGenericTypeDefinition;
		}

		static Object Make( Type t, Component owner, string name, int depth )
		{
			if( !typeof( Component ).IsAssignableFrom( t ) && t != typeof( GameObject ) )
			{
				Object o = (Object)Activator.CreateInstance( t, true );
				o.name = name;
				return o;
			}
			Transform child = Child( owner.transform, name );
			if( t == typeof( GameObject ) ) return child.gameObject;
			// Past the depth the child stays blank; asking it for a component still adds one.
			return depth < MaxDepth ? Add( child.gameObject, t, depth + 1 ) : child.gameObject.GetComponent( t );
		}
		#endregion
	}

	static class Cloner
	{
		internal static Transform TransformOf( Object o )
		{
			GameObject g = o as GameObject;
			return g != null ? g.transform : o is Component ? ( (Component)o ).transform : null;
		}

		/// <summary>Copies an object tree with its components and field values, as Instantiate does.</summary>
		internal static Object Clone( Object original, Transform parent )
		{
			GameObject source = original as GameObject ?? ( original as Component )?.gameObject;
			if( source == null ) return (Object)CopyPlain( original );
			Dictionary<Object, Object> map = new Dictionary<Object, Object>( ReferenceEqualityComparer.Instance );
			GameObject copy = CopyTree( source, map );
			copy.name = source.name + "(Clone)";
			foreach( var pair in map.ToArray() )
				if( pair.Key is Component && !( pair.Key is Transform ) ) CopyFields( pair.Key, pair.Value, map );
			copy.transform.SetParent( parent, false );
			copy.SetActive( source.activeSelf );
			return map[original];
		}

		static GameObject CopyTree( GameObject source, Dictionary<Object, Object> map )
		{
			GameObject g = new GameObject( source.name ) { isBlank = source.isBlank };
			g.SetActive( false );
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localRotation = source.transform.localRotation;
			g.transform.localScale = source.transform.localScale;
			foreach( Component c in source.components.Skip( 1 ) )
			{
				Component cc = (Component)Activator.CreateInstance( c.GetType(), true );
				cc.gameObject = g;
				cc.name = g.name;
				g.components.Add( cc );
				map[c] = cc;
			}
			foreach( Transform child in source.transform.children )
			{
				GameObject cg = CopyTree( child.gameObject, map );
				cg.transform.SetParent( g.transform, false );
				if( child.gameObject.activeSelf ) cg.SetActive( true );
			}
			return g;
		}

		static void CopyFields( Object from, Object to, Dictionary<Object, Object> map )
		{
			if( from is Behaviour ) ( (Behaviour)to ).enabled = ( (Behaviour)from ).enabled;
			for( Type t = from.GetType(); t != null && t != typeof( MonoBehaviour ) && t != typeof( Behaviour ) && t != typeof( Component ); t = t.BaseType )
			{
				foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
					if( Serialized( f ) ) f.SetValue( to, Remap( f.GetValue( from ), map ) );
			}
		}

		/// <summary>What a prefab keeps: serialized fields of the game, every plain field of the stand-ins; never listeners.</summary>
		static bool Serialized( FieldInfo f )
		{
			if( typeof( Delegate ).IsAssignableFrom( f.FieldType ) || f.IsDefined( typeof( NonSerializedAttribute ) ) ) return false;
			return f.IsPublic || f.IsDefined( typeof( SerializeField ) ) || f.DeclaringType.Assembly == typeof( Object ).Assembly;
		}

		static object Remap( object value, Dictionary<Object, Object> map )
		{
			Object o = value as Object;
			if( o != null ) { Object mapped; return map.TryGetValue( o, out mapped ) ? mapped : o; }
			Array a = value as Array;
			if( a != null )
			{
				Array copy = (Array)a.Clone();
				for( int i = 0; i < copy.Length; i++ ) copy.SetValue( Remap( copy.GetValue( i ), map ), i );
				return copy;
			}
			IList list = value as IList;
			if( list != null && value.GetType().IsGenericType )
			{
				IList copy = (IList)Activator.CreateInstance( value.GetType() );
				foreach( object item in list ) copy.Add( Remap( item, map ) );
				return copy;
			}
			return value;
		}

		static object CopyPlain( Object original )
		{
			Object copy = (Object)Activator.CreateInstance( original.GetType(), true );
			for( Type t = original.GetType(); t != typeof( Object ); t = t.BaseType )
				foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
					f.SetValue( copy, f.GetValue( original ) );
			copy.name = original.name + "(Clone)";
			return copy;
		}
	}
}
