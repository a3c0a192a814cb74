/*
 * Pooled score popup: ShowPoint colours the text and sets the number, floats it up and fades it
 * out, then abandons the object to the pool when the sequence ends.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using PriveLio.Diagnostics;

public class BlockPoint : BMRecycler
{
	public tk2dTextMesh text;
	
	readonly Color32[] colors = new Color32[] {
		new Color32(0xFF, 0x48, 0x48, 0xFF),
		new Color32(0xFF, 0xE4, 0x00, 0xFF),
		new Color32(0x0B, 0xC9, 0x04, 0xFF),
		new Color32(0x36, 0x8A, 0xFF, 0xFF),
		new Color32(0xFF, 0xBB, 0x00, 0xFF),
		new Color32(0xA5, 0x66, 0xFF, 0xFF),
		Color.white,
	};

    public override void Reset()
    {
        base.Reset();

        // The rise tween leaves the text one unit up, and without this reset each reuse would
        // start from where the last one ended.
        text.transform.localPosition = Vector3.zero;
    }

    public void ShowPoint(int colorIndex, int point)
	{
		// colorIndex ranges from 0 to 6, and 6 is white.
		text.color = colors[colorIndex];
		text.text = point.ToString();
		text.Commit();

		Color color = text.color;
		color.a = 0;

		Sequence sequence = new Sequence(new SequenceParms()
			.OnComplete(new TweenDelegate.TweenCallback(() => { 
				BMPool.Abandon(this.gameObject); 
			})
		));
		
		Vector3 pos = text.transform.localPosition;
		pos.y += 1.0f;
		TweenParms parms = new TweenParms()
			.Prop("localPosition", pos)
			.Ease(EaseType.EaseOutQuad);
		sequence.Append(HOTween.To(text.transform, 0.4f, parms));

		parms = new TweenParms().Prop("color", color);
		// The fade starts at 0.7 s, after the 0.4 s rise and a 0.3 s hold, and ends at 1.0 s, when
		// OnComplete abandons the object.
		sequence.Insert(0.7f, HOTween.To(text, 0.3f, parms));
		
		sequence.Play();
	}
}
