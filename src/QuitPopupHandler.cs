using UnityEngine;

using PriveLio;

using Talranialib;
using Holoville.HOTween;

/// <summary>
/// Exit confirmation; quit ends the app without closing the popup.
/// </summary>
public class QuitPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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


    void OnClickClose(tk2dUIItem item)
    {
        BMSoundHelper.Play("button");

        // The cast makes the null argument an object, so the close result is null.
        Scene.ClosePopup(WindowNames.QuitPopup, (object)null);
    }

    void OnClickQuit()
    {
        BMSoundHelper.Play("button");

        NativeInterface.ApplicationQuit();
    }

    void OnEscape()
    {
        // Escape closes without the button sound, unlike the close button.
        Scene.ClosePopup(WindowNames.QuitPopup, (object)null);
    }
}
