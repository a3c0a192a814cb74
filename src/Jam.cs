/*
 * Keeps a static count of Jam blocks currently enabled.
 */
using UnityEngine;
using Holoville.HOTween;

public class Jam : Block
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
