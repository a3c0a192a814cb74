/*
 * Lays out an area heading: a theme icon and a text title centred as one row inside a mask, with
 * an optional coming-soon badge under the icon. Awake caches both renderers and places the badge,
 * so it must run before Title or Height are used. UpdateTitle picks the icon sprite from the theme
 * name and then sets Title, whose setter does the layout.
 */
using UnityEngine;

public class AreaTitle : BMRecycler
{
    public tk2dUIMask      mask;
    public tk2dTextMesh    title;
    public tk2dSlicedSprite icon;
	public GameObject comingSoon;

    private float comingSoonHeight;
    private Renderer iconRenderer;
    private Renderer titleRenderer;

    public string Title
    {
        get { return title.text; }
        private set
        {
            title.text = value;
            title.Commit();

            float iconLen = iconRenderer.bounds.size.x;
            float titleLen = titleRenderer.bounds.size.x;

            float space = 0.2f;

            // Example: an icon 1 wide and text 3 wide give sumLen 4.2 and offset -2.1, so the row
            // is centred on this object's origin.
            float sumLen = iconLen + titleLen + space;
            float offset = sumLen * -0.5f;

            // The mask is 1.5 wider than the row and always 1 high.
            mask.size = new Vector2(sumLen + 1.5f, 1f);
            mask.Build();

            Vector3 p = icon.transform.localPosition;
            p.x = offset;
            icon.transform.localPosition = p;

            p = title.transform.localPosition;
            p.x = offset + iconRenderer.bounds.size.x + space;
            title.transform.localPosition = p;
        }
    }

	public bool EnableComingSoon
	{
		get { return comingSoon.activeSelf; }
		set { comingSoon.SetActive(value);}
	}

    public float Height
    {
        get
        {
            // The badge adds its own height plus the same 0.5 gap that Awake leaves between the
            // icon and the badge.
            return iconRenderer.bounds.size.y + (EnableComingSoon ? comingSoonHeight + 0.5f : 0);
        }
    }

    void Awake()
    {
        iconRenderer = icon.GetComponent<Renderer>();
        titleRenderer = title.GetComponent<Renderer>();

	    Vector3 v = comingSoon.transform.localPosition;
	    v.y = -(iconRenderer.bounds.size.y + 0.5f);
	    comingSoon.transform.localPosition = v;

	    comingSoonHeight = comingSoon.GetComponent<Renderer>().bounds.size.y;
    }

    public void UpdateTitle(Data.Theme theme, int areaIndex)
    {
        PriveLio.Diagnostics.Debugger.Assert(theme != null, "AreaTitle.UpdateTitle theme is null");
        // Spaces are removed and the name is lowercased, so a theme named "Deep Forest" selects
        // icon_deepforest.
        icon.spriteName = string.Format("icon_{0}", theme.name.Replace(" ", string.Empty).ToLower());
        // This must come after the sprite change, because the Title setter measures the icon's new
        // bounds. Example: area index 0 shows "<theme name> 1".
        Title = theme.name + " " + (areaIndex + 1);
    }
}
