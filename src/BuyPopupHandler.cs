/*
 * Shows a purchase dialog for one item and adds the bought quantity to the wallet. OnEnterPopup
 * takes a BUY_ITEM_TYPE and fills the icon, name, description, price and count from parallel
 * static tables indexed by the enum's integer value. The buy button compares the coin balance with
 * the price. It either opens the store popup, or grants the items and closes with BUY once the
 * coin animation finishes. Close and Escape close with CANCLE. The isGet flag is reset on each
 * entry, so one showing grants at most once.
 */
using System;

using UnityEngine;

using PriveLio;

using Talranialib;
using Holoville.HOTween;


public class BuyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    public static bool IsSceduled = false;

    /// <summary>
    /// These tables are read with (int)type, so each must keep one entry per BUY_ITEM_TYPE in the
    /// enum's order. For example, the entry at index 1, commented MAGIC_WAND, gives sprite
    /// "item_samecolor", price 100 and count 1.
    /// </summary>
    private static readonly string[] ITEM_SPRITE_NAME = new string[]
    {
        "item_spoon",       // SPOON
        "item_samecolor",   // MAGIC_WAND
        "item_plus5",       // MOVES  
        "booster_1",        // SPECIAL_FRUIT
        "booster_2",        // EXTRA_MOVES
        "booster_3",        // MAGIC_PALLET
    };

    private static readonly string[] DESCRIPTION = new string[]
    {
        "Clears any fruit or obstacle.",            // SPOON
        "Clears all of that same fruits.",          // MAGIC_WAND
        "Adds 5 extra moves.",                      // MOVES  
        "Start the level with 2 special fruits.",  // SPECIAL_FRUIT
        "Start the level with 5 extra moves.",      // EXTRA_MOVES
        "Changes all fruits of one color\ninto another color.",     // MAGIC_PALLET
    };

    private static readonly int[] ITEM_PRICE = new int[]
    {   
        200,    	// SPOON
        100,        // MAGIC_WAND
        100,        // MOVES  
        200,    	// SPECIAL_FRUIT
        200,    	// EXTRA_MOVES
        200,    	// MAGIC_PALLET
    };

    private static readonly int[] ITEM_COUNT = new int[]
    {
        3,             // SPOON
        1,             // MAGIC_WAND
        1,             // MOVES  
        3,             // SPECIAL_FRUIT
        3,             // EXTRA_MOVES
        3,             // MAGIC_PALLET
    };

    private static readonly string[] ITEM_NAME = new string[]
    {
        "Jam Spoon",        // SPOON
        "Magic Wand",       // MAGIC_WAND
        "Extra Moves",      // MOVES  
        "Special Fruits",   // SPECIAL_FRUIT
        "Extra Moves",      // EXTRA_MOVES
        "Magic Pallet",   // MAGIC_PALLET
    };

	public tk2dSprite itemIcon;
	public tk2dTextMesh itemName;
	public tk2dTextMesh description;
    public tk2dTextMesh price;
    public tk2dTextMesh itemCount;
    public Transform endPosition;
    public CoinInfo coininfo;

    private BUY_ITEM_TYPE type;

    [SerializeField]
    private Transform effectStart;
    [SerializeField]
    private Transform effectEnd;
    private bool isGet;

    static Action cbi;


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
        // The assert only reports a wrong param. A param of another type still makes the cast
        // below throw.
        PriveLio.Diagnostics.Debugger.Assert(param is BUY_ITEM_TYPE, "BuyPopupHandler.OnEnterPopup : Param is wrong.");

        isGet = false;

        type = (BUY_ITEM_TYPE)param;

        description.text = DESCRIPTION[(int)type];
        itemIcon.spriteName = ITEM_SPRITE_NAME[(int)type];
        itemName.text = ITEM_NAME[(int)type];

        price.text = ITEM_PRICE[(int)type].ToString();
        // A count of 3 is shown as "x 3".
        itemCount.text = string.Format("x {0}", ITEM_COUNT[(int)type].ToString());
        
        BMSoundHelper.Play("popup");
    }

    /// <summary>
    /// 팝업이 숨겨질 때 OnLeavePopup 이벤트 전송(BroadCasting)
    /// </summary>
    public void OnLeavePopup()
    {
        // Asks MainSceneHandler to refresh its coin display after any purchase or store visit made
        // from this popup.
        Scene.SendMessage<MainSceneHandler>("UpdateCoin", null);
        BMSoundHelper.Play("popdown");
    }

    void OnClickClose(tk2dUIItem item)
    {
        BMSoundHelper.Play("button");
        Scene.ClosePopup(WindowNames.BuyPopup, BUY_RESULT.CANCLE);
    }

    void OnClickBuy(tk2dUIItem item)
    {

        // A balance equal to the price is enough. With 200 coins a 200-coin item is bought; with
        // 150 the store opens instead.
        if (Wallet.GetItemCount("coin") < BuyPopupHandler.ITEM_PRICE[(int)type])
        {
            ShowStorePopup();
        }
        else
        {
            BuyItem(BuyPopupHandler.ITEM_COUNT[(int)type], BuyPopupHandler.ITEM_PRICE[(int)type]);
        }

        BMSoundHelper.Play("button");
    }

    void OnClickStoreButton(tk2dUIItem item)
    {
        ShowStorePopup();
    }

    void BuyItem(int itemCount, int price)
    {
        if (isGet)
            return;
        isGet = true;

        // The wallet key is the enum name in lower case, so a member named SPOON adds to "spoon".
        // The popup closes with BUY only from the MoveCoinTo completion callback.
        Wallet.Gain(type.ToString().ToLower(), itemCount, "buy");

        coininfo.MoveCoinTo(endPosition.position, price, () =>
        {
            Scene.ClosePopup(WindowNames.BuyPopup, BUY_RESULT.BUY);
        });
    }

    void ShowStorePopup()
    {
        // When the store popup closes, the callback refreshes coininfo so the balance shown here
        // matches the wallet before the next try.
        Scene.ShowPopup(WindowNames.StorePopup, null, (object param) =>
        {
            coininfo.UpdateCoin();
        });
    }

    void OnEscape()
    {
        Scene.ClosePopup(WindowNames.BuyPopup, BUY_RESULT.CANCLE);
    }
}
