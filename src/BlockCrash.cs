/*
 * Pooled crash effect that recolours three particle systems and a flare for one colour index, then
 * abandons itself to the pool 1.5 seconds later. Awake caches the particle renderers so Play only
 * has to swap materials.
 */
using UnityEngine;
using PriveLio.Diagnostics;

public class BlockCrash : BMRecycler
{
	public ParticleSystem jam;
	public ParticleSystem bubble;
	public ParticleSystem splash;
	public ParticleSystem flare;
	public Material[] jamMaterials;
	public Material[] bubbleMaterials;
	public Material[] splashMaterials;

    [SerializeField] private GameObject allCrashParent;
    [SerializeField] private SpriteRenderer[] allCrashRenderer;

    readonly Color32[] colors = new Color32[] {
        new Color32(0xE3, 0x84, 0x84, 0xB7),
        new Color32(0xFB, 0xF3, 0x7F, 0xB7),
        new Color32(0x92, 0xFB, 0x7F, 0xB7),
        new Color32(0x78, 0x8E, 0xF8, 0xB7),
        new Color32(0xFF, 0xAA, 0x69, 0xB7),
    };

    Renderer rendJam;
    Renderer rendBubble;
    Renderer rendSplash;

	void Awake()
	{
		rendJam = jam.GetComponent<Renderer>();
		rendBubble = bubble.GetComponent<Renderer>();
		rendSplash = splash.GetComponent<Renderer>();
    }

    /// <summary>
    /// index must be valid for all three material arrays and for the five-entry colour table, so it
    /// ranges from 0 to 4.
    /// </summary>
    public void Play(int index)
	{
        rendJam.material = jamMaterials[index];
        rendBubble.material = bubbleMaterials[index];
        rendSplash.material = splashMaterials[index];

        flare.startColor = colors[index];

        // Invoke finds the method by its string name, so renaming Recycle would stop the object
        // from being abandoned to the pool.
        Invoke("Recycle", 1.5f);
	}

	void Recycle()
	{
		BMPool.Abandon(this.gameObject);
	}
}
