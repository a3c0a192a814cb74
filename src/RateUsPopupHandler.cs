/*
 * Runs the rate-us popup, playing the popup and popdown sounds on entry and exit and a button
 * sound on each button. Only the sure button opens the store, and it closes with "thankyou". The
 * no-thanks button, the close button and escape each close with "close".
 */
using UnityEngine;

public class RateUsPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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
	private void OnClickSure()
	{
		BMSoundHelper.Play("button");
		PriveLio.Store.UncleBill.OpenStore(null, true);
		Scene.ClosePopup("RateUsPopup", "thankyou");
	}

	private void OnClickNoThanks()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("RateUsPopup", "close");
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("RateUsPopup", "close");
	}

	private void OnEscape()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("RateUsPopup", "close");
	}
	#endregion
}
