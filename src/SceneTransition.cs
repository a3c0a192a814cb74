/*
 * Wraps a scene change in a one-second fade. The scene is locked and faded out over 0.5 s, the
 * callback runs while the screen is covered, then it fades back in and unlocks. The fade object is
 * created on first use and reused.
 */
using System.Collections;
using UnityEngine;

public static class SceneTransition {
	private static Transition sceneTransition;
	
	public static void SceneAnimation(System.Action callback) {
		if( sceneTransition == null ) {
			sceneTransition = new FadeTransition();
		}
		
		TaskManager.StartCoroutine(CoSceneAnimation(callback));
	}
	
	private static IEnumerator CoSceneAnimation(System.Action callback) {
		Scene.Lock();
		// The fade runs as its own coroutine; the 0.5 s wait below matches its duration, so the
		// callback runs only once the screen is covered.
		TaskManager.StartCoroutine(sceneTransition.CoTransitionOut(0.5f));
		yield return new WaitForSeconds(0.5f);

        if (callback != null) {
			callback();
		}
		
		TaskManager.StartCoroutine(sceneTransition.CoTransitionIn(0.5f));
		yield return new WaitForSeconds(0.5f);
		Scene.Unlock();
	}
}
