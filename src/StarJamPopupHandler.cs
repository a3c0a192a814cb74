/*
 * Runs the star-jam reward chest as a popup driven by state. With a saved StarJamCount of 20 or
 * more, entry fills the slots in items with rewards and waits in READY; otherwise it shows the
 * description and waits in CLOSE. Opening plays the animation, moves to GET and counts the opening
 * in AccumulateStarJam. Claiming runs GetCoin, which spends 20 stars, grants each slot and closes.
 * dictItem maps each slot object to its reward key and is shared by DecideItem, SetItemInfo and
 * GetCoin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PriveLio.Context;
using PriveLio.Diagnostics;
using DataBuilder;


public class StarJamPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	enum ITEM_STATE{READY, GET, CLOSE}


	# region Member Variance
	[SerializeField]
	private Camera cam = null;
	[SerializeField]
	private GameObject curtain = null;
	
	public Animator animator = null;
	public GameObject[] items = null;
	public tk2dTextMesh txtButton = null;
	public GameObject description = null;
	public CoinInfo coinInfo = null;



	ITEM_STATE state;

	/// <summary>
	/// Set when GetCoin starts, so repeated taps during the claim do not grant or spend twice.
	/// </summary>
	bool isGet = false;

	string[] itemList = {"coin10", "coin15", "coin20"};
	string[] readyList = {"ready_line", "ready_plusmove", "ready_colorchange"};
	string[] inGameList = {"spoon", "plusmove", "removecolor"};
	private Dictionary<GameObject, string> dictItem = new Dictionary<GameObject, string>();
	# endregion

	#region IHandlerBase methods
	public void DoDataExchange ()
	{
	}
	#endregion
	
	#region IPopupWnd methods
	public void OnEnterPopup(object param)
	{
		dictItem.Clear();
		isGet = false;
		if(canReceiveItem())
		{
			DecideItem();
			description.SetActive(false);
			txtButton.text = "Open";
			state = ITEM_STATE.READY;
		}
		else
		{
			description.SetActive(true);
			txtButton.text = "OK";
			state = ITEM_STATE.CLOSE;
		}
		
		BMSoundHelper.Play("popup");
	}
	
	public void OnLeavePopup()
	{
		// Asks the main scene to redraw its coins on every close, whichever path closed the popup.
		Scene.SendMessage<MainSceneHandler>("UpdateCoin");
		BMSoundHelper.Play("popdown");
	}
	#endregion



	private bool canReceiveItem()
	{
		int count = DataContainer<Data.Root>.Data.gameData.record.StarJamCount;
		Debug.Log("count : " + count);
		bool result = false;
		// Integer division, so 19 gives 0 and false, while 20 or 40 give true; a negative count
		// also gives false.
		result = ( count / 20 >= 1) ? true : false;

		return result;
	}

	void DecideItem()
	{
		int accumulatedRibbonCount = DataContainer<Data.Root>.Data.gameData.record.AccumulateStarJam;

			// The first four openings put a fixed item in the middle slot, items[1]. A negative
			// count matches no branch and leaves items[1] to the coin loop.
			if(accumulatedRibbonCount == 0)  
			{
				dictItem.Add(items[1], "ready_line");
			}
			else if(accumulatedRibbonCount == 1)
			{
				dictItem.Add(items[1], "spoon");
			}
			else if(accumulatedRibbonCount  == 2)
			{
				dictItem.Add(items[1], "plusmove");
			}
			else if(accumulatedRibbonCount  == 3)
			{
				dictItem.Add(items[1], "removecolor");
			}
			else if(accumulatedRibbonCount >= 4)
			{
				int rand = Random.Range(0, 3);
				// Random.Range with ints excludes the upper bound, so rand is 0, 1 or 2.
				if(rand < 2) 				// ready_item : in_game_item = 2 : 1
				{
				int randReady = Random.Range(0, 3);		// 0: line , 1: plus, 2: color
				dictItem.Add(items[1], readyList[randReady]);
				
				} else {
				int randInGame = Random.Range(0, 3);
				dictItem.Add(items[1], inGameList[randInGame]);
				}
			}

		for(int i = 0; i<items.Length ; i++) // 랜덤으로 아이템 선택
		{
			// Each remaining slot gets a random coin amount; a value is drawn even for the slot
			// already filled, which is then skipped.
			int randomValue = Random.Range(0, 3);

			if(dictItem.ContainsKey(items[i])){
				continue;
			}

			dictItem.Add(items[i], itemList[randomValue]);
		}

		for(int i = 0; i < items.Length ; i++)
		{
			SetItemInfo(items[i], dictItem[items[i]]);
		}
	}

	void SetItemInfo(GameObject item, string _kind)
	{
		tk2dTextMesh title = item.transform.Find("title").GetComponent<tk2dTextMesh>();
		tk2dSprite itemImg = item.transform.Find("item").GetComponent<tk2dSprite>();
		tk2dTextMesh txt = item.transform.Find("text").GetComponent<tk2dTextMesh>();

		// Unknown keys fall to default and leave the slot's title, image and text as they were.
		switch(_kind)
		{
		case "coin10":
			title.text = "Coin";
			itemImg.gameObject.transform.localScale = Vector3.one;
			itemImg.SetSprite("coin");
			txt.text = "+10";
			break;
		case "coin15":
			title.text = "Coin";
			itemImg.gameObject.transform.localScale = Vector3.one;
			itemImg.SetSprite("coin");
			txt.text = "+15";
			break;
		case "coin20":
			title.text = "Coin";
			itemImg.gameObject.transform.localScale = Vector3.one;
			itemImg.SetSprite("coin");
			txt.text = "+20";
			break;
		case "spoon":
			title.text = "Item";
			itemImg.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			itemImg.SetSprite("item_spoon");
			txt.text = "+1";
			break;
		case "plusmove":
			title.text = "Item";
			itemImg.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1);
			itemImg.SetSprite("item_plus5");
			txt.text = "+1";
			break;
		case "removecolor":
			title.text = "Item";
			itemImg.gameObject.transform.localScale = new Vector3(0.5f, 0.5f, 1);
			itemImg.SetSprite("item_samecolor");
			txt.text = "+1";
			break;
		case "ready_line":
			title.text = "Item";
			itemImg.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 1);
			itemImg.SetSprite("booster_1");
			txt.text = "+1";
			break;
		case "ready_plusmove":
			title.text = "Item";
			itemImg.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 1);
			itemImg.SetSprite("booster_2");
			txt.text = "+1";
			break;
		case "ready_colorchange":
			title.text = "Item";
			itemImg.gameObject.transform.localScale = new Vector3(0.6f, 0.6f, 1);
			itemImg.SetSprite("booster_3");
			txt.text = "+1";
			break;
		default:
			break;
		}

	}
	
	void ShowItemToReceive()
	{
		BMSoundHelper.Play("starjam");
		animator.SetTrigger("open");
		
		txtButton.text = "Claim";
		state = ITEM_STATE.GET;
		
		// The opening is counted and saved here rather than at claim, so the next entry's
		// DecideItem sees the new count.
		DataContainer<Data.Root>.Data.gameData.record.AccumulateStarJam ++;
		DataContainer<Data.Root>.Data.gameData.SaveContext();
	}
	
	IEnumerator GetCoin()
	{
		isGet = true;

		// The 20 stars are spent and saved before any reward is handed out.
		DataContainer<Data.Root>.Data.gameData.record.StarJamCount -= 20;
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		for(int i = 0; i < dictItem.Count; i++)
		{
			if(dictItem[items[i]] == "coin10" || dictItem[items[i]] == "coin15" || dictItem[items[i]] == "coin20")
			{
				Transform imgPos = items[i].transform.Find("item").transform;
				string txt = items[i].transform.Find("text").GetComponent<tk2dTextMesh>().text;
				// The amount is read back from the text SetItemInfo wrote: "+15".Substring(1, 2)
				// gives "15", so 15 coins move from the slot's image.
				int reward = System.Convert.ToInt32(txt.Substring(1,2));
				coinInfo.MoveCoinFrom(imgPos.position, reward ,delegate(){});
				yield return new WaitForSeconds(0.5f);
			} else {
				Debug.Log("item name : " + dictItem[items[i]]); 
				// Non-coin rewards add one of that key to the wallet at once; only coin slots wait
				// half a second for their animation.
				PriveLio.Wallet.Gain(dictItem[items[i]], 1, "StarJam");
			}
		}

		yield return new WaitForSeconds(1);
		
		Scene.ClosePopup("StarJamPopup", true);
	}
	
	#region UI event 처리 함수
	private void OnClickOK()
	{
		
		if(state == ITEM_STATE.READY)
		{
			ShowItemToReceive();
		}
		else if(state == ITEM_STATE.GET)
		{
			if(isGet)
				return;
			StartCoroutine(GetCoin());
		}
		else if(state == ITEM_STATE.CLOSE)
		{
			Scene.ClosePopup("StarJamPopup", false);
		}
	}
	
	private void OnClickClose()
	{
		// In GET the close button and escape claim the rewards instead of closing; in READY they
		// close without spending stars.
		if(state == ITEM_STATE.GET)
		{
			if(isGet)
				return;
			StartCoroutine(GetCoin());
		}
		else
		{
			Scene.ClosePopup("StarJamPopup", false);
		}
	}
	
	private void OnEscape()
	{
		if(state == ITEM_STATE.GET)
		{
			if(isGet)
				return;
			StartCoroutine(GetCoin());
		}
		else
		{
			Scene.ClosePopup("StarJamPopup", false);
		}
	}
	#endregion
}
