/*
 * Pooled marshmallow effect driven by an Animator and HOTween. Jump tweens the empty child, waits,
 * then passes param to onComplete. JumpMarshmellow triggers the jump animation and then returns
 * the object to BMPool.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using System;

public class MarshmallowEffect : BMRecycler
{
	public Animator animator;
	public GameObject empty;

	static TweenDelegate.TweenCallback caf;

	public void Jump( object param, int index = 0, float delay = 0f , Action<object> onComplete = null )
	{
		// A zero delay becomes index × 0.2 seconds, so index 3 waits 0.6 seconds; any nonzero
		// delay ignores index.
		if( delay == 0f )
		{
			delay = index * 0.2f;
		}

		Sequence sequence = new Sequence();

		TweenParms parms = new TweenParms().Prop( "position", new Vector3(1,1,1) ).OnComplete( () => {
		});

		sequence.Append( HOTween.To( empty.transform, 0.3f, parms) );
		sequence.AppendInterval( delay );
		sequence.AppendCallback( () => {
			if( onComplete != null )
			{
				onComplete( param );
			}
		});

		sequence.Play();
	}

	public void JumpMarshmellow()
	{
		animator.SetTrigger("jump");
		StartCoroutine(coDoneAnimate());
	}

	IEnumerator coDoneAnimate()
	{
		// Waits for the rest of the current state, e.g. a 1-second clip at 0.25 waits 0.75
		// seconds, and returns the object to the pool only if the jump state is then current.
		yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length * (1f - animator.GetCurrentAnimatorStateInfo(0).normalizedTime) );
		if( animator.GetCurrentAnimatorStateInfo(0).IsName("jump") )
		{
			Remove();
		}
	}

	void Remove()
	{
		BMPool.Abandon( gameObject );
	}

	public void Play()
	{
		StartCoroutine( StartAnimation() );
	}

	IEnumerator StartAnimation()
	{
		animator.Play("idle");
		yield return new WaitForSeconds(0.5f);
		animator.Play("jump");
	}

	public void Play2()
	{
		animator.Play("jump");
	}
}
