// Stand-in for the maker's SingletonMonoBehaviour<T>: the base of a behaviour that exists once.
// The game only derives from it (the level editor's scene), so it adds nothing to MonoBehaviour.
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
}
