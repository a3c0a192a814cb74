/*
 * Uses a per-renderer property block to turn a shader outline on while enabled and off when
 * disabled, so the shared material stays unchanged. The outline colour is rewritten every frame,
 * in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SpriteOutline : MonoBehaviour {
	public Color color = Color.white;

	private SpriteRenderer spriteRenderer;
	
	void OnEnable() {
		spriteRenderer = GetComponent<SpriteRenderer>();
		UpdateOutline(true);
	}
	
	void OnDisable() {
		UpdateOutline(false);
	}
	
	void Update() {
		UpdateOutline(true);
	}
	
	void UpdateOutline(bool outline) {

		MaterialPropertyBlock mpb = new MaterialPropertyBlock();
		// Reading the current block first keeps any other per-renderer properties already set.
		spriteRenderer.GetPropertyBlock(mpb);
		mpb.SetFloat("_Outline", outline ? 1f : 0);
		mpb.SetColor("_OutlineColor", color);
		spriteRenderer.SetPropertyBlock(mpb);
	}
}
