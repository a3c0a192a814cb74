/*
 * Plays a short star flash. Act shows the first three line sprites, stacks them in depth and spins
 * them from a random angle. They fade in and out over 0.1 seconds and are then hidden. Awake hides
 * them at start, and the list needs at least three entries.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EffectStar : MonoBehaviour {
	const float TARGET_TICK = 0.10f;
	public List<GameObject> lines;
	private float angleSpeed;
	private float myAngle;
	private float tick;

	public void Awake() {
		tick = 0;
		// Initialize.
		Init();
	}

	public void Init() {
		tick = 0;
		for(int i = 0; i < 3; i++) {
			GameObject mySprite = lines [i].gameObject; 
			mySprite.GetComponent<Renderer>().enabled = false;
		}
	}

	public void Act() {
		Run();
	}

	private void Run() {
		// Initialize.
		for(int i = 0; i < 3; i++) {
			GameObject mySprite = lines [i].gameObject; 
			mySprite.GetComponent<Renderer>().enabled = true;
			mySprite.transform.localPosition = new Vector3(0, 0, -1 - 20 * i);
		}
		angleSpeed = 100;
		myAngle = UnityEngine.Random.Range(0f, 180f);
		tick = TARGET_TICK;
		StartCoroutine("CoIRun");
	}

	private IEnumerator CoIRun() {
		float alpha = 0;
		while(tick > 0.0f) {
			// Fades in during the first 0.02 s and out during the last 0.02 s, and in between
			// alpha keeps its last value. Example: tick 0.09 gives (0.10 - 0.09) / 0.02 = 0.5.
			if(tick  > TARGET_TICK - 0.02f) {
				alpha = (TARGET_TICK - tick) / 0.02f;
				if(alpha > 1) 	alpha = 1;
			} else if(tick < 0.02f) {
				alpha = tick / 0.02f;
				if(alpha > 1) 	alpha = 1;
			}
			tick -= Time.deltaTime;
            myAngle -= angleSpeed * Time.deltaTime;

			for(int i = 0; i < 3; i++) {
				GameObject mySprite = lines [i].gameObject; 
                // Each line trails the one before it by 20 degrees while the group turns at 100
                // degrees per second.
                mySprite.transform.localEulerAngles = new Vector3(0, 0, myAngle - 20 * i);
                Alpha(mySprite, alpha);
			}

			yield return null;
		}

		yield return null;
		OnDone();
	}

	private void OnDone() {
		for(int i = 0; i < 3; i++) {
			GameObject mySprite = lines [i].gameObject; 
			mySprite.GetComponent<Renderer>().enabled = false;
		}
	}

    private void Alpha(GameObject go, float alpha = 1)
    {
		// Renderer.material gives each line its own material copy, so fading one line does not
		// affect others that share the asset.
		go.GetComponent<Renderer>().material.SetColor("_Color", new Color(1, 1, 1, alpha));
    }
}
