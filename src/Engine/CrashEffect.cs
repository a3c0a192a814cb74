using UnityEngine;

public class CrashEffect : BMRecycler
{
	public float duration = 1f;

	/// <summary>
	/// Shows the effect where it was placed and gives it back to the pool after duration.
	/// </summary>
	public void Play()
	{
		CancelInvoke("Recycle");
		Invoke("Recycle", duration);
	}

	void Recycle()
	{
		BMPool.Abandon(gameObject);
	}
}
