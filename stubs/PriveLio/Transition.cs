// Stand-in for the maker's screen transitions (Transition, FadeTransition): coroutines that run a
// curtain over the screen for the given seconds. Nothing is drawn; the curtain's cover is kept.
using System.Collections;
using UnityEngine;

public abstract class Transition
{
	/// <summary>The new screen comes in: the curtain opens.</summary>
	public abstract IEnumerator CoTransitionIn( float duration );

	/// <summary>The old screen goes out: the curtain closes.</summary>
	public abstract IEnumerator CoTransitionOut( float duration );
}

public class FadeTransition : Transition
{
	/// <summary>How much the fade covers the screen: 0 clear, 1 fully faded out.</summary>
	public float Alpha { get; private set; }

	#region Transition
	public override IEnumerator CoTransitionIn( float duration )
	{
		return Fade( 1f, 0f, duration );
	}

	public override IEnumerator CoTransitionOut( float duration )
	{
		return Fade( 0f, 1f, duration );
	}
	#endregion

	IEnumerator Fade( float from, float to, float duration )
	{
		Alpha = from;
		for( float elapsed = 0f; elapsed < duration; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			Alpha = Mathf.Lerp( from, to, elapsed / duration );
		}
		Alpha = to;
	}
}
