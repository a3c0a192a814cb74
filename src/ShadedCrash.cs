/*
 * Sets the renderer's material from an index offset by one, so index 0 selects materials[1].
 */
using UnityEngine;

public class ShadedCrash : MonoBehaviour {

	[SerializeField]
	Renderer particleRenderer;
	[SerializeField]
	Material[] materials;

	public void SetMaterial(int _index)
	{
		particleRenderer.material = materials [_index+1];
	}
}
