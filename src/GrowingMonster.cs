/*
 * A block whose static TotalCount tracks enabled instances; each enable resets its animator to
 * idle, and SetIdle and SetDizzy clear the opposite trigger before setting their own.
 */
using UnityEngine;
using Holoville.HOTween;

public class GrowingMonster : Block
{
	public static int TotalCount { get; private set; }

	public Animator animator;

	public bool IsBreakTime { get; set; }

	void OnEnable()
	{
		animator.SetTrigger("idle");
		TotalCount++;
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

	public void SetDizzy()
	{
		animator.ResetTrigger("idle");
		animator.SetTrigger("dizzy");
	}

	public void SetMove()
	{
		animator.SetTrigger("hide");
	}
}
