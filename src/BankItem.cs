/*
 * Shows or hides this object through UpdateItem according to IsActive. Only a LIKEIT item is
 * active, and only while the saved record is not yet Liked; every other type is hidden. The other
 * properties expose the inspector fields through IBankItem.
 */
using UnityEngine;

public class BankItem : MonoBehaviour, IBankItem
{
    public BANK_ITEM_TYPE bankItemType;
	public string itemKey;
	public int rewardCount;

	public bool IsActive
	{
		get
		{
            switch (bankItemType)
            {
                case BANK_ITEM_TYPE.LIKEIT:
                    return DataContainer<Data.Root>.Data.gameData.record.Liked == false;
            }

            return false;
		}
	}

	public string ItemKey
	{
		get
		{
			return itemKey;
		}
	}

	public int RewardCount
	{
		get
		{
			return rewardCount;
		}
	}

	public Transform TF
	{
		get
		{
			return this.transform;
		}
	}

	public void UpdateItem()
	{
		gameObject.SetActive (IsActive);
	}
}
