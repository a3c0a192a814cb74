/*
 * Drives a scripted player through the game's popups and checks window text, the open-popup stack,
 * wallet counts and the saved record. Most tests seed a fresh save with StartSaved, start the
 * harness on that file and send click and back commands through player.Execute. Restart reopens
 * the same file to show what persisted. Scene, Wallet, DataContainer and PlayerPrefs are static,
 * so the helpers read whichever player was started last. Popups() lists names newest first; for
 * example, BuyPopup opened from ReadyPopup reads "BuyPopup,ReadyPopup".
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using PriveLio;
using UnityEngine;
using Xunit;

public class PopupTests : PlayerTests
{
	/// <summary>
	/// xUnit builds a new instance for each test, so one writer is shared only by the players
	/// started within one test.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	#region Helpers
	/// <summary>A player who cleared up to level index `level` of theme `theme` before, with what `save` stored, started again.</summary>
	Player StartSaved( int theme, int level, Action save = null )
	{
		// A GUID-named temp file per call keeps saved state from leaking between tests; Restart
		// reuses PlayerPrefs.FilePath, so it must come after a StartSaved.
		PlayerPrefs.FilePath = Path.Combine( Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json" );
		PlayerPrefs.SetString( "CLEARFIRSTLEVEL", "CLEAR" );
		PlayerPrefs.SetInt( "LATESTTHEME.A", theme );
		// Shown level numbers are one-based. A cleared index of 6 makes Play open index 7, which
		// the ready popup shows as "Level 8".
		PlayerPrefs.SetInt( "LATESTLEVEL.A", level );
		// Runs after the progress keys are set and before Save, so whatever it writes to
		// PlayerPrefs is in the file the harness loads.
		if( save != null ) save();
		PlayerPrefs.Save();
		Player player = Harness.Start( output, PlayerPrefs.FilePath );
		player.Wait( 3 );
		return player;
	}

	/// <summary>The player quits and starts again on the same file.</summary>
	Player Restart( Player player )
	{
		// Shuts the old player down before a second one opens the same file.
		player.Shutdown();
		player = Harness.Start( output, PlayerPrefs.FilePath );
		player.Wait( 3 );
		return player;
	}

	static T Window<T>( string name ) where T : Component
	{
		// First throws if no window has that name, and GetComponent gives null if the window lacks
		// T.
		return Scene.Windows.First( w => w.name == name ).GetComponent<T>();
	}

	static string Popups()
	{
		// Returns an empty string when no popup is open, which several tests assert.
		return string.Join( ",", Scene.OpenPopupNames );
	}

	static Data.Level Level( int theme, int index )
	{
		return DataContainer<Data.Root>.Data.themes[theme].levels[index];
	}

	static Data.PlayerRecord Record
	{
		// Read live each time, so tests can set fields before a click and assert on them after.
		get { return DataContainer<Data.Root>.Data.gameData.record; }
	}
	#endregion

	#region Jobs
	[Fact]
	public void ReadyPopupTogglesBoostersInStockAndPlaySpendsThem()
	{
		// Seeds two line boosters, which count[0] displays.
		Player player = StartSaved( 0, 6, () => Wallet.Gain( "ready_line", 2, "reward" ) );
		player.Execute( "click MainScene OnClickPlay" );
		ReadyPopupHandler ready = Window<ReadyPopupHandler>( "ReadyPopup" );
		Assert.Equal( "Level 8", ready.level.text );
		Assert.Equal( "2", ready.count[0].text );

		player.Execute( "click ReadyPopup OnClickLineBreaker" );
		Assert.True( ready.check[0].activeSelf );
		// Plus-moves is out of stock, so the click opens BuyPopup above ReadyPopup instead of
		// toggling. Back closes only that top popup.
		player.Execute( "click ReadyPopup OnClickPlusMoves" );
		Assert.Equal( "BuyPopup,ReadyPopup", Popups() );
		player.Execute( "back" );
		player.Execute( "click ReadyPopup OnClickPlay" );

		Assert.Equal( "PlayScene", Scene.CurrentSceneName );
		// Only the selected line booster is spent on Play: 2 becomes 1, and plus-moves stays at 0.
		Assert.Equal( 1, Wallet.GetItemCount( "ready_line" ) );
		Assert.Equal( 0, Wallet.GetItemCount( "ready_plusmove" ) );
	}

	[Fact]
	public void BuyPopupSellsThePackForItsPriceOrOpensTheStore()
	{
		Player player = StartSaved( 0, 6, () => Wallet.Gain( "coin", 250, "reward" ) );
		player.Execute( "click MainScene OnClickPlay" );
		player.Execute( "click ReadyPopup OnClickPlusMoves" );
		BuyPopupHandler buy = Window<BuyPopupHandler>( "BuyPopup" );
		Assert.Equal( "x 3", buy.itemCount.text );
		Assert.Equal( "200", buy.price.text );

		player.Execute( "click BuyPopup OnClickBuy" );
		// The wait lets the coin deduction land: 250 minus the 200 price leaves 50.
		player.Wait( 1 );
		Assert.Equal( "ReadyPopup", Popups() );
		Assert.Equal( 50, Wallet.GetItemCount( "coin" ) );
		Assert.Equal( 3, Wallet.GetItemCount( "ready_plusmove" ) );
		Assert.Equal( "3", Window<ReadyPopupHandler>( "ReadyPopup" ).count[1].text );

		player.Execute( "click ReadyPopup OnClickColorChange" );
		// 50 coins cannot cover this pack, so Buy stacks StorePopup instead, and closing without
		// buying leaves coins and stock unchanged.
		player.Execute( "click BuyPopup OnClickBuy" );
		Assert.Equal( "StorePopup,BuyPopup,ReadyPopup", Popups() );
		player.Execute( "back" );
		player.Execute( "click BuyPopup OnClickClose" );
		Assert.Equal( "ReadyPopup", Popups() );
		Assert.Equal( 50, Wallet.GetItemCount( "coin" ) );
		Assert.Equal( 0, Wallet.GetItemCount( "ready_colorchange" ) );
	}

	[Fact]
	public void StorePopupGrantsNothingBillingRefuses()
	{
		Player player = StartSaved( 0, 6, () => Wallet.Gain( "coin", 30, "reward" ) );
		Scene.ShowPopup( "StorePopup" );
		Assert.Equal( "30", Window<StorePopupHandler>( "StorePopup" ).coinInfo.coinText.text );

		player.Execute( "click StorePopup OnClickStoreItem coin1" );
		player.Execute( "click StorePopup OnClickAdfree adfree" );
		player.Execute( "click StorePopup OnClickRestore" );
		// Each store action must leave the scene unlocked and grant nothing: coins stay 30 and no
		// adfree item or flag appears.
		Assert.False( Scene.IsLocked );
		Assert.Equal( 30, Wallet.GetItemCount( "coin" ) );
		Assert.Null( Wallet.Get( "adfree" ) );
		Assert.False( Record.PurchaseAdfree );
		Assert.True( Window<StorePopupHandler>( "StorePopup" ).bankItems[5].activeSelf );
		player.Execute( "back" );

		Record.PurchaseAdfree = true;
		// The popup is reopened so it reads the changed flag; bankItems[5] is hidden once adfree
		// is recorded.
		Scene.ShowPopup( "StorePopup" );
		Assert.False( Window<StorePopupHandler>( "StorePopup" ).bankItems[5].activeSelf );
	}

	[Fact]
	public void ContinuePopupWithTooFewCoinsOpensTheStore()
	{
		// Started without a file path, so no seeded save is involved.
		Player player = Harness.Start( output );
		player.Wait( 3 );
		Wallet.Gain( "coin", 99, "reward" );
		// Forces a level failure, which brings up ContinuePopup; 99 coins is too few, so Continue
		// opens the store and spends nothing.
		JMFUtils.GM.ExecuteFail();
		player.Wait( 2 );
		player.Execute( "click ContinuePopup OnClickContinue" );
		player.Wait( 2 );
		Assert.Equal( "StorePopup,ContinuePopup", Popups() );
		Assert.Equal( 99, Wallet.GetItemCount( "coin" ) );
	}

	[Fact]
	public void StarJamChestOpensAndClaimsTwentyStars()
	{
		Player player = StartSaved( 0, 6 );
		Record.StarJamCount = 20;
		player.Execute( "click MainScene OnClickStarJam" );
		StarJamPopupHandler jam = Window<StarJamPopupHandler>( "StarJamPopup" );
		Assert.Equal( "Open", jam.txtButton.text );

		// With exactly 20 stars, the first OK opens the chest and relabels the button; the second
		// OK claims.
		player.Execute( "click StarJamPopup OnClickOK" );
		Assert.Equal( "Claim", jam.txtButton.text );
		// Totals the amounts of every chest item titled "Coin", so the check holds whatever the
		// chest rolls.
		int coins = jam.items.Where( i => i.transform.Find( "title" ).GetComponent<tk2dTextMesh>().text == "Coin" )
			.Sum( i => int.Parse( i.transform.Find( "text" ).GetComponent<tk2dTextMesh>().text ) );
		player.Execute( "click StarJamPopup OnClickOK" );
		player.Wait( 3 );

		Assert.Equal( "ReadyPopup", Popups() );
		Assert.Equal( coins, Wallet.GetItemCount( "coin" ) );
		Assert.Equal( 1, Wallet.GetItemCount( "ready_line" ) );
		// Claiming takes all 20 stars and counts one opened chest.
		Assert.Equal( 0, Record.StarJamCount );
		Assert.Equal( 1, Record.AccumulateStarJam );
		MainSceneHandler main = Window<MainSceneHandler>( "MainScene" );
		Assert.Equal( "0/20", main.starJamCount.text );
		Assert.Equal( coins.ToString(), main.coinInfo.coinText.text );
	}

	[Fact]
	public void DailyRewardGrantsTheDayOnceADay()
	{
		// An install date two days back makes the day-one reward due on start.
		Player player = StartSaved( 0, 0, () => PlayerPrefs.SetString( "PriveLio.Profile.InstallDate", DateTime.Now.AddDays( -2 ).ToString( "o" ) ) );
		Assert.Equal( "Day7RewardPopup", Popups() );
		Assert.Equal( "+10", Window<Day7RewardPopupHandler>( "Day7RewardPopup" ).txtReward.text );

		player.Execute( "click Day7RewardPopup OnClickClaim" );
		Assert.Equal( "ReadyPopup", Popups() );
		Assert.Equal( "10", Window<MainSceneHandler>( "MainScene" ).coinInfo.coinText.text );

		player = Restart( player );
		// Restarting on the same day shows nothing and keeps the 10 coins.
		Assert.Equal( "", Popups() );
		Assert.Equal( 10, Wallet.GetItemCount( "coin" ) );

		// Moving the last claim to just over a day ago makes day 2 due. Back also claims it,
		// taking coins from 10 to 30.
		PlayerPrefs.SetString( "REWARD_TODAY", DateTime.Now.AddDays( -1 ).AddMinutes( -1 ).ToString( "o" ) );
		player = Restart( player );
		Assert.Equal( "Day 2", Window<Day7RewardPopupHandler>( "Day7RewardPopup" ).txtDay.text );
		player.Execute( "back" );
		Assert.Equal( 30, Wallet.GetItemCount( "coin" ) );
	}

	[Fact]
	public void SettingsAreKeptAndHowToPlayTurnsFivePages()
	{
		Player player = StartSaved( 0, 0 );
		// Taken before the click so the assert checks that exactly one feedback request was added.
		int feedback = BMCommon.Share.Requests.Count;
		player.Execute( "click MainScene OnClickSetting" );
		player.Execute( "click SettingPopup OnClickBGM" );
		player.Execute( "click SettingPopup OnClickNoti" );
		player.Execute( "click SettingPopup OnClickFeedback" );
		Assert.Equal( feedback + 1, BMCommon.Share.Requests.Count );

		player.Execute( "click SettingPopup OnClickHowToPlay" );
		HowToPlayPopupHandler howTo = Window<HowToPlayPopupHandler>( "HowToPlayPopup" );
		// Four nexts move from page 0 to page 4, and prev returns to 3. One more next reaches the
		// last page, where the button reads Close, and the next click closes the guide.
		for( int i = 0; i < 4; i++ ) player.Execute( "click HowToPlayPopup OnClick nextBtn" );
		player.Execute( "click HowToPlayPopup OnClick prevBtn" );
		Assert.Equal( 3, howTo.scrollPage.PageIndex );
		player.Execute( "click HowToPlayPopup OnClick nextBtn" );
		Assert.Equal( "Close", howTo.nextBtn.transform.Find( "text" ).GetComponent<tk2dTextMesh>().text );
		player.Execute( "click HowToPlayPopup OnClick nextBtn" );
		Assert.Equal( "SettingPopup", Popups() );

		// After restart, the toggled BGM and notification settings stay off, while untouched SFX
		// stays on, and the BGM toggle shows the saved state.
		player = Restart( player );
		player.Execute( "click MainScene OnClickSetting" );
		Assert.False( BMSoundHelper.EnableBGM );
		Assert.True( BMSoundHelper.EnableSFX );
		Assert.False( JPMAlarm.ReceiveNoti );
		Assert.False( Window<SettingPopupHandler>( "SettingPopup" ).transform.Find( "bgm" ).GetComponent<tk2dUIToggleButton>().IsOn );
	}

	[Fact]
	public void RatePromptLeadsToThankyou()
	{
		Player player = StartSaved( 1, 4 );
		// Cleared index 4 of theme 1 stacks the rate prompt above the daily reward; each must be
		// answered in turn.
		Assert.Equal( "HavingFunPopup,Day7RewardPopup", Popups() );
		player.Execute( "click HavingFunPopup OnClickLoveIt" );
		player.Execute( "click Day7RewardPopup OnClickClaim" );
		player.Execute( "click RateUsPopup OnClickSure" );
		Assert.Equal( "ThankyouPopup", Popups() );
		player.Execute( "click ThankyouPopup OnClickOK" );

		// Both flags are stored as 1 once the prompt is answered and the thank-you is dismissed.
		Assert.Equal( 1, PlayerPrefs.GetInt( "RATE20" ) );
		Assert.Equal( 1, PlayerPrefs.GetInt( "THANKYOU" ) );
	}

	[Fact]
	public void QuitAndSorryPopupsAnswerTheirButtons()
	{
		// A saved StraightFailCount for the level Play opens turns the ready popup into a video
		// offer.
		Player player = StartSaved( 0, 6, () => PlayerPrefs.SetString( "Data.A.Level.8", "{\"StraightFailCount\":1}" ) );
		player.Execute( "click MainScene OnClickPlay" );
		player.Execute( "network off" );
		player.Execute( "click ReadyPopup OnClickShowVideo" );
		// With the network off, the video request fails into SorryPopup.
		Assert.Equal( "SorryPopup,ReadyPopup", Popups() );
		player.Execute( "back" );
		// Two backs close Sorry and then Ready. A third back on the bare main scene asks to quit,
		// and Close followed by back brings it up again.
		player.Execute( "back" );
		Assert.Equal( "", Popups() );

		player.Execute( "back" );
		Assert.Equal( "QuitPopup", Popups() );
		player.Execute( "click QuitPopup OnClickClose" );
		player.Execute( "back" );
		player.Execute( "click QuitPopup OnClickQuit" );
		Assert.True( player.Quit );
	}
	#endregion

	#region Rules
	[Fact]
	public void VideoOfferAfterAFailureGivesAFreeBooster()
	{
		Player player = StartSaved( 0, 6, () => PlayerPrefs.SetString( "Data.A.Level.8", "{\"StraightFailCount\":1}" ) );
		player.Execute( "click MainScene OnClickPlay" );
		ReadyPopupHandler ready = Window<ReadyPopupHandler>( "ReadyPopup" );
		// Play stays hidden and the reward panel shows until the video is watched.
		Assert.False( ready.playButton.activeSelf );
		Assert.True( ready.rewardParent.activeSelf );

		player.Execute( "click ReadyPopup OnClickShowVideo" );
		player.Wait( 1 );
		Assert.Equal( "RewardGiftPopup,ReadyPopup", Popups() );
		player.Execute( "click RewardGiftPopup OnCloseRewardGiftPopup" );
		Assert.True( ready.playButton.activeSelf );
		// Closing the gift reveals Play with exactly one of the first three boosters selected for
		// free.
		Assert.Equal( 1, ready.check.Take( 3 ).Count( c => c.activeSelf ) );
		player.Execute( "click ReadyPopup OnClickPlay" );
		Assert.Equal( "PlayScene", Scene.CurrentSceneName );
	}

	[Fact]
	public void BoostersAreSwitchedOffBelowLevelSeven()
	{
		Player player = StartSaved( 0, 6 );
		// The level data is passed straight to the popup. Index 5 ("Level 6") shows every booster
		// switched off and no tutorial, while index 6 unlocks both.
		Scene.ShowPopup( "ReadyPopup", Level( 0, 5 ) );
		ReadyPopupHandler ready = Window<ReadyPopupHandler>( "ReadyPopup" );
		player.Wait( 1 );
		Assert.Equal( "Level 6", ready.level.text );
		Assert.All( ready.itemsOn.Take( 3 ), g => Assert.False( g.activeSelf ) );
		Assert.All( ready.itemsOff.Take( 3 ), g => Assert.True( g.activeSelf ) );
		Assert.False( ready.tutorial.activeSelf );
		player.Execute( "back" );

		Scene.ShowPopup( "ReadyPopup", Level( 0, 6 ) );
		ready = Window<ReadyPopupHandler>( "ReadyPopup" );
		player.Wait( 1 );
		Assert.All( ready.itemsOn.Take( 3 ), g => Assert.True( g.activeSelf ) );
		Assert.All( ready.itemsOff.Take( 3 ), g => Assert.False( g.activeSelf ) );
		Assert.True( ready.tutorial.activeSelf );
	}

	[Fact]
	public void CoinsLeaveTheWalletExactlyWhenTheCoinLands()
	{
		Player player = StartSaved( 0, 6, () => Wallet.Gain( "coin", 200, "reward" ) );
		player.Execute( "click MainScene OnClickPlay" );
		player.Execute( "click ReadyPopup OnClickLineBreaker" );
		// Calls the handler directly rather than through Execute. Stock is granted at once, but
		// the 200 coins leave only after the wait, when the coin animation lands.
		Scene.Windows.First( w => w.name == "BuyPopup" ).SendMessage( "OnClickBuy", null );
		Assert.Equal( 200, Wallet.GetItemCount( "coin" ) );
		Assert.Equal( 3, Wallet.GetItemCount( "ready_line" ) );
		player.Wait( 1 );
		Assert.Equal( 0, Wallet.GetItemCount( "coin" ) );
		Assert.Equal( "ReadyPopup", Popups() );

		// Both the spent coins and the three boosters survive a restart.
		player = Restart( player );
		Assert.Equal( 0, Wallet.GetItemCount( "coin" ) );
		Assert.Equal( 3, Wallet.GetItemCount( "ready_line" ) );
	}

	[Fact]
	public void StarJamNeedsTwentyStarsAndTakesTwenty()
	{
		Player player = StartSaved( 0, 6 );
		// With 19 stars, the button reads OK and clicking it just closes the popup without
		// spending.
		Record.StarJamCount = 19;
		player.Execute( "click MainScene OnClickStarJam" );
		Assert.Equal( "OK", Window<StarJamPopupHandler>( "StarJamPopup" ).txtButton.text );
		player.Execute( "click StarJamPopup OnClickOK" );
		Assert.Equal( "", Popups() );
		Assert.Equal( 19, Record.StarJamCount );

		Record.StarJamCount = 45;
		Record.AccumulateStarJam = 1;
		player.Execute( "click MainScene OnClickStarJam" );
		player.Execute( "click StarJamPopup OnClickOK" );
		// Going back after opening still claims: 45 minus 20 leaves 25, and the second chest adds
		// one spoon.
		player.Execute( "back" );
		player.Wait( 3 );
		Assert.Equal( 25, Record.StarJamCount );
		Assert.Equal( 2, Record.AccumulateStarJam );
		Assert.Equal( 1, Wallet.GetItemCount( "spoon" ) );
	}

	[Fact]
	public void RatePromptShowsOnceAtLevelTwenty()
	{
		// Cleared index 3 of theme 1 does not prompt.
		Player player = StartSaved( 1, 3 );
		Assert.DoesNotContain( "HavingFunPopup", Popups() );

		player = StartSaved( 1, 4 );
		player.Execute( "click HavingFunPopup OnClickNotReally" );
		player.Execute( "click Day7RewardPopup OnClickClaim" );
		// Answering "not really" routes through the feedback form to the same thank-you popup.
		player.Execute( "click SendFeedbackPopup OnClickSend" );
		Assert.Equal( "ThankyouPopup", Popups() );
		player.Execute( "back" );

		// A stored THANKYOU flag suppresses the prompt even at the prompting level.
		player = StartSaved( 1, 4, () => PlayerPrefs.SetInt( "THANKYOU", 1 ) );
		Assert.DoesNotContain( "HavingFunPopup", Popups() );
		player = StartSaved( 1, 4 );
		player.Execute( "back" );
		// Dismissing with back still marks it shown, so restarting on that file does not prompt
		// again.
		player = Restart( player );
		Assert.DoesNotContain( "HavingFunPopup", Popups() );
	}
	#endregion
}
