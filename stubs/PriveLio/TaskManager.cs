// Stand-in for the maker's TaskManager: runs coroutines for code that is not a MonoBehaviour,
// on a hidden driver object.
using System.Collections;
using UnityEngine;

public static class TaskManager
{
	sealed class Driver : MonoBehaviour
	{
	}

	static Driver driver;

	public static Coroutine StartCoroutine( IEnumerator routine )
	{
		// Made again after the engine was reset (every object destroyed).
		if( driver == null ) driver = new GameObject( "TaskManager" ).AddComponent<Driver>();
		return driver.StartCoroutine( routine );
	}
}
