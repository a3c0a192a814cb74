/*
 * Puts its particle systems on the Particle sorting layer, plays them, and returns the object to
 * BMPool once the longest one has finished.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using BMCommon;

public class ParticlePlayer : BMRecycler
{
	public ParticleSystem[] particleSystems;
	public ParticleSystem[] subParticleSystems;

	void Awake()
	{
		foreach( ParticleSystem ps in particleSystems )
		{
			ps.GetComponent<Renderer>().sortingLayerName = "Particle";
		}

		foreach( ParticleSystem ps in subParticleSystems )
		{
			ps.GetComponent<Renderer>().sortingLayerName = "Particle";
		}
	}

	public float Play()
	{
		float maxDuration = 0.0f;
		foreach( ParticleSystem ps in particleSystems )
		{
			ps.Play ();
			// Each system counts its duration plus start lifetime, so 1.0+0.5 and 2.0+0.3 give 2.3
			// seconds. Only particleSystems are played and timed; subParticleSystems just get
			// their sorting layer in Awake.
			maxDuration = Mathf.Max( maxDuration, ps.duration + ps.startLifetime );
		}

		Invoke ("Recycle", maxDuration);

		return maxDuration;
	}

	private void Recycle()
	{
		BMPool.Abandon (gameObject);
	}
}
