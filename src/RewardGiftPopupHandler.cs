/*
 * Shows a random booster gift after a reward video and reports which one it was when closed.
 * OnEnterPopup draws a weighted index over the sprite and name tables and shows that entry. It
 * stores giftIndex as 2 - index, so booster_1 gives 0, and both close paths pass giftIndex to
 * Scene.ClosePopup.
 */
using UnityEngine;

public class RewardGiftPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	#region UI Handler
	[SerializeField]
	private Camera cam = null;

	[SerializeField]
	private GameObject curtain = null;

	public tk2dSprite item = null;
	public tk2dTextMesh itemName = null;

	#endregion

	private const int ITEM_MAX = 3;

	private int giftIndex;

	/// <summary>
	/// Weights in percent, in the same order as sprite and name; they sum to 100, matching the roll
	/// range in GetITemIndex.
	/// </summary>
	private float[] probability = {20, 30, 50};
	private string[] sprite = {"booster_3", "booster_2", "booster_1"};
	private string[] name = {"Magic Pallet", "+5 Moves", "Special Fruits"};

	#region IHandlerBase methods
	public void DoDataExchange ()
	{

	}
	#endregion

	#region IPopupWnd methods
	public void OnEnterPopup (object param)
	{
		// 보상 아이템 선택 및 창 초기화
		int index = GetITemIndex();
		item.spriteName = sprite[index];
		itemName.text = name[index];

		// 인덱스 조정
		giftIndex = 2 - index;
	}

	public void OnLeavePopup ()
	{
	}
	#endregion

	#region UI event methods
	int GetITemIndex()
	{
		// The int overload returns 0..99. With rand < acc, 0..19 gives index 0, 20..49 gives 1,
		// and 50..99 gives 2.
		float rand = Random.Range(0, 100);
		float acc = 0;

		Debug.Log("rand : " + rand);

		for(int i = 0; i < ITEM_MAX; i++)
		{
			acc += probability[i];

			if(rand < acc)
			{
				return i;
			}
		}

		// Reached only if rand is not below the total weight of 100, which the roll does not
		// produce.
		return 0;
	}

	private void OnCloseRewardGiftPopup()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("RewardGiftPopup", giftIndex);
	}

	private void OnEscape()
	{
		BMSoundHelper.Play("button");
		Scene.ClosePopup("RewardGiftPopup", giftIndex);
	}
	#endregion
}
