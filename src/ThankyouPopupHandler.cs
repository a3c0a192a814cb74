/*
 * Shows a one-time thank-you popup. Entering it sets and saves the THANKYOU PlayerPrefs flag and
 * plays the popup sound, and OK, close and escape each play the button sound and close it the same
 * way.
 */
using UnityEngine;
using PriveLio;

public class ThankyouPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	[SerializeField]
	Camera cam;
	[SerializeField]
	GameObject curtain;

	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
		BMSoundHelper.Play("popup");

		// 1회용
		PlayerPrefs.SetInt("THANKYOU", 1);
		PlayerPrefs.Save();
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}

	void OnClickOK()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("ThankyouPopup");
	}
	void OnClickClose()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("ThankyouPopup");
	}
	void OnEscape()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("ThankyouPopup");
	}
}
