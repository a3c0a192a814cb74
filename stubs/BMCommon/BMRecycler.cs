// Stand-in for BMCommon's BMRecycler: the base of components that live in BMPool; the pool calls
// Reset when an item is taken and Release when it is given back.
using UnityEngine;

public class BMRecycler : MonoBehaviour
{
	#region Pool messages
	/// <summary>Called by BMPool each time the item is taken, after it is made active.</summary>
	public virtual void Reset()
	{
	}

	/// <summary>Called by BMPool when the item is given back, before it is made inactive.</summary>
	public virtual void Release()
	{
	}
	#endregion
}
