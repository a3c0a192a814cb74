/*
 * Board background panel that picks a checkerboard tile sprite from its cell coordinates and shows
 * or hides a shadow overlay for previews.
 */
using UnityEngine;

public class DefaultPanel : Panel
{
    public SpriteRenderer spriteRenderer;
    public SpriteRenderer shadowSpriteRenderer;

    public Sprite[] sprite;

    private Color bright = new Color32(0xC0, 0xA5, 0x88, 0xFF);
    private Color dark = new Color32(0xC5, 0xAF, 0x97, 0xFF);
    protected override void Init()
    {

        
    }

    public void UpdatePanel(Point pt)
    {


		shadowSpriteRenderer.enabled = false;

		// sprite[0] is used when x and y share parity and sprite[1] otherwise, so (0,0) and (1,1)
		// get sprite 0 while (1,0) gets sprite 1.
		if(pt.y % 2 == 0)
		{
			if (pt.x % 2 == 0)
			{
                spriteRenderer.sprite = sprite[0];
            }
            else
			{
                spriteRenderer.sprite = sprite[1];
            }
		}

		else
		{
			if (pt.x % 2 == 0)
			{
                spriteRenderer.sprite = sprite[1];
            }
            else
			{
                spriteRenderer.sprite = sprite[0];
            }
		}
	}

	public void SetPreview(bool _isOn)
	{
		this.shadowSpriteRenderer.enabled = _isOn;
	}
}
