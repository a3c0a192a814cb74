// Stand-in for tk2d's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite): hold the sprite name, colour, scale and size; nothing is drawn.
using UnityEngine;

/// <summary>
/// Not abstract (unlike the original) so that a blank object asked for a tk2dBaseSprite, or a
/// serialized tk2dBaseSprite field, gets one.
/// </summary>
public class tk2dBaseSprite : MonoBehaviour
{
	#region Held values
	[SerializeField]
	string _spriteName = "";
	[SerializeField]
	Color _color = Color.white;
	[SerializeField]
	Vector3 _scale = Vector3.one;

	/// <summary>The sprite shown, by its name in the sprite collection.</summary>
	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value ?? ""; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	/// <summary>The sprite's own scale, apart from the transform's.</summary>
	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	/// <summary>Mirrored horizontally: the sign of scale.x.</summary>
	public bool FlipX
	{
		get { return _scale.x < 0f; }
		set
		{
			if( value != FlipX )
			{
				_scale.x = -_scale.x;
			}
		}
	}
	#endregion

	#region Sprite
	/// <summary>Shows the named sprite; there is no collection to check the name against.</summary>
	public void SetSprite( string newSpriteName )
	{
		spriteName = newSpriteName;
	}
	#endregion
}

/// <summary>A plain sprite.</summary>
public class tk2dSprite : tk2dBaseSprite
{
}

/// <summary>A nine-sliced sprite stretched to its dimensions (in pixels).</summary>
public class tk2dSlicedSprite : tk2dBaseSprite
{
	#region Held values
	[SerializeField]
	Vector2 _dimensions = new Vector2( 50f, 50f );

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
	#endregion
}
