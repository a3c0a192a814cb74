/*
 * Shows one in-game item button. Reset reads the saved unlock flag for itemType and toggles
 * contents, collider and lock icon. UpdateItem then, for unlocked buttons only, maps itemType to a
 * wallet key and shows either the count or the plus icon. Call Reset before UpdateItem: isLocked
 * starts false, so until Reset runs every button is treated as unlocked.
 */
using UnityEngine;
using PriveLio;

public enum PLAY_ITEM_TYPE
{
	SPOON,
	PLUSMOVE,
	REMOVECOLOR,
	VERTICALMARSH,
	HORIZONTALMARSH,
}

public class ItemButton : MonoBehaviour {
	
	public PLAY_ITEM_TYPE itemType;
	public GameObject contents;
	public tk2dTextMesh itemCount;
	public tk2dSprite upSprite;
	public tk2dSprite downSprite;
	public GameObject lockIcon;
	public GameObject plusIcon;
	public tk2dSprite countBG;
	
	private bool isLocked = false;
	private BoxCollider boxCollider;
	
	void Awake()
	{
		// Reset uses this cached collider, so Awake has to have run before Reset is called.
		boxCollider = GetComponent<BoxCollider>();
		
	}
	
	public void Reset () {
		switch(itemType)
		{
		case PLAY_ITEM_TYPE.SPOON:
			isLocked = DataContainer<Data.Root>.Data.gameData.record.SpoonUnlocked == false;
			break;
		case PLAY_ITEM_TYPE.PLUSMOVE:
			isLocked = DataContainer<Data.Root>.Data.gameData.record.PlusMoveUnlocked == false;
			break;
		case PLAY_ITEM_TYPE.REMOVECOLOR:
			isLocked = DataContainer<Data.Root>.Data.gameData.record.RemoveColorUnlocked == false;
			break;
		
		case PLAY_ITEM_TYPE.VERTICALMARSH:
			isLocked = DataContainer<Data.Root>.Data.gameData.record.VerticalMarshUnlocked == false;
			break;
		
		case PLAY_ITEM_TYPE.HORIZONTALMARSH:
			isLocked = DataContainer<Data.Root>.Data.gameData.record.HorizontalMarshUnlocked == false;
			break;
		}
		// All three toggles come from the same flag, so a locked button shows only its lock icon
		// and ignores clicks. An itemType outside the five cases keeps the previous isLocked
		// value.
		contents.SetActive(!isLocked);
		boxCollider.enabled = !isLocked;
		lockIcon.SetActive(isLocked);
	}
	
	public void UpdateItem()
	{
		if(isLocked)
		{
			return;
		}
		switch(itemType)
		{
		case PLAY_ITEM_TYPE.SPOON:
			UpdateItemCount("spoon");
			break;
		case PLAY_ITEM_TYPE.PLUSMOVE:
			UpdateItemCount("plusmove");
			break;
		case PLAY_ITEM_TYPE.REMOVECOLOR:
			UpdateItemCount("removecolor");
			break;

		case PLAY_ITEM_TYPE.VERTICALMARSH:
			UpdateItemCount("verticalmarsh");
			break;

		case PLAY_ITEM_TYPE.HORIZONTALMARSH:
			UpdateItemCount("horizontalmarsh");
			break;
		}
	}
	
	private void UpdateItemCount(string itemKey)
	{
		int count = Wallet.GetItemCount(itemKey);
		// Only a positive count shows a number. For example, 3 shows "3" with its background,
		// while 0 or a negative count clears the text, hides the count and its background, and
		// shows the plus icon.
		if(count > 0)
		{
			itemCount.text = count.ToString();
			itemCount.gameObject.SetActive(true);
			plusIcon.SetActive(false);
			countBG.gameObject.SetActive(true);
		}
		else
		{
			itemCount.text = string.Empty;
			itemCount.gameObject.SetActive(false);
			plusIcon.SetActive(true);
			countBG.gameObject.SetActive(false);
		}
	}
}
