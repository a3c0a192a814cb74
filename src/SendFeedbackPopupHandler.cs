/*
 * Runs the feedback popup, playing the popup and popdown sounds on entry and exit. The send button
 * calls BMCommon.Share.SendFeedback and closes with "thankyou". The no-thanks button, the close
 * button and escape each play the button sound and close with "close".
 */
using UnityEngine;

public class SendFeedbackPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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
		// 사운드 출력
		BMSoundHelper.Play("popdown");
	}
	#endregion

	#region UI event methods
	private void OnClickSend()
	{
		BMSoundHelper.Play("button");
		BMCommon.Share.SendFeedback();
		Scene.ClosePopup("SendFeedbackPopup", "thankyou");
	}

	private void OnClickNoThanks()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("SendFeedbackPopup", "close");
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("SendFeedbackPopup", "close");
	}

	private void OnEscape()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("SendFeedbackPopup", "close");
	}
	#endregion
}
