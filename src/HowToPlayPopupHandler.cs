/*
 * Pages through a how-to-play guide whose last page is index 4, using prev and next buttons whose
 * layout and label follow the page. OnEnterPopup returns to page 0, looks up the next button's
 * text mesh and shows only a centred Next button. OnChangedPage, the IScrollPage callback, shows
 * Prev and relabels Next as Close on page 4. OnClick routes taps by GameObject name.
 */
using UnityEngine;

using PriveLio;

using Talranialib;
using Holoville.HOTween;

public class HowToPlayPopupHandler : MonoBehaviour, IScrollPage, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;

    public tk2dUIScrollPage scrollPage;
    public tk2dUIScrollableArea scrollableArea;
    public GameObject prevBtn;
    public GameObject nextBtn;
    tk2dTextMesh txtNextBtn;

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

        scrollPage.ChangePage(0, false, 0.5f);
        // txtNextBtn is looked up here, so OnChangedPage relies on the popup having been entered
        // first.
        txtNextBtn = nextBtn.transform.Find("text").GetComponent<tk2dTextMesh>();
        txtNextBtn.text = "Next";
        prevBtn.SetActive(false);
        // With Prev hidden, Next sits centred at x 0.
        nextBtn.transform.localPosition = new Vector3(0, -5.6f, -1);
    }

    /// <summary>
    /// 팝업이 숨겨질 때 OnLeavePopup 이벤트 전송(BroadCasting)
    /// </summary>
    public void OnLeavePopup()
    {
        BMSoundHelper.Play("popdown");
    }

    public void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
        // Only pages after the first are handled. On those, Prev is shown and the buttons move to
        // the sides, at x -2.8 and 2.7.
        if (scrollPage.PageIndex > 0)
        {
            if (scrollPage.PageIndex == 4)
            {
                txtNextBtn.text = "Close";
            }
            else
            {
                txtNextBtn.text = "Next";
            }

            prevBtn.SetActive(true);

            prevBtn.transform.localPosition = new Vector3(-2.8f, -5.6f, -1);
            nextBtn.transform.localPosition = new Vector3(2.7f, -5.6f, -1);
        }
    }

    public void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex)
    {
    }

    void OnClick(tk2dUIItem item)
    {
        BMSoundHelper.Play("button");

        // The button is identified by its GameObject name, so renaming "prevBtn", "nextBtn" or
        // "closeBtn" in the scene stops its tap from doing anything.
        string name = item.gameObject.name;

        if (name.Equals("prevBtn"))
        {
            scrollPage.GoToPrevPage();
        }
        else if (name.Equals("nextBtn"))
        {
            // On pages 0 to 3 Next advances. On page 4, where it reads Close, it closes the popup.
            if (scrollPage.PageIndex < 4)
            {
                scrollPage.GoToNextPage();
            }
            else
            {
                Scene.ClosePopup(WindowNames.HowToPlay, null);
            }
        }
        else if (name.Equals("closeBtn"))
        {
            Scene.ClosePopup(WindowNames.HowToPlay, null);
        }
    }

    void OnEscape()
    {
        BMSoundHelper.Play("button");

        Scene.ClosePopup(WindowNames.HowToPlay, null);
    }
}
