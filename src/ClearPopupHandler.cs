/*
 * Shows the level-clear result. OnEnterPopup expects a ClearInfo, stops the play-scene music,
 * records the clear through GameData and shows the level number and score. Half a second later it
 * plays the star animation for the earned grade. Buttons close the popup with a CLEAR_RESULT
 * (CLOSE, NEXT_LEVEL or REPLAY) for the opener to act on. Escape and the level button both give
 * CLOSE.
 */
using PriveLio;

using UnityEngine;
using System.Collections;
using Holoville.HOTween;

using Data;
using Talranialib;

public class ClearPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    public Camera cam;
    public tk2dTextMesh title;
    public tk2dTextMesh scoreText;
    public Animator animator;

    private ClearInfo info;
    private Tweener panelTweener;
    private Level currentLevel;
    private IEnumerator coroutine1;
    private IEnumerator coroutine2;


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

    /// <summary>
    /// 팝업이 발견될 때 OnEnterPopup 이벤트 전송(BroadCasting)
    /// </summary>
    /// <param name="param">팝업에서 초기화 시 사용할 인자값.</param>
    public void OnEnterPopup(object param)
    {
        PriveLio.Diagnostics.Debugger.Assert(param is ClearInfo, "ClearPopupHandler.OnEnterPopup : Param is wrong.");

        // 게임플레이 bgm 정지
        if (BMSoundHelper.EnableBGM == true && BMSoundHelper.IsPlaying("playscene") == true)
        {
			// The music is stopped only when BGM is enabled and the play-scene track is the one
			// playing.
			BMSoundHelper.StopBGM(0, true, 0.5f);
        }

        // The idle trigger is set before the star trigger that ShowStarEffect fires 0.5 seconds
        // later.
        animator.SetTrigger("idle");

        info = (ClearInfo)param;

        currentLevel = info.level;

        // The clear is stored as soon as the popup opens, before any button is pressed, so closing
        // with Escape still keeps it.
        GameData.SetClearInfo(info.level);

        title.text = string.Format("Level {0}", currentLevel.GlobalIndex);
        title.Commit();

        // The format groups thousands and keeps at least one digit: 12345 shows "12,345" and 0
        // shows "0".
        scoreText.text = string.Format("{0:#,###0}", info.score);

        StartCoroutine(ShowStarEffect(info.currGrade));

        BMSoundHelper.Play("clear");
        BMSoundHelper.Play("popup");
    }

    public void OnWillLeavePopup()
    {
        // Stops any coroutine held in these fields before the popup leaves, and clears the
        // reference so a second call does nothing.
        if (this.coroutine1 != null)
        {
            this.StopCoroutine(this.coroutine1);
            this.coroutine1 = null;
        }

        if (this.coroutine2 != null)
        {
            this.StopCoroutine(this.coroutine2);
            this.coroutine2 = null;
        }
    }

    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

    void OnEscape()
    {
        Scene.ClosePopup(WindowNames.ClearPopup, CLEAR_RESULT.CLOSE);
    }

    void OnClickLevel(tk2dUIItem item)
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.ClearPopup, CLEAR_RESULT.CLOSE);
    }

    void OnClickNext(tk2dUIItem item)
    {
        Scene.Lock();

        BMSoundHelper.Play("button");

        Scene.Unlock();

        Scene.ClosePopup(WindowNames.ClearPopup, CLEAR_RESULT.NEXT_LEVEL);
    }

    void OnClickClose(tk2dUIItem item)
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.ClearPopup, CLEAR_RESULT.CLOSE);
    }

    void OnClickReplay(tk2dUIItem item)
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.ClearPopup, CLEAR_RESULT.REPLAY);
    }

    /// <summary>
    /// Waits 0.5 seconds, then plays the sound and animator trigger for 1, 2 or 3 stars. Any other
    /// count, such as 0, plays nothing.
    /// </summary>
    IEnumerator ShowStarEffect(int starCount)
    {
        yield return new WaitForSeconds(0.5f);

        if (starCount == 1)
        {
            BMSoundHelper.Play("starAchieved1");
            animator.SetTrigger("1Star");
        }
        else if (starCount == 2)
        {
            BMSoundHelper.Play("starAchieved2");
            animator.SetTrigger("2Star");
        }
        else if (starCount == 3)
        {
            BMSoundHelper.Play("starAchieved3");
            animator.SetTrigger("3Star");
        }
    }

    bool ShowRatePopupAsPossible()
    {
        // 이미 평가 했다면 무시
        if (DataContainer<Data.Root>.Data.gameData.record.Rated == true)
            return false;

        bool chance = false;
        if (info.level.GlobalIndex % 20 == 0 || info.level.GlobalIndex % 60 == 0)
        {
            chance = true;
        }

        if (chance == true)
        {
            return true;
        }

        return false;
    }
}
