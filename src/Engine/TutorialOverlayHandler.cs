using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;

/// <summary>
/// Static side: GetAvailable / Activate / IsActive / Deactivate. Window side: the overlay
/// "TutorialOverlay", whose close button (OnClickClose) takes it away.
/// </summary>
public class TutorialOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
	#region Data
	/// <summary>
	/// The levels (global index) that teach something, and the tutorial each shows.
	/// </summary>
	static readonly Dictionary<int, string> tutorialOfLevel = new Dictionary<int, string>
	{
		{ 1, "drag" },
		{ 2, "special" },
		{ 3, "cross" },
	};

	static readonly Dictionary<string, string> messages = new Dictionary<string, string>
	{
		{ "drag", "Drag across 3 or more\nfruits of one colour!" },
		{ "special", "Link 6 or more fruits\nto make a striped fruit!" },
		{ "cross", "Link 9 or more fruits\nto make a cross fruit!" },
	};
	#endregion

	#region Static side
	static string active;

	/// <summary>
	/// Where the play camera looks, so the overlay lines up with the board.
	/// </summary>
	public static Vector3 camPos;

	/// <summary>
	/// The tutorial of the level, or null when it has none.
	/// </summary>
	public static string GetAvailable(int levelIndex)
	{
		string name;
		return tutorialOfLevel.TryGetValue(levelIndex, out name) ? name : null;
	}

	public static void Activate(string name)
	{
		Debugger.Assert(!string.IsNullOrEmpty(name), "TutorialOverlayHandler.Activate : name is empty.");
		if (active != null) Deactivate();
		active = name;
		Scene.ShowOverlay("TutorialOverlay", name);
	}

	public static bool IsActive()
	{
		return active != null;
	}

	public static void Deactivate()
	{
		if (active == null) return;
		active = null;
		Scene.CloseOverlay("TutorialOverlay");
	}
	#endregion

	#region Window
	public tk2dTextMesh message;

	public void DoDataExchange()
	{
	}

	public void OnEnterUIOveray(object param)
	{
		string name = param as string;
		string text;
		if (name != null && messages.TryGetValue(name, out text) && message != null)
		{
			message.text = text;
			message.Commit();
		}
		transform.localPosition = new Vector3(camPos.x, camPos.y, transform.localPosition.z);
	}

	public void OnLeaveUIOveray()
	{
	}

	/// <summary>
	/// The player tapped the tutorial away.
	/// </summary>
	void OnClickClose()
	{
		BMSoundHelper.Play("button");
		Deactivate();
	}
	#endregion
}
