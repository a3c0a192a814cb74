/*
 * Shows the level-failed screen. OnEnterPopup takes a FailInfo, shows its level number, stops the
 * play-scene music and plays the game-over sound. The level button and Escape close with
 * FAIL_RESULT.CLOSE, and the replay button closes with FAIL_RESULT.REPLAY, leaving the opener to
 * act on the result.
 */
using UnityEngine;

using Talranialib;
using Holoville.HOTween;
using PriveLio;

using Data;

public class FailPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    public Camera cam;

    public tk2dTextMesh title;
    private Sequence seq;

    FailInfo info;
    string bgmName = string.Empty;

    void Awake()
    {
        Director.InspectPublicField(this);
    }

    /// <summary>
    /// 컨트롤러의 DataExchange 수행후 실행되는 이벤트
    /// </summary>
    public void DoDataExchange()
    {
    }

    #region IPopupWnd 멤버

    /// <summary>
    /// 팝업이 발견될 때 OnEnterPopup 이벤트 전송(BroadCasting)
    /// </summary>
    /// <param name="param">팝업에서 초기화 시 사용할 인자값.</param>
    public void OnEnterPopup(object param)
    {
        // A param of any other type makes this cast throw before anything is shown.
        info = (FailInfo)param;

        title.text = string.Format("Level {0}", info.level.GlobalIndex);
        title.Commit();

        // The music is stopped only when BGM is enabled and the play-scene track is the one
        // playing.
        if (BMSoundHelper.EnableBGM == true && BMSoundHelper.IsPlaying("playscene") == true)
        {
            BMSoundHelper.StopBGM(0, true, 0.5f);
        }

        BMSoundHelper.Play("gameover");
        BMSoundHelper.Play("popup");
    }

    /// <summary>
    /// 팝업이 숨겨질 때 OnLeavePopup 이벤트 전송(BroadCasting)
    /// </summary>
    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

    #endregion

    void OnEscape()
    {
        Scene.ClosePopup(WindowNames.FailPopup, FAIL_RESULT.CLOSE);
    }

    void OnClickLevel(tk2dUIItem item)
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.FailPopup, FAIL_RESULT.CLOSE);
    }

    void OnClickReplay(tk2dUIItem item)
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.FailPopup, FAIL_RESULT.REPLAY);
    }
}
