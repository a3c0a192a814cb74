using UnityEngine;

/// <summary>A store entry: the billing product it sells and what the wallet gains for it.</summary>
public class StoreItem : MonoBehaviour
{
	public string storeKey;
	[SerializeField]
	private string itemKey;
	[SerializeField]
	private int rewardCount;

	public string ItemKey
	{
		get { return itemKey; }
	}

	public int RewardCount
	{
		get { return rewardCount; }
	}
}
