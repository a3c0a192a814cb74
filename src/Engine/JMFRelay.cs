/*
 * Carries engine events to any listener through shared static delegates, so a handler stays
 * attached until it is removed. GameManager raises them at set points in play. Reset ends with
 * FireOnGameReady and StartGame with FireOnGameStart. A taken move raises FireOnPlayerMove and
 * then FireOnChangeRemainMove. IncreaseScore raises FireOnChangeScore, and a drag's first piece
 * raises FireOnClickPiece. A listener that assigns with = instead of += replaces every handler
 * already attached.
 */
using System;

/// <summary>
/// Plain static delegate fields rather than events, because listeners compare them with null and
/// the overlay invokes OnChangeMove directly. Fire* methods raise them when someone listens.
/// </summary>
public static class JMFRelay
{
	#region Game flow
	/// <summary>
	/// Raised after Reset has built the board and reset the idle pump, while State is still READY.
	/// </summary>
	public static Action OnGameReady;
	/// <summary>
	/// Raised by StartGame after start items are applied and State is PLAY, just before the
	/// remaining-move count goes out.
	/// </summary>
	public static Action OnGameStart;
	public static Action OnStartBonus;
	public static Action OnBoardStable;
	public static Action OnShuffle;
	public static Action OnContinueGameEvent;
	/// <summary>
	/// (isWin, grade, score); the return value is not used.
	/// </summary>
	public static Func<bool, int, int, int> OnGameOver;
	public static Action<Data.Level> OnClearedLevel;
	#endregion

	#region Player
	public static Action OnPlayerMove;
	/// <summary>
	/// Receives AllowedMoves - Moves; for example, 20 allowed after 3 moves sends 17.
	/// </summary>
	public static Action<int> OnChangeRemainMove;
	/// <summary>
	/// Moves added by an item or a booster (the amount).
	/// </summary>
	public static Action<int> OnChangeMove;
	/// <summary>
	/// Score is an int, so the total IncreaseScore passes here is widened to long.
	/// </summary>
	public static Action<long> OnChangeScore;
	public static Action<int> OnFinishCombo;
	public static Action<Point> OnClickPanel;
	/// <summary>
	/// Raised only when a drag starts on a matchable piece, after that piece has joined the chain.
	/// </summary>
	public static Action<Point> OnClickPiece;
	#endregion

	#region Goals
	public static Action OnChangeRemainShadeForDisplay;
	public static Action<int> OnChangeRemainIce;
	public static Action<int> OnChangeRemainGrowing;
	public static Action<int> OnChangeRemainAnt;
	public static Action<int, int> OnCollectJewel;
	public static Action<TREASURE_TYPE, int> OnCollectTreasureForDisplay;
	public static Action OnHitBoss;
	#endregion

	#region Fire
	public static void FireOnGameReady() { if (OnGameReady != null) OnGameReady(); }
	public static void FireOnGameStart() { if (OnGameStart != null) OnGameStart(); }
	public static void FireOnStartBonus() { if (OnStartBonus != null) OnStartBonus(); }
	public static void FireOnBoardStable() { if (OnBoardStable != null) OnBoardStable(); }
	public static void FireOnShuffle() { if (OnShuffle != null) OnShuffle(); }
	public static void FireOnContinueGameEvent() { if (OnContinueGameEvent != null) OnContinueGameEvent(); }

	public static void FireOnGameOver(bool isWin, int grade, int score)
	{
		// The returned int is discarded; when several handlers are combined, only the last one's
		// return would come back anyway.
		if (OnGameOver != null) OnGameOver(isWin, grade, score);
	}

	public static void FireOnClearedLevel(Data.Level level)
	{
		if (OnClearedLevel != null) OnClearedLevel(level);
	}

	/// <summary>
	/// TakeMove calls this after Moves is incremented and the chain is marked selected.
	/// </summary>
	public static void FireOnPlayerMove() { if (OnPlayerMove != null) OnPlayerMove(); }
	public static void FireOnChangeRemainMove(int remain) { if (OnChangeRemainMove != null) OnChangeRemainMove(remain); }
	public static void FireOnChangeMove(int plus) { if (OnChangeMove != null) OnChangeMove(plus); }
	public static void FireOnChangeScore(long score) { if (OnChangeScore != null) OnChangeScore(score); }
	public static void FireOnFinishCombo(int combo) { if (OnFinishCombo != null) OnFinishCombo(combo); }
	public static void FireOnClickPanel(Point pt) { if (OnClickPanel != null) OnClickPanel(pt); }
	public static void FireOnClickPiece(Point pt) { if (OnClickPiece != null) OnClickPiece(pt); }

	public static void FireOnChangeRemainShadeForDisplay() { if (OnChangeRemainShadeForDisplay != null) OnChangeRemainShadeForDisplay(); }
	public static void FireOnChangeRemainIce(int count) { if (OnChangeRemainIce != null) OnChangeRemainIce(count); }
	public static void FireOnChangeRemainGrowing(int count) { if (OnChangeRemainGrowing != null) OnChangeRemainGrowing(count); }
	public static void FireOnChangeRemainAnt(int count) { if (OnChangeRemainAnt != null) OnChangeRemainAnt(count); }
	public static void FireOnCollectJewel(int index, int remain) { if (OnCollectJewel != null) OnCollectJewel(index, remain); }
	public static void FireOnCollectTreasureForDisplay(TREASURE_TYPE type, int remain) { if (OnCollectTreasureForDisplay != null) OnCollectTreasureForDisplay(type, remain); }
	public static void FireOnHitBoss() { if (OnHitBoss != null) OnHitBoss(); }
	#endregion
}
