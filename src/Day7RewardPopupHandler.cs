using System;
using System.Globalization;
using UnityEngine;
using PriveLio;

/// <summary>
/// The daily reward that MainScene queues at most once a day: the coins of day 1 to 7 of a round,
/// which starts again after day 7. Claim (or the back key) grants them; MainScene refreshes its
/// coins and opens the ready popup when this closes.
/// </summary>
public class Day7RewardPopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	#region UI Handler
	public tk2dTextMesh txtDay = null;
	public tk2dTextMesh txtReward = null;
	#endregion

	/// <summary>Coins of each day of the round, day 1 first.</summary>
	private static readonly int[] REWARD_COIN = { 10, 20, 30, 40, 50, 60, 100 };

	/// <summary>The round's day to be claimed next, 0 to 6.</summary>
	private const string REWARD_DAY = "REWARD_DAY";

	int day;
	bool isGet;

	#region IHandlerBase methods
	public void DoDataExchange()
	{
	}
	#endregion

	#region IPopupWnd methods
	public void OnEnterPopup(object param)
	{
		isGet = false;
		day = PlayerPrefs.GetInt(REWARD_DAY, 0) % REWARD_COIN.Length;

		txtDay.text = string.Format("Day {0}", day + 1);
		txtReward.text = string.Format("+{0}", REWARD_COIN[day]);

		BMSoundHelper.Play("popup");
	}

	public void OnLeavePopup()
	{
		BMSoundHelper.Play("popdown");
	}
	#endregion

	#region UI event methods
	private void OnClickClaim()
	{
		// A second tap while closing would grant the day twice.
		if (isGet)
			return;
		isGet = true;

		BMSoundHelper.Play("coin2");
		Wallet.Gain("coin", REWARD_COIN[day], "daily");
		Wallet.Save();

		// MainScene parses REWARD_TODAY and offers the next reward once a whole day has passed;
		// the round-trip form parses back in any culture.
		PlayerPrefs.SetInt(REWARD_DAY, (day + 1) % REWARD_COIN.Length);
		PlayerPrefs.SetString("REWARD_TODAY", DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
		PlayerPrefs.Save();
		JPMAlarm.RegisterDay7RewardAlarm();

		Scene.ClosePopup("Day7RewardPopup", REWARD_COIN[day]);
	}

	/// <summary>
	/// The back key claims too, so the day's reward is not lost.
	/// </summary>
	private void OnEscape()
	{
		OnClickClaim();
	}
	#endregion
}
