/*
 * Keeps a live count of enabled ants and switches the animator between idle and dizzy. Each switch
 * resets the opposite trigger, so a pending one cannot fire afterward.
 */
using PriveLio.Diagnostics;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class Ant : Block {
	public Animator animator;

    public static int TotalCount { get; private set; }

    void OnEnable()
    {
        TotalCount++;
        animator.SetTrigger("idle");
    }

    void OnDisable()
    {
        TotalCount--;
    }

    public void SetIdle()
    {
        animator.ResetTrigger("dizzy");
        animator.SetTrigger("idle");
    }

    public void SetDizzy() {
        animator.ResetTrigger("idle");
        animator.SetTrigger("dizzy");
    }
}
