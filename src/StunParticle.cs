/*
 * Animates stun stars circling a pooled object. A looping one-second scale tween, tagged with the
 * instance id, calls AniamteUpdate on each update. That method places each star on an ellipse
 * around the object's position and advances its angle. Disabling kills the tween and restores the
 * starting angles, so a reused instance starts the same way.
 */
using Holoville.HOTween;
using UnityEngine;

public class StunParticle : BMRecycler
{
    [SerializeField]
    Transform[] starts;
    readonly float[]   baseAngle= new float[]{45.5f, 117.2f, 99.4f, 216.2f, 333.2f};
    float[]    angles   = new float[] {45.5f, 117.2f, 99.4f, 216.2f, 333.2f};

	void OnEnable()
	{
        // Killing by id first stops a second loop from starting if the object is enabled again
        // while one still runs.
        HOTween.Kill(GetInstanceID());
        TweenParms parms = new TweenParms().Prop("localScale", Vector3.one)
            .Loops(-1).OnUpdate(AniamteUpdate).IntId(GetInstanceID());
        HOTween.To(transform, 1.0f, parms);
    }

	void OnDisable()
	{
        HOTween.Kill(GetInstanceID());
        System.Array.Copy(baseAngle, angles, baseAngle.Length);
    }

    void AniamteUpdate()
    {
        for(int i = 0; i < starts.Length; ++i)
        {
            // The ellipse radii are 0.25 horizontally and 0.1 vertically. Angles are in radians
            // and advance 3 radians per second.
            float   x   = transform.localPosition.x + Mathf.Cos(angles[i]) * 0.25f;
            float   y   = transform.localPosition.y + Mathf.Sin(angles[i]) * 0.1f;

            starts[i].localPosition = new Vector3(x, y, 0.0f);

            angles[i] += Time.deltaTime * 3.0f;
        }

        // Subtracting a full turn (2 pi) from all angles together keeps the values small without
        // moving the stars.
        if(angles[0] > 360.0f)
        {
            for(int i = 0; i < angles.Length; ++i)
            {
                angles[i] -= Mathf.PI * 2.0f;
            }
        }
    }
}
