/*
 * Shows a pooled praise-word popup. Play picks a random word sprite and its voice line,
 * PlayShuffle shows the shuffle word, and PlayClear plays clear sounds over the current sprite.
 * Each one waits out the rest of the animator's current state, then returns the object to the
 * pool. Reset must run first, because it finds the renderer the play methods write to.
 */
using System.Collections;
using UnityEngine;

public class WordEffects : BMRecycler
{
    public Animator  animator;
    public Sprite[]  words;
    public Sprite    shuffleWord;

    SpriteRenderer   textImg;

    public override void Reset()
    {
        base.Reset();
        transform.localPosition = Vector3.zero;
        textImg = transform.Find("jamtext").GetComponent<SpriteRenderer>();
    }

	public void Play() {
        BMSoundHelper.Play("highscore", false, 1f);

		textImg.sprite = GetRandomWord ();
		StartCoroutine (coWaitAni ());
	}

	public void PlayShuffle() {
		textImg.sprite = shuffleWord;
		StartCoroutine (coWaitAni ());
	}

	public void PlayClear() {
        BMSoundHelper.Play("bonus_time", false, 1f);
        BMSoundHelper.Play("fruitjam", false, 1f);

        StartCoroutine (coWaitAni ());
	}

	Sprite GetRandomWord() {
		Sprite textSprite = null;
		// Only the first four words have a voice line; a pick of 4 or higher is shown silently.
		int randomPick = UnityEngine.Random.Range (0, words.Length);
		if (randomPick == 0) {
			BMSoundHelper.Play ("delicious", false, 1.0f);
		} else if (randomPick == 1) {
			BMSoundHelper.Play ("juicy", false, 1.0f);
		} else if (randomPick == 2) {
			BMSoundHelper.Play ("tasty", false, 1.0f);
		} else if (randomPick == 3) {
			BMSoundHelper.Play ("yummy", false, 1.0f);
		}
		textSprite = words [randomPick];
		return textSprite;
	}

	IEnumerator coWaitAni() {
		// The wait is the state length times its unplayed fraction. Example: a 2 s state at
		// normalizedTime 0.25 waits 1.5 s.
		yield return new WaitForSeconds (animator.GetCurrentAnimatorStateInfo (0).length * (1f - animator.GetCurrentAnimatorStateInfo (0).normalizedTime));

        BMPool.Abandon(this.gameObject);
	}
}
