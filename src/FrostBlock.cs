/*
 * Plays a frost effect: the sprite fades in from transparent white, waits, then hides while every
 * particle system restarts.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;

public class FrostBlock : MonoBehaviour
{
    public SpriteRenderer sprite;
    public ParticleSystem[] particles;

    public void ShowEffect(float startDelay, float destroyDelay = 0.0f)
    {
        sprite.gameObject.SetActive(true);
        sprite.color = new Color(1f, 1f, 1f, 0f);

        Sequence sequence = new Sequence(new SequenceParms().OnComplete(new TweenDelegate.TweenCallback(() =>
        {
            sprite.gameObject.SetActive(false);

            for (int i = 0; i < particles.Length; i++)
            {
                particles[i].Stop();
                // Stop followed by Play restarts a system that is still emitting from the
                // beginning.
                particles[i].Play();
            }
        })));
        
        // Timeline: startDelay, then the 0.3 s fade, then destroyDelay, then OnComplete. With 0.5
        // and 0, the particles start at 0.8 s.
        sequence.AppendInterval(startDelay);
        sequence.Append(HOTween.To(sprite, 0.3f, "color", Color.white));
        sequence.AppendInterval(destroyDelay);
        

        sequence.Play();
    }
}
