// Stand-in for tk2d's tk2dUIMask: holds the size of the area it lets show; nothing is drawn.
using UnityEngine;

public class tk2dUIMask : MonoBehaviour
{
	#region Held values
	/// <summary>Width and height of the visible area, in world units.</summary>
	public Vector2 size = new Vector2( 1f, 1f );
	#endregion

	#region Mesh
	/// <summary>Would rebuild the mask mesh for size; with nothing drawn there is nothing to rebuild.</summary>
	public void Build()
	{
	}
	#endregion
}
