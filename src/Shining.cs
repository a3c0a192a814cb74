/*
 * Spins a shine effect made of two arrow sprite groups, one full turn every 20 s, for as long as
 * it is enabled. Callers can show either group and set the groups' colour and scale. Enabling
 * kills any live tween and starts a new one, and disabling kills it. Each group is reached through
 * the parent of its element 0, which scale and visibility act on.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine;

public class Shining : MonoBehaviour {
    public tk2dSprite[] arrows1;
    public tk2dSprite[] arrows2;

    private Tweener tweener;

    private void OnEnable() {
        if (tweener != null && !tweener.destroyed) {
            tweener.Kill();
        }

        // Beyond360 lets the -360 degree target count as a full turn instead of a zero rotation;
        // Restart loops it forever.
        var parms = new TweenParms()
            .Prop("localRotation", new PlugQuaternion(new Vector3(0f, 0f, -360f), EaseType.Linear, false).Beyond360())
            .Loops(-1, LoopType.Restart);
        tweener = HOTween.To(transform, 20f, parms);
    }

    private void OnDisable() {
        if (tweener != null && !tweener.destroyed) {
            tweener.Kill();
            tweener = null;
        }
    }

	public void SetScale(float scale) {
        arrows1[0].transform.parent.localScale = Vector3.one * scale;
        arrows2[0].transform.parent.localScale = Vector3.one * scale;
	}

	public void SetColor(Color color, SHINE_TYPE type = SHINE_TYPE.BOTH) {
	    for (int i = 0; i < arrows1.Length; ++i) {
	        arrows1[i].color = color;
	    }

	    for (int i = 0; i < arrows2.Length; ++i) {
	        // Both groups take the given colour. arrows2 is drawn fully opaque for BOTH2 and
	        // otherwise at a fixed low alpha of about 0.2, whatever alpha was passed in.
	        if (type == SHINE_TYPE.BOTH2)
	        {
	            Color temp = color;
	            temp.a = 1.0f;
	            arrows2[i].color = temp;
	        }
	        else
	        {

	            Color temp = color;
	            temp.a = 0.196078431372549019607843f;
	            arrows2[i].color = temp;
	        }
	            
	    }
	}

	public void SetArrow(SHINE_TYPE type)
	{
	    // ARROW1 or ARROW2 shows only that group; any other type shows both.
	    if (type == SHINE_TYPE.ARROW1)
	    {
            arrows1[0].transform.parent.gameObject.SetActive(true);
            arrows2[0].transform.parent.gameObject.SetActive(false);
	    }
	    else if (type == SHINE_TYPE.ARROW2)
	    {
            arrows1[0].transform.parent.gameObject.SetActive(false);
            arrows2[0].transform.parent.gameObject.SetActive(true);
	    }
	    else
	    {
            arrows1[0].transform.parent.gameObject.SetActive(true);
            arrows2[0].transform.parent.gameObject.SetActive(true);
	    }
	}

}
