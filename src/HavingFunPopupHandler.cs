using UnityEngine;

using PriveLio;

using Talranialib;
using Holoville.HOTween;
using Data;

/// <summary>
/// Rating prompt; its result is the string "loveit", "notreally" or "close".
/// </summary>
public class HavingFunPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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

		Data.Level lastCleardLevel = GameData.GetLastClearedLevel();
		// Marks the prompt as shown for the last cleared level with a per-level key, e.g. level 40
		// stores "RATE40".
		PlayerPrefs.SetInt("RATE" + lastCleardLevel.GlobalIndex, 1);
		// Saves at once so the mark is kept even if the app is closed before the next automatic
		// save.
		PlayerPrefs.Save();
    }

    /// <summary>
    /// 팝업이 숨겨질 때 OnLeavePopup 이벤트 전송(BroadCasting)
    /// </summary>
    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

	void OnClickLoveIt()
	{
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.HavingFun, "loveit");
	}

    void OnClickNotReally()
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.HavingFun, "notreally");
    }

    void OnClickClose()
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.HavingFun, "close");
    }

    void OnEscape()
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.HavingFun, "close");
    }
}
