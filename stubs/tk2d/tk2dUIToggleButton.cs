// Stand-in for tk2d's tk2dUIToggleButton: a click on its item flips IsOn, raises OnToggle and sends its toggle message.
using System;
using UnityEngine;

public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
	#region Settings
	/// <summary>The object that gets SendMessageOnToggleMethodName, with this toggle as the argument.</summary>
	public GameObject sendMessageTarget;
	public string SendMessageOnToggleMethodName = "";

	[SerializeField]
	bool isOn;

	public event Action<tk2dUIToggleButton> OnToggle;
	#endregion

	#region State
	/// <summary>The item whose OnClick this toggle listens to.</summary>
	[NonSerialized]
	tk2dUIItem hooked;

	/// <summary>Setting it from code only changes the state; only a click raises OnToggle and the message.</summary>
	public bool IsOn
	{
		get { return isOn; }
		set { isOn = value; }
	}
	#endregion

	#region Messages
	void Awake()
	{
		if( uiItem == null )
		{
			uiItem = GetComponent<tk2dUIItem>();
		}
	}

	void OnEnable()
	{
		Hook();
	}

	/// <summary>Also here, for an item assigned after the toggle was enabled.</summary>
	void Start()
	{
		Hook();
	}

	void OnDisable()
	{
		if( hooked != null )
		{
			hooked.OnClick -= ButtonClick;
			hooked = null;
		}
	}
	#endregion

	#region Clicking
	/// <summary>Listens to uiItem's clicks once, whether called from OnEnable, Start or both.</summary>
	void Hook()
	{
		if( hooked != null && hooked != uiItem )
		{
			hooked.OnClick -= ButtonClick;
		}
		hooked = uiItem;
		if( hooked != null )
		{
			hooked.OnClick -= ButtonClick;
			hooked.OnClick += ButtonClick;
		}
	}

	void ButtonClick()
	{
		isOn = !isOn;
		OnToggle?.Invoke( this );
		if( sendMessageTarget != null && !string.IsNullOrEmpty( SendMessageOnToggleMethodName ) )
		{
			sendMessageTarget.SendMessage( SendMessageOnToggleMethodName, this, SendMessageOptions.RequireReceiver );
		}
	}
	#endregion
}
