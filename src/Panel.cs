/*
 * Awake makes sure a PanelTracker and a BoxCollider exist, adding them when missing. It caches the
 * SpriteRenderer and then calls the Init hook, so overrides see all three set. Reset and Release
 * switch the tracker and collider on and off after the base call.
 */
using UnityEngine;

public class Panel : BMRecycler
{
	public PanelTracker PT { get; private set; }
	public BoxCollider BC { get; private set; }
	public SpriteRenderer SR { get; private set; }

	void Awake()
	{
		PT = GetComponent<PanelTracker>();
		if(PT == null)
			PT = gameObject.AddComponent<PanelTracker>();

		BC = GetComponent<BoxCollider>();
		if(BC == null)
		{
			BC = gameObject.AddComponent<BoxCollider>();
			// The z offset of 10 is applied only to a collider created here, not to one already on
			// the object.
			BC.center = new Vector3(0,0,10.0f);
		}

		SR = GetComponent<SpriteRenderer>();

		Init();
	}

	protected virtual void Init() {}

	public override void Reset() 
	{
		base.Reset ();
		if ( null != PT ) PT.enabled = true;
		if ( null != BC ) BC.enabled = true;
	}

	public override void Release() 
	{
		base.Release ();
		if ( null != PT ) PT.enabled = false;
		if ( null != BC ) BC.enabled = false;
	}

	public virtual void UpdatePanel(object _info) {}
}
