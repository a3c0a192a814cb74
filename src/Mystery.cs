/*
 * Counts enabled instances in the static TotalCount, rising in OnEnable and falling in OnDisable.
 * ChangeColor sets the body and glow sprites from one shared index, which must be valid in both
 * arrays.
 */
using UnityEngine;

public class Mystery : Block
{
	public int defaultColor;
	public GameObject changeEffect;
	public Sprite[] color;
	public Sprite[] glowColor;

	static public int TotalCount { get; private set; }

	SpriteRenderer spriteRend;
	
	void OnEnable()
	{
		++TotalCount;
		changeEffect.SetActive (false);

		glowLight = transform.Find ("light").GetComponent<SpriteRenderer> ();

		if(spriteRend == null)
			spriteRend= GetComponent<SpriteRenderer> ();
	}
	void OnDisable()
	{
		--TotalCount;
	}

	public void ChangeColor( int _index )
	{
		spriteRend.sprite = color[_index];
		glowLight.sprite = glowColor [_index];
	}
}
