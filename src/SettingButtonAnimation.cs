/*
 * Opens and closes the settings menu by tweening its scale between zero and one over 0.3 s, and
 * shows or hides a curtain with it. Showing first sets the sound toggles from the current
 * settings. The direction is chosen from the current scale, so each call flips the menu.
 */
using UnityEngine;
using Holoville.HOTween;

public class SettingButtonAnimation : MonoBehaviour
{
    public tk2dUIToggleButton sfx;
    public tk2dUIToggleButton bgm;
    public GameObject         settingCurtain;

    public void InitButtons()
    {
        transform.localScale = Vector3.zero;
        settingCurtain.SetActive(false);
    }

    public void ShowSettingItems()
    {
        sfx.IsOn = BMSoundHelper.EnableSFX;
        bgm.IsOn = BMSoundHelper.EnableBGM;

        settingCurtain.SetActive(true);
        AnimateSettingButtons();
    }

    public void HideSettingItems()
    {
        settingCurtain.SetActive(false);
        AnimateSettingButtons();
    }

    void AnimateSettingButtons()
    {
        // Finishing any running tween first makes the scale show its end state, so a quick second
        // press reverses the tween instead of repeating it.
        HOTween.Complete(transform);
        if (transform.localScale == Vector3.zero) {
            HOTween.To(transform, 0.3f,
                new TweenParms().Prop("localScale", Vector3.one * 1.0f));
        }
        else {
            HOTween.To(transform, 0.3f,
                new TweenParms().Prop("localScale", Vector3.zero));
        }
    }
}
