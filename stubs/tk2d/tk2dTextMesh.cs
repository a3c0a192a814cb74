// Stand-in for tk2d's tk2dTextMesh: holds the text, colour and scale; nothing is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	#region Held values
	[SerializeField]
	string _text = "";
	[SerializeField]
	Color _color = Color.white;
	[SerializeField]
	Vector3 _scale = Vector3.one;

	public string text
	{
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	/// <summary>The text's own scale, apart from the transform's.</summary>
	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}
	#endregion

	#region Mesh
	/// <summary>Would rebuild the text mesh from the values above; with nothing drawn there is nothing to rebuild.</summary>
	public void Commit()
	{
	}
	#endregion
}
