/*
 * Drives the pre-level popup where the player picks up to three booster items before playing.
 * OnEnterPopup takes the level, resets the per-slot flags and chooses between the play button and
 * a reward-video offer. SetItem draws the wallet counts and SetIcon draws the selection. A watched
 * video opens RewardGiftPopup, whose callback OnCallbackReadyPopup marks one slot as a free grant.
 * OnClickPlay equips the selected slots and spends one wallet item for each selected slot that was
 * not granted by video.
 */
using UnityEngine;
using PriveLio.Diagnostics;
using DataBuilder;
using System.Collections;
using System.Collections.Generic;

public class ReadyPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	#region UI Handler
	[SerializeField]
	private Camera cam = null;

	[SerializeField]
	private GameObject curtain = null;

	public tk2dTextMesh level = null;

	public GameObject[] itemsOn = null;
	public GameObject[] itemsOff = null;
	public GameObject[] check = null;
	public tk2dSprite[] balloon = null;
	public tk2dTextMesh[] count = null;
	public BoxCollider[] collider = null;
	public GameObject tutorial = null;
	public GameObject playButton = null;
	public GameObject rewardParent = null;
	#endregion


	private Data.Level currentLevel = null;
	private const int MAX_ITEM = 3;

	/// <summary>
	/// Slot order 0, 1, 2 is line breaker, plus moves, color change, as used by SetItem and the
	/// click handlers; true means the slot is equipped when play is pressed.
	/// </summary>
	bool[] useItem = new bool[MAX_ITEM];
	/// <summary>
	/// True for a slot granted by the reward video, so OnClickPlay does not take that item from the
	/// wallet.
	/// </summary>
	bool[] showRewardAD = new bool[MAX_ITEM];


	#region IHandlerBase methods
	public void DoDataExchange ()
	{

	}
	#endregion

	#region IPopupWnd methods
	public void OnEnterPopup (object param)
	{
		Debugger.Assert(param != null, "ReadyPopup param is null.");
		currentLevel = (Data.Level)param;
		var index = currentLevel.GlobalIndex;

		this.level.text = string.Format("Level {0}", index);

		StartCoroutine(coShowTutorial());

		for(int i = 0; i < MAX_ITEM; i++)
		{
			this.check[i].SetActive(false);
			this.useItem[i] = false;
			this.showRewardAD[i] = false;
			this.collider[i].enabled = true;
			// Item slots are usable from level 7 on; below it the off variants are shown, though
			// the flags are still reset.
			if(index >= 7)
			{
				itemsOn[i].SetActive(true);
				itemsOff[i].SetActive(false);	
			}
			else
			{
				itemsOn[i].SetActive(false);
				itemsOff[i].SetActive(true);	
			}
		}

		// check reward sack ad
		var fail = currentLevel.StraightFailCount;

		// The video offer replaces the play button only after at least one straight failure on
		// level 8 or later; OnCallbackReadyPopup brings the play button back once a gift is
		// granted.
		if(fail > 0 && currentLevel.GlobalIndex >= 8 )
		{
			rewardParent.SetActive(true);
			playButton.SetActive(false);
		}
		else
		{
			playButton.SetActive(true);
			rewardParent.SetActive(false);
		}

		SetItem();
		SetIcon();



		// 사운드 출력
		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup ()
	{
		BMSoundHelper.Play("popdown");
	}

	private void SetItem()
	{
		// line breaker
		int line = PriveLio.Wallet.GetItemCount("ready_line");
		// An owned item shows its count on a circle balloon, so 2 gives "2"; with 0 it shows a
		// green balloon with the plus marker and empty text.
		balloon[0].spriteName =  line > 0 ? "balloon_circle" : "balloon_green";
		count[0].text = line > 0 ? line + "" : string.Empty;
		balloon[0].transform.Find("plus").gameObject.SetActive(line <= 0);

		// plus moves
		int plusMove = PriveLio.Wallet.GetItemCount("ready_plusmove");
		balloon[1].spriteName =  plusMove > 0 ? "balloon_circle" : "balloon_green";
		count[1].text = plusMove > 0 ? plusMove + "" : string.Empty;
		balloon[1].transform.Find("plus").gameObject.SetActive(plusMove <= 0);

		// color change
		int colorChange = PriveLio.Wallet.GetItemCount("ready_colorchange");
		balloon[2].spriteName =  colorChange > 0 ? "balloon_circle" : "balloon_green";
		count[2].text = colorChange > 0 ? colorChange + "" : string.Empty;
		balloon[2].transform.Find("plus").gameObject.SetActive(colorChange <= 0);
	}

	private void SetIcon()
	{
		for(int i = 0; i < MAX_ITEM; i++)
		{
			// A selected slot hides its balloon and count and shows the check mark in their place.
			balloon[i].gameObject.SetActive(!useItem[i]);
			count[i].gameObject.SetActive(!useItem[i]);
			check[i].SetActive(useItem[i]);
		}
	}

	/// <summary>
	/// Waits half a second after entry, then shows the tutorial only on level 7, the first level
	/// where items are enabled.
	/// </summary>
	private IEnumerator coShowTutorial()
	{
		yield return new WaitForSeconds(0.5f);
		if(currentLevel.GlobalIndex == 7)
		{
			tutorial.SetActive(true);
		}
		else
		{
			tutorial.SetActive(false);
		}
	}


	void OnCallbackReadyPopup(object param)
	{
		Debugger.Assert(param != null, "ReadyPopup::OnCallbackReadyPopup : param is null.");

		// The param must be a boxed int slot index from 0 to 2, or the cast and the array accesses
		// fail.
		int index = (int)param;		

		useItem[index] = true;
		showRewardAD[index] = true;
		// Disabling the collider stops the granted slot from being toggled off.
		collider[index].enabled  = false;
		SetIcon();

		playButton.SetActive(true);
		rewardParent.SetActive(false);
	}


	#endregion

	#region UI event methods
	void OnClickShowVideo()
	{
		BMSoundHelper.Play("button");

		// 인터넷 연결 확인
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			Scene.ShowPopup("SorryPopup");
		}
		else
		{
			PriveLio.Context.AdManager.ShowVideo("ready",
				(success) =>
				{
					if(success)
					{
						Scene.ShowPopup("RewardGiftPopup", null, OnCallbackReadyPopup);
					}
				});
		}
	}

	void OnClickLineBreaker(tk2dUIItem item)
	{
		// With stock the tap only toggles selection; nothing is spent until play is pressed.
		if(PriveLio.Wallet.GetItemCount("ready_line") > 0)
		{
			useItem[0] = !useItem[0];
			SetIcon();
		}
		else
		{
			// After the buy popup closes the counts are redrawn, but the slot is not selected
			// automatically.
			Scene.ShowPopup("BuyPopup", BUY_ITEM_TYPE.READY_LINE, ( result) =>
			{
				SetItem();
			});
		}
		BMSoundHelper.Play("button");
	}

	void OnClickPlusMoves(tk2dUIItem item)
	{
		if(PriveLio.Wallet.GetItemCount("ready_plusmove") > 0)
		{
			useItem[1] = !useItem[1];
			SetIcon();
		}
		else
		{
			Scene.ShowPopup("BuyPopup", BUY_ITEM_TYPE.READY_PLUSMOVE, ( result) =>
			{
				SetItem();
			});
		}
		BMSoundHelper.Play("button");
	}

	void OnClickColorChange(tk2dUIItem item)
	{
		if(PriveLio.Wallet.GetItemCount("ready_colorchange") > 0)
		{
			useItem[2] = !useItem[2];
			SetIcon();
		}
		else
		{
			Scene.ShowPopup("BuyPopup", BUY_ITEM_TYPE.READY_COLORCHANGE, ( result) =>
			{
				SetItem();
			});
		}
		BMSoundHelper.Play("button");
	}

	void OnClickPlay()
	{
		for(int i = 0; i < MAX_ITEM; i++)
		{
			// Every slot is passed to GameManager, selected or not.
			GameManager.EquipItems(i, useItem[i]);
		}

		if(this.useItem[0] && !this.showRewardAD[0])
		{
			PriveLio.Wallet.Use("ready_line", 1);
		}
		if(this.useItem[1] && !this.showRewardAD[1])
		{
			PriveLio.Wallet.Use("ready_plusmove", 1);
		}
		if(this.useItem[2] && !this.showRewardAD[2])
		{
			PriveLio.Wallet.Use("ready_colorchange", 1);
		}
				
		BMSoundHelper.Play("button");
		Scene.ClosePopup("ReadyPopup", "play");
	}

	void OnClickClose()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("ReadyPopup", "close");
	}

	void OnClickOK()
	{
		tutorial.SetActive(false);
	}

	void OnEscape()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("ReadyPopup", "close");
	}
	#endregion
}
