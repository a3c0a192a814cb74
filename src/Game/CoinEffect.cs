using System;
using System.Collections;
using UnityEngine;
using PriveLio.Diagnostics;

/// <summary>
/// A pooled coin ("Coin") that flies from one point to another and then reports its arrival.
/// </summary>
public class CoinEffect : BMRecycler
{
	// Seconds a flight takes.
	const float FLIGHT_TIME = 0.5f;

	/// <summary>
	/// Flies from start to end, then calls onArrived with target (the caller abandons it there).
	/// </summary>
	public void Play(Vector3 start, Vector3 end, GameObject target, Action<GameObject> onArrived)
	{
		Debugger.Assert(onArrived != null, "CoinEffect.Play : onArrived is null.");

		gameObject.SetActive(true);
		StartCoroutine(CoFly(start, end, target, onArrived));
	}

	IEnumerator CoFly(Vector3 start, Vector3 end, GameObject target, Action<GameObject> onArrived)
	{
		float elapsed = 0f;
		transform.position = start;
		while (elapsed < FLIGHT_TIME)
		{
			elapsed += Time.deltaTime;
			// Eases out so the coin slows as it lands.
			float t = Mathf.Clamp01(elapsed / FLIGHT_TIME);
			transform.position = Vector3.Lerp(start, end, 1f - (1f - t) * (1f - t));
			yield return null;
		}

		transform.position = end;
		onArrived(target);
	}
}
