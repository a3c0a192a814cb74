// Stand-in for tk2d's tk2dUIItem and tk2dUIBaseItemControl: a button that raises its events and sends its click message when pressed.
using System;
using System.Linq;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	#region Message on click
	/// <summary>The object that gets SendMessageOnClickMethodName, with this item as the argument.</summary>
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName = "";
	#endregion

	#region Events
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action OnRelease;
	#endregion

	#region Pressing
	/// <summary>
	/// A tap on the button (not engine API; the host presses buttons with it): down, up, click with
	/// the click message, then release. A hidden or disabled button, or one whose collider is off,
	/// takes no tap: false.
	/// </summary>
	public bool SimulateClick()
	{
		if( !isActiveAndEnabled || GetComponents<Collider>().Any( c => !c.enabled ) )
		{
			return false;
		}
		OnDown?.Invoke();
		OnUp?.Invoke();
		OnClick?.Invoke();
		if( sendMessageTarget != null && !string.IsNullOrEmpty( SendMessageOnClickMethodName ) )
		{
			sendMessageTarget.SendMessage( SendMessageOnClickMethodName, this, SendMessageOptions.RequireReceiver );
		}
		OnRelease?.Invoke();
		return true;
	}
	#endregion
}

/// <summary>Base of the controls that work through a tk2dUIItem (toggle buttons, button tweens).</summary>
public class tk2dUIBaseItemControl : MonoBehaviour
{
	/// <summary>The button whose events this control follows.</summary>
	public tk2dUIItem uiItem;
}
