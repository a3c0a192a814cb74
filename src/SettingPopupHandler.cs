/*
 * Runs the settings popup, which shows and flips the music, sound effect and notification switches
 * held by BMSoundHelper and JPMAlarm. OnEnterPopup copies the stored values onto the toggle
 * buttons. Each click handler flips the stored value first and then sets its toggle from it, so
 * the button shows the stored state.
 */
using UnityEngine;

public class SettingPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	// UI Handler
	[SerializeField]
	private Camera cam = null;

	[SerializeField]
	private GameObject curtain = null;

	[SerializeField]
	private tk2dUIToggleButton bgm = null;

	[SerializeField]
	private tk2dUIToggleButton sfx = null;

	[SerializeField]
	private tk2dUIToggleButton noti = null;
	
	#region IHandlerBase methods
	public void DoDataExchange ()
	{
	}
	#endregion

	#region IPopupWnd methods
	public void OnEnterPopup(object param)
	{
		bgm.IsOn = BMSoundHelper.EnableBGM;
		sfx.IsOn = BMSoundHelper.EnableSFX;
		noti.IsOn = JPMAlarm.ReceiveNoti;

		// 사운드 출력
		BMSoundHelper.Play("popup");
	}
	
	public void OnLeavePopup()
	{
		// 사운드 출력
		BMSoundHelper.Play("popdown");
	}
	#endregion

	#region UI event 처리 함수
	/// <summary>
	/// Escape closes without the button sound that the close button plays.
	/// </summary>
	private void OnEscape()
	{
		Scene.ClosePopup("SettingPopup");
	}

	private void OnClickClose()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("SettingPopup");
	}

	private void OnClickBGM()
	{	
		BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
		bgm.IsOn = BMSoundHelper.EnableBGM;
		
		BMSoundHelper.Play("button");
		// Turning music on starts the main scene track only if it is not already playing, so a
		// running track is not restarted.
		if(bgm.IsOn && BMSoundHelper.EnableBGM)
		{
			if(!BMSoundHelper.IsPlaying("mainscene"))
				BMSoundHelper.PlayBGM("mainscene");
		}
	}
	
	private void OnClickSFX()
	{
		// update data
		BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
		sfx.IsOn = BMSoundHelper.EnableSFX;
		// play sound
		BMSoundHelper.Play("button");
	}

	private void OnClickFeedback()
	{
		BMSoundHelper.Play("button");
		BMCommon.Share.SendFeedback();
	}

	private void OnClickHowToPlay()
	{
		BMSoundHelper.Play("button");

		Scene.ShowPopup("HowToPlayPopup");
	}

	private void OnClickNoti()
	{
		// update data
		JPMAlarm.ReceiveNoti = !JPMAlarm.ReceiveNoti;
		noti.IsOn = JPMAlarm.ReceiveNoti;
				
		// Turning notifications on registers them with JPMAlarm; turning them off removes every
		// registration.
		if(noti.IsOn)
		{
			JPMAlarm.Register();
		}
		else
		{
			JPMAlarm.UnregisterAll();	
		}
		
		#endregion
		// play sound
		BMSoundHelper.Play("button");
	}
}
