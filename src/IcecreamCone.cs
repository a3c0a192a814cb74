/*
 * Keeps a static count of IcecreamCone blocks currently enabled.
 */
using UnityEngine;

public class IcecreamCone : Block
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
