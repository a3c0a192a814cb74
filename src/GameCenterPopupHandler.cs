using UnityEngine;

using PriveLio;

using Talranialib;
using Holoville.HOTween;


/// <summary>
/// Popup with no behaviour of its own; opening and closing it play no sound.
/// </summary>
public class GameCenterPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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
    }

    /// <summary>
    /// 팝업이 숨겨질 때 OnLeavePopup 이벤트 전송(BroadCasting)
    /// </summary>
    public void OnLeavePopup()
    {

    }
}
