// Stand-in for the engine's UI components that the level editor names: Text and Toggle.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Toggle : MonoBehaviour
	{
		public bool isOn;
	}
}
