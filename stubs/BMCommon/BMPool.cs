// Stand-in for BMCommon's BMPool: items are taken by name and given back; a given-back item is
// kept inactive and handed out again for the same name. New items are blank objects (the prefabs
// are not here) carrying the component registered for the name, or the one asked for.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BMPool
{
	#region Fields
	// Holds the given-back items so they outlive the scene that used them.
	static GameObject holder;
	// The component each named item carries; names not registered get the asked one.
	static readonly Dictionary<string, Type> molds = new Dictionary<string, Type>();
	// Given-back items per name, ready to be handed out again.
	static readonly Dictionary<string, Stack<GameObject>> free = new Dictionary<string, Stack<GameObject>>();
	// Every item the pool made, with the name it was made for (callers rename items).
	static readonly Dictionary<GameObject, string> origin = new Dictionary<GameObject, string>( ReferenceEqualityComparer.Instance );
	static readonly HashSet<GameObject> resting = new HashSet<GameObject>( ReferenceEqualityComparer.Instance );
	static int purgeAt = 64;
	#endregion

	#region Molds
	/// <summary>
	/// Names the component the item called name carries (the prefab's component), so an untyped
	/// GetItem(name) makes the right object. Not the maker's API: the game's definitions register
	/// their molds here.
	/// </summary>
	public static void Register( string name, Type component )
	{
		if( string.IsNullOrEmpty( name ) ) throw new ArgumentException( "BMPool.Register: no name" );
		if( component == null || !typeof( Component ).IsAssignableFrom( component ) ) throw new ArgumentException( "BMPool.Register: not a component: " + component );
		molds[name] = component;
	}
	#endregion

	#region Taking
	public static GameObject GetItem( string name )
	{
		return GetItem( name, (Transform)null );
	}

	/// <summary>The item named name, placed under parent (null: the scene root), active and reset.</summary>
	public static GameObject GetItem( string name, Transform parent )
	{
		return Take( name, null, parent );
	}

	public static T GetItem<T>( string name ) where T : Component
	{
		return GetItem<T>( name, null );
	}

	/// <summary>The component T of the item named name, placed under parent, active and reset.</summary>
	public static T GetItem<T>( string name, Transform parent ) where T : Component
	{
		GameObject item = Take( name, typeof( T ), parent );
		return item.GetComponent<T>();
	}

	static GameObject Take( string name, Type asked, Transform parent )
	{
		if( string.IsNullOrEmpty( name ) ) throw new ArgumentException( "BMPool.GetItem: no name" );
		EnsureHolder();

		GameObject item = PopFree( name );
		if( item == null )
		{
			item = Make( name, asked );
		}

		item.transform.SetParent( parent, false );
		item.SetActive( true );
		foreach( BMRecycler recycler in item.GetComponents<BMRecycler>() )
		{
			recycler.Reset();
		}
		return item;
	}

	static GameObject PopFree( string name )
	{
		Stack<GameObject> stack;
		if( !free.TryGetValue( name, out stack ) ) return null;
		while( stack.Count > 0 )
		{
			GameObject item = stack.Pop();
			resting.Remove( item );
			// An item destroyed while it rested (its holder went) is skipped.
			if( item != null ) return item;
			origin.Remove( item );
		}
		return null;
	}

	static GameObject Make( string name, Type asked )
	{
		PurgeDead();

		Type component;
		if( !molds.TryGetValue( name, out component ) )
		{
			// No mold named: an item carrying what was asked, or a blank that grows what is asked of it.
			component = asked ?? typeof( Transform );
		}
		GameObject item = Blank.Create( component, name ).gameObject;
		origin[item] = name;
		return item;
	}
	#endregion

	#region Giving back
	public static void Abandon( Component item )
	{
		if( item == null ) return;
		Abandon( item.gameObject );
	}

	/// <summary>Gives an item back: Release, then inactive and kept for the next GetItem of its name.</summary>
	public static void Abandon( GameObject item )
	{
		if( item == null ) return;
		EnsureHolder();

		string name;
		if( !origin.TryGetValue( item, out name ) )
		{
			// Not made by the pool: nothing to keep it for.
			Debug.LogWarning( "BMPool.Abandon: " + item.name + " was not taken from the pool; destroyed" );
			UnityEngine.Object.Destroy( item );
			return;
		}
		// Given back twice: the second time changes nothing.
		if( resting.Contains( item ) ) return;

		foreach( BMRecycler recycler in item.GetComponents<BMRecycler>() )
		{
			recycler.Release();
		}
		item.SetActive( false );
		item.transform.SetParent( holder.transform, false );

		Stack<GameObject> stack;
		if( !free.TryGetValue( name, out stack ) )
		{
			stack = new Stack<GameObject>();
			free[name] = stack;
		}
		stack.Push( item );
		resting.Add( item );
	}
	#endregion

	#region Housekeeping
	static void EnsureHolder()
	{
		if( holder != null ) return;
		// The holder is gone (first use, or everything was destroyed): so are the items it held.
		free.Clear();
		resting.Clear();
		PurgeDead();
		holder = new GameObject( "BMPool" );
		UnityEngine.Object.DontDestroyOnLoad( holder );
	}

	// Items destroyed with the scene that used them are forgotten.
	static void PurgeDead()
	{
		if( origin.Count < purgeAt && holder != null ) return;
		foreach( GameObject dead in origin.Keys.Where( g => g == null ).ToArray() )
		{
			origin.Remove( dead );
		}
		purgeAt = Math.Max( 64, origin.Count * 2 );
	}
	#endregion
}
