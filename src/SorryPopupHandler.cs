/*
 * Runs the popup that ReadyPopupHandler opens when there is no internet connection. Entry and exit
 * play the popup sounds, and the close button or escape closes it, with only the button playing a
 * click.
 */
using UnityEngine;

public class SorryPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	#region UI Handler
	[SerializeField]
	private Camera cam = null;

	[SerializeField]
	private GameObject curtain = null;
	#endregion

	#region IHandlerBase methods
	public void DoDataExchange ()
	{

	}
	#endregion

	#region IPopupWnd methods
	public void OnEnterPopup (object param)
	{
		// 사운드 출력
		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup ()
	{
		BMSoundHelper.Play("popdown");
	}
	#endregion

	#region UI event methods
	private void OnClosePopup()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("SorryPopup");
	}

	private void OnEscape()
	{
		Scene.ClosePopup("SorryPopup");
	}
	#endregion
}
