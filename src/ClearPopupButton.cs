/*
 * Hides and fades in a button made of a base sprite with an optional text and image. ResetButton
 * makes every part transparent and disables the collider. FadeIn calls it, then re-enables the
 * collider and tweens each part's alpha to 1.
 */
using UnityEngine;
using Holoville.HOTween;
using Talranialib;

public class ClearPopupButton : MonoBehaviour
{
	public BoxCollider buttonCollider;

	public tk2dBaseSprite buttonSprite;
	public tk2dTextMesh textSprite;
	public tk2dSprite imageSprite;

	public void ResetButton()
	{
		// Each tween is completed by its instance-ID first, so a running fade ends before alpha is
		// forced to 0. Otherwise it could overwrite the reset.
		HOTween.Complete(buttonSprite.gameObject.GetInstanceID());
		// The collider stays off while the button is hidden; FadeIn turns it on again.
		buttonCollider.enabled = false;
		buttonSprite.color = new Color(1, 1, 1, 0);

		if (textSprite != null)
		{
			HOTween.Complete(textSprite.gameObject.GetInstanceID());
			buttonCollider.enabled = false;
			textSprite.color = new Color(1, 1, 1, 0);
		}

		if (imageSprite != null)
		{
			HOTween.Complete(imageSprite.gameObject.GetInstanceID());
			buttonCollider.enabled = false;
			imageSprite.color = new Color(1, 1, 1, 0);
		}
	}

	public void FadeIn(float duration)
	{
		ResetButton();
		buttonCollider.enabled = true;

		tk2dBaseSprite component = buttonSprite;
		// The target is the base sprite's colour after the reset, (1,1,1,0), with alpha set to 1,
		// so all three parts fade to opaque white.
		Color to = component.color;
		to.a = 1f;
		TweenParms parms = new TweenParms().Prop("color", to).Ease(EaseType.EaseOutQuad).IntId(component.gameObject.GetInstanceID());
		HOTween.To(component, duration, parms);

		if (textSprite != null)
		{
			tk2dTextMesh component2 = textSprite;
			parms = new TweenParms().Prop("color", to).Ease(EaseType.EaseOutQuad).IntId(component2.gameObject.GetInstanceID());
			HOTween.To(component2, duration, parms);
		}

		if (imageSprite != null)
		{
			tk2dSprite component2 = imageSprite;
			parms = new TweenParms().Prop("color", to).Ease(EaseType.EaseOutQuad).IntId(component2.gameObject.GetInstanceID());
			HOTween.To(component2, duration, parms);
		}
	}
}
