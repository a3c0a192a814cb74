/*
 * Pooled block controller that, on wake, caches its tracker, sphere collider and sprite renderer,
 * adding the first two when absent. Reset turns the tracker and collider on, and Release turns
 * both off and kills the object's tweens.
 */
using UnityEngine;

using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using PriveLio.Diagnostics;
using BMCommon;

//! Block controller class
public class Block : BMRecycler
{
	public GamePiece Owner { get; set; }
	public PieceTracker PT { get; protected set; }
	public Collider BC { get; protected set; }
	public SpriteRenderer SR { get; protected set; }
	public SpriteRenderer glowLight;

	public Material glowMaterial { get; protected set; }

	//! Executes as soon as the script is initialized
	/*
	 * This method is only called once to store required references.
	 */
	void Awake()
	{
		this.PT = this.GetComponent<PieceTracker>();
		if (PT == null) { PT = this.gameObject.AddComponent<PieceTracker>(); }

		// A SphereCollider is looked up and added when absent, so an object carrying only another
		// collider type still gets a sphere.
		this.BC = this.GetComponent<SphereCollider>();
		if (BC == null) { BC = this.gameObject.AddComponent<SphereCollider>(); }

		this.SR = this.GetComponent<SpriteRenderer>();
		if(SR != null)	glowMaterial = SR.material;
	}

    public override void Reset()
    {
        base.Reset();

        if (PT != null) { PT.enabled = true; }
        if (BC != null) { BC.enabled = true; }
    }

    public override void Release ()
    {
        base.Release ();

        if (PT != null) { PT.enabled = false; }
        if (BC != null) { BC.enabled = false; }

		// kill tweens
		int id = gameObject.GetInstanceID() + 1;
		
		
		// Kills only the tweens registered under this object's instance ID plus one; tweens
		// created under any other id keep running.
		HOTween.Kill(id);
	}
}
