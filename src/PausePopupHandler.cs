using UnityEngine;

using PriveLio;

using Talranialib;
using Holoville.HOTween;
using Data;

/// <summary>
/// Pause popup; the result is "resume" or "quit".
/// </summary>
public class PausePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    /// <summary>
    /// 컨트롤러의 DataExchange 수행후 실행되는 이벤트
    /// </summary>
    public void DoDataExchange()
    {
    }

    /// <summary>
    /// 팝업이 발견될 때 OnEnterPopup 이벤트 전송(BroadCasting)
    /// </summary>
    /// <param name="param">팝업에서 초기화 시 사용할 인자값.</param>
    public void OnEnterPopup(object param)
    {
		BMSoundHelper.Play("popup");

    }

    /// <summary>
    /// 팝업이 숨겨질 때 OnLeavePopup 이벤트 전송(BroadCasting)
    /// </summary>
    public void OnLeavePopup()
    {
		BMSoundHelper.Play("popdown");
    }

	void OnEscape()
	{
		// Back or escape acts as resume, including the button sound.
		OnClickResume();
	}

    void OnClickResume()
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.PausePopup, "resume");
    }

    void OnClickQuit()
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.PausePopup, "quit");
    }
}
