/*
 * Places the effect at a point with z forced to -50. It is turned 90 degrees for horizontal and
 * left unrotated for vertical or cross. It then returns to BMPool after two seconds.
 */
using UnityEngine;

public class SpecialEffect : BMRecycler
{
	public override void Release ()
	{
		base.Release ();
	}

	public override void Reset ()
	{
		base.Reset ();
	}

	public void ShowEffectHorizontal( Vector3 position )
	{
		Vector3 pos = position;
		pos.z = -50f;

		this.transform.position = pos;
		this.transform.rotation = Quaternion.Euler( 0, 0, 90f );
		// Invoke names the private Recycle method by string, so renaming that method stops the
		// return to the pool without a compile error.
		Invoke ("Recycle", 2f);
	}

	public void ShowEffectVertical( Vector3 position )
	{
		Vector3 pos = position;
		pos.z = -50f;

		this.transform.position = pos;
		this.transform.rotation = Quaternion.identity;
		Invoke ("Recycle", 2f);
	}

	public void ShowEffectCross( Vector3 position )
	{
		Vector3 pos = position;
		pos.z = -50f;

		this.transform.position = pos;
		this.transform.rotation = Quaternion.identity;
		Invoke ("Recycle", 2f);
	}

	private void Recycle()
	{
		BMPool.Abandon(gameObject);
	}
}
