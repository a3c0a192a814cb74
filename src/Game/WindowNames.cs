/// <summary>
/// Names of the windows that close or open themselves by constant; each is the window's name,
/// whose handler is the name plus "Handler".
/// </summary>
public static class WindowNames
{
	public const string BuyPopup = "BuyPopup";
	public const string ClearPopup = "ClearPopup";
	public const string ContinuePopup = "ContinuePopup";
	public const string FailPopup = "FailPopup";
	public const string HavingFun = "HavingFunPopup";
	public const string HowToPlay = "HowToPlayPopup";
	public const string PausePopup = "PausePopup";
	public const string QuitPopup = "QuitPopup";
	public const string SorryPopup = "SorryPopup";
	public const string StorePopup = "StorePopup";
}
