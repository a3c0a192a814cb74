/*
 * Offers to continue a level that ran out of moves, either by paying REQUIRE_COIN coins or, when
 * the level has no straight failures, through a rewarded video. OnEnterPopup shows the balance and
 * picks which button group is visible. With that choice it sets effectEnd, the coin animation's
 * end point that coContinueClose later uses. Continuing with coins flies a pooled coin to that
 * point, deducts and saves the coins on arrival, and closes with CONTINUE after a fixed 1.5
 * seconds. Quit and Escape close with CLOSE.
 */
using System;
using System.Collections;
using UnityEngine;

using PriveLio;
using Data;

using Talranialib;
using Holoville.HOTween;


public class ContinuePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    static readonly int REQUIRE_COIN = 100;

    [SerializeField]
    private tk2dTextMesh coinText;
    [SerializeField]
    private Transform effectStart;
    public GameObject playButton;
    public GameObject rewardParent;
    public Transform coinPos1;
    public Transform coinPos2;

    private Transform effectEnd;

    private bool isGet;
    static Action<bool> cbp;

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
        // Cleared on each entry, so each showing can charge for one continue.
        isGet = false;

        if (BMSoundHelper.EnableBGM == true && BMSoundHelper.IsPlaying("playscene") == true)
        {
            BMSoundHelper.StopBGM(0, true, 0.5f);
        }

        BMSoundHelper.Play("outofmoves");
        BMSoundHelper.Play("popup");

        int count = Wallet.GetItemCount("coin");
        coinText.text = string.Format("{0:#,###0}", count);
        coinText.Commit();

        // With a StraightFailCount of 0 the reward group replaces the play button and the coin
        // flies to coinPos2. With 1 or more it flies to coinPos1.
        if (canShowReward())
        {
            rewardParent.SetActive(true);
            playButton.SetActive(false);
            effectEnd = coinPos2;
        }
        else
        {
            playButton.SetActive(true);
            rewardParent.SetActive(false);
            effectEnd = coinPos1;
        }
    }

    /// <summary>
    /// 팝업이 숨겨질 때 OnLeavePopup 이벤트 전송(BroadCasting)
    /// </summary>
    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

    bool canShowReward()
    {
        Level currLevel = GameData.GetCurrentLevel();
        int totalFailCount = currLevel.StraightFailCount;
        if (totalFailCount == 0)
        {
            return true;
        }
        return false;
    }

    void ShowStorePopup()
    {
        // Refreshes the balance label once the store popup closes.
        Scene.ShowPopup(WindowNames.StorePopup, null, (object param) =>
        {
            coinText.text = string.Format("{0:#,###0}", Wallet.GetItemCount("coin"));
            coinText.Commit();
        });
    }


    /// <summary>
    /// The coins are deducted and saved in the effect's arrival callback, which also returns the
    /// effect to the pool. The popup closes after the 1.5-second wait whether or not that callback
    /// has run by then.
    /// </summary>
    IEnumerator coContinueClose()
    {
        CoinEffect coin = BMPool.GetItem<CoinEffect>("Coin");
        coin.Play(effectStart.position, effectEnd.position, coin.gameObject, (GameObject go) =>
        {
            Wallet.Use("coin", REQUIRE_COIN);
            Wallet.Save();
            BMSoundHelper.Play("coin2");
            BMPool.Abandon(go);
        });
        yield return new WaitForSeconds(1.5f);

        Scene.ClosePopup(WindowNames.ContinuePopup, CONTINUE_RESULT.CONTINUE);
    }

    void OnClickContinue(tk2dUIItem item)
    {
        // A balance of exactly 100 continues; 99 opens the store instead. isGet keeps a second tap
        // from starting another coroutine and charging twice.
        if (Wallet.GetItemCount("coin") < REQUIRE_COIN)
        {
            ShowStorePopup();
        }
        else
        {
            if (isGet)
                return;
            isGet = true;
            StartCoroutine(coContinueClose());
        }

        BMSoundHelper.Play("button");
    }

    void OnClickQuit(tk2dUIItem item)
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.ContinuePopup, CONTINUE_RESULT.CLOSE);
    }


    void OnClickVideoAd(tk2dUIItem button)
    {
        BMSoundHelper.Play("button");

        // Without network the sorry popup is shown and no video is requested. When the ad callback
        // reports false, this popup simply stays open.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Scene.ShowPopup(WindowNames.SorryPopup);
        }
        else
        {
            Context.AdManager.ShowVideo("Continue", (success) =>
            {
                if (success == true)
                {
                    Scene.ClosePopup(WindowNames.ContinuePopup, CONTINUE_RESULT.CONTINUE);
                }
                else
                {

                }
            });
        }
    }

    void OnClickStoreButton(tk2dUIItem item)
    {
        ShowStorePopup();
    }

    void OnEscape()
    {
        Scene.ClosePopup(WindowNames.ContinuePopup, CONTINUE_RESULT.CLOSE);
    }
}
