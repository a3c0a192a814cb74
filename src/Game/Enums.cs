#region Window results

/// <summary>Why MainScene is entered.</summary>
public enum MAIN_RESULT
{
	START,
	PLAYSCENE,
}

public enum CLEAR_RESULT
{
	CLOSE,
	NEXT_LEVEL,
	REPLAY,
}

public enum CONTINUE_RESULT
{
	CONTINUE,
	CLOSE,
}

public enum FAIL_RESULT
{
	REPLAY,
	CLOSE,
}

public enum BUY_RESULT
{
	BUY,
	CANCLE,
}

#endregion

#region Items

/// <summary>
/// Packs BuyPopup sells. BuyPopupHandler's tables are indexed by this order, and the lower-case
/// name is the wallet key ("spoon", "ready_line", ...).
/// </summary>
public enum BUY_ITEM_TYPE
{
	SPOON,
	REMOVECOLOR,
	PLUSMOVE,
	READY_LINE,
	READY_PLUSMOVE,
	READY_COLORCHANGE,
}

public enum BANK_ITEM_TYPE
{
	LIKEIT,
}

/// <summary>The item the player holds ready on the board; NONE when no item is chosen.</summary>
public enum GAME_ITEM
{
	NONE,
	SPOON,
	REMOVECOLOR,
	PLUSMOVE,
}

#endregion

#region Looks

/// <summary>Areas of a theme; the sprite number is the value plus 1.</summary>
public enum THEME_AREA
{
	ONE,
	TWO,
	THREE,
}

public enum SHINE_TYPE
{
	BOTH,
	BOTH2,
	ARROW1,
	ARROW2,
}

#endregion
