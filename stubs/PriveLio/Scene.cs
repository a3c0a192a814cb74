// Stand-in for the maker's `Scene`, the game's name for the window manager facade.
// It sits in namespace UnityEngine on purpose: the game uses `Scene.X` in files that import only
// UnityEngine, and PlayOverlayHandler declares `using Scene = Facade<...>;`, which a type named
// Scene in the global namespace would clash with (CS0576). Every file that says Scene imports
// UnityEngine, and the alias wins over an imported type, so both kinds of file reach one facade.
namespace UnityEngine
{
	public sealed class Scene : Facade<HomeSceneMediator, SceneAction, object, string>
	{
		Scene()
		{
		}
	}
}
