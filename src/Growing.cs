/*
 * Keeps a static count of Growing panels currently enabled.
 */
using UnityEngine;
using Holoville.HOTween;

public class Growing : Panel
{
	public static int TotalCount { get; private set; }

	void OnEnable()
	{
		TotalCount++;
	}

	void OnDisable()
	{
		TotalCount--;
	}
}
