/*
 * Bobs the object between its starting local position and one unit below it, 0.3 s each way, for
 * as long as it is enabled. The tween is tagged with the transform's instance ID so OnDisable
 * kills exactly that tween. Awake captures the start position before the first OnEnable, and each
 * enable resets the object to it.
 */
using UnityEngine;
using Holoville.HOTween;

public class HandIndicator : MonoBehaviour
{
    public bool Showing { get; private set; }

    private Vector3 originalPos;
    private Vector3 targetPos;

    private void Awake()
    {
        originalPos = transform.localPosition;
        targetPos = originalPos + Vector3.down;
    }
    
    private void OnEnable()
    {
        this.Showing = true;

        transform.localPosition = originalPos;

        TweenParms tp = new TweenParms()
        .Prop("localPosition", targetPos)
        .IntId(transform.GetInstanceID())
        .Ease(EaseType.EaseOutCirc)
        .Loops(-1, LoopType.Yoyo);

        HOTween.To(transform, 0.3f, tp);
    }

    private void OnDisable()
    {
        HOTween.Kill(transform.GetInstanceID());

        Showing = false;
    }
}
