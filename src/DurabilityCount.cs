/*
 * Shows a durability number on a tk2d text mesh and hides the text for a negative count. Does
 * nothing when no text mesh is assigned.
 */
using UnityEngine;

public class DurabilityCount : MonoBehaviour {
	[SerializeField]
	private tk2dTextMesh durabilityCount;

	public void SetCount(int _count) {
		if (durabilityCount != null) {
			if(_count < 0) {
				durabilityCount.gameObject.SetActive(false);
			} else {
				durabilityCount.gameObject.SetActive(true);
				durabilityCount.text = string.Format("{0}", _count);
			}
		}
	}
}
