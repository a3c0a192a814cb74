using System;
using System.Collections;
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;

/// <summary>
/// The coin counter: shows the wallet's coins, and moves coins in or out with a flying coin,
/// changing the wallet when the coin lands.
/// </summary>
public class CoinInfo : MonoBehaviour
{
	const string COIN = "coin";
	// Seconds the counter takes to roll to a new value.
	const float ROLL_TIME = 0.5f;

	public tk2dTextMesh coinText;

	// The number on display, which lags behind the wallet while it rolls.
	int shownCoin;

	#region Display

	public void UpdateCoin()
	{
		StopAllCoroutines();
		Show(Wallet.GetItemCount(COIN));
	}

	/// <summary>Rolls the number on display up or down to the wallet's count.</summary>
	public void UpdateCoinWithAni()
	{
		StopAllCoroutines();
		StartCoroutine(CoRoll(shownCoin, Wallet.GetItemCount(COIN)));
	}

	IEnumerator CoRoll(int from, int to)
	{
		float elapsed = 0f;
		while (elapsed < ROLL_TIME)
		{
			elapsed += Time.deltaTime;
			Show(from + (int)((to - from) * Mathf.Clamp01(elapsed / ROLL_TIME)));
			yield return null;
		}
		Show(to);
	}

	void Show(int count)
	{
		shownCoin = count;
		coinText.text = string.Format("{0:#,###0}", count);
		coinText.Commit();
	}

	#endregion

	#region Moving coins

	/// <summary>
	/// Pays count coins: a coin flies from the counter to target, and on landing the coins leave
	/// the wallet and onArrived runs.
	/// </summary>
	public void MoveCoinTo(Vector3 target, int count, Action onArrived)
	{
		Debugger.Assert(count >= 0, "CoinInfo.MoveCoinTo : count is negative.");

		Fly(transform.position, target, () =>
		{
			Wallet.Use(COIN, count);
			Wallet.Save();
			UpdateCoinWithAni();
			if (onArrived != null)
			{
				onArrived();
			}
		});
	}

	/// <summary>
	/// Earns count coins: a coin flies from source to the counter, and on landing the coins enter
	/// the wallet and onArrived runs.
	/// </summary>
	public void MoveCoinFrom(Vector3 source, int count, Action onArrived)
	{
		Debugger.Assert(count >= 0, "CoinInfo.MoveCoinFrom : count is negative.");

		Fly(source, transform.position, () =>
		{
			Wallet.Gain(COIN, count, "reward");
			Wallet.Save();
			UpdateCoinWithAni();
			if (onArrived != null)
			{
				onArrived();
			}
		});
	}

	void Fly(Vector3 start, Vector3 end, Action onLanded)
	{
		CoinEffect coin = BMPool.GetItem<CoinEffect>("Coin");
		coin.Play(start, end, coin.gameObject, (GameObject go) =>
		{
			BMPool.Abandon(go);
			onLanded();
		});
	}

	#endregion
}
