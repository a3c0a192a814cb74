// Boot, main scene, level map, saving and the data sets, driven as the host drives them.
using System.IO;
using System.Linq;
using Data;
using Facebook.Unity;
using PriveLio;
using UnityEngine;
using Xunit;

public class MenuTests : PlayerTests
{
	static Root Data { get { return DataContainer<Root>.Data; } }

	/// <summary>Records a clear of level n the way PlaySceneHandler and ClearPopup do.</summary>
	static Level Clear( int n, int grade )
	{
		// First throws when no level has GlobalIndex n; indexes run on across themes, so in set A
		// with themes of 15 and 25 levels, n = 16 is the second theme's first level and 40 the
		// last.
		Level level = Data.themes.SelectMany( t => t.levels ).First( l => l.GlobalIndex == n );
		level.record.Cleared = true;
		level.record.Grade = grade;
		// SaveContext writes the record to the player's PlayerPrefs file, so a later Harness.Start
		// on the same file reads the clear back, as the restart tests check.
		level.SaveContext();
		// The flag and SetClearInfo are what MainScene, entered with MAIN_RESULT.PLAYSCENE, reacts
		// to; without them it shows no gauge growth or next ReadyPopup.
		GameData.IsClearData = true;
		GameData.SetClearInfo( level );
		return level;
	}

	static string Shown( Player player, StringWriter output )
	{
		// The writer is emptied first, so the returned text and any output.ToString() right after
		// hold only this Show, and a DoesNotContain cannot fail on text printed earlier.
		output.GetStringBuilder().Clear();
		player.Show();
		return output.ToString();
	}

	[Fact]
	public void AStartAfterAClearOpensMainSceneWithEverythingStarted()
	{
		StringWriter output = new StringWriter();
		// A named prefs file lets the second Harness.Start below boot on the progress the first
		// one saved.
		string prefs = Path.Combine( Path.GetTempPath(), "menu-" + System.Guid.NewGuid() + ".json" );
		Harness.Start( output, prefs );
		Clear( 1, 2 );

		// The same writer is reused; Shown clears it before reading.
		Player player = Harness.Start( output, prefs );

		Assert.Equal( "MainScene", Scene.CurrentSceneName );
		Assert.True( FB.IsInitialized );
		Assert.Equal( "A", PlayerPrefs.GetString( "DataSet" ) );
		Assert.Contains( "txtLevel=\"Level 2\"", Shown( player, output ) );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void MainSceneAfterAClearGrowsTheGaugeAndPlaysTheNextLevel()
	{
		StringWriter output = new StringWriter();
		Player player = Harness.Start( output );
		Clear( 1, 3 );
		Scene.ChangeTo( "MainScene", MAIN_RESULT.PLAYSCENE );
		// Before the wait the gauge still reads the old count; the clear's three stars are added
		// only once MainScene has had time to play its result.
		Assert.Contains( "starJamCount=\"0/20\"", Shown( player, output ) );
		Assert.DoesNotContain( "levelSceneBtn", output.ToString() );

		player.Wait( 4 );
		string shown = Shown( player, output );
		Assert.Contains( "txtLevel=\"Level 2\" starJamCount=\"3/20\"", shown );
		// The gauge width is 16 plus 4.25 per star: 16 + 4.25 * 3 = 28.75, compared to three
		// decimals.
		Assert.Equal( 16f + 4.25f * 3, Scene.CurrentScene().GetComponent<MainSceneHandler>().starJamGauge.dimensions.x, 3 );
		Assert.Contains( "ReadyPopup: level=\"Level 2\"", shown );

		player.Execute( "click ReadyPopup OnClickPlay" );
		Assert.Equal( "PlayScene", Scene.CurrentSceneName );
		Assert.Equal( 2, GameData.GetCurrentLevel().GlobalIndex );

		Scene.ChangeTo( "MainScene", MAIN_RESULT.START );
		player.Execute( "click MainScene OnClickSetting" );
		Assert.Contains( "SettingPopup", Scene.OpenPopupNames );
		// The first back closes SettingPopup; the second, on a bare MainScene, opens QuitPopup.
		player.Execute( "back" );
		player.Execute( "back" );
		Assert.Contains( "QuitPopup", Scene.OpenPopupNames );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void MainSceneAfterTheLastLevelOpensNoReadyPopup()
	{
		Player player = Harness.Start( new StringWriter() );
		Clear( 40, 1 );
		Scene.ChangeTo( "MainScene", MAIN_RESULT.PLAYSCENE );
		// Level 40 is the last of set A, so after its clear there is no next level to offer.
		player.Wait( 4 );
		// The rating and the daily reward come first; the reward, taken, asks for the next level.
		player.Execute( "back" );
		player.Execute( "back" );

		// Nothing is left open: the request for the next level finds none and opens no ReadyPopup.
		Assert.Empty( Scene.OpenPopupNames );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void MainSceneAsksForARatingAtLevelTwentyAndChecksTheDailyReward()
	{
		Player player = Harness.Start( new StringWriter() );
		Clear( 20, 1 );
		Scene.ChangeTo( "MainScene", MAIN_RESULT.START );
		player.Wait( 1 );

		Assert.Contains( "HavingFunPopup", Scene.OpenPopupNames );
		Assert.Contains( "Day7RewardPopup", Scene.OpenPopupNames );

		// Once rated, level 20 asks no more.
		PlayerPrefs.SetInt( "RATE20", 1 );
		Scene.ChangeTo( "MainScene", MAIN_RESULT.START );
		player.Wait( 1 );
		Assert.DoesNotContain( "HavingFunPopup", Scene.OpenPopupNames );
	}

	[Fact]
	public void AHiddenButtonOrALockedScreenTakesNoTap()
	{
		StringWriter output = new StringWriter();
		Player player = Harness.Start( output );
		Scene.ChangeTo( "MainScene", MAIN_RESULT.START );
		player.Execute( "click MainScene OnClickLevelScene" );
		// The button is hidden without the cheat switch, so the click is refused and the reason is
		// printed instead of a scene change.
		Assert.Contains( "MainScene OnClickLevelScene: not shown", output.ToString() );

		// The testers' switch shows it, but a scene's fade holds the screen.
		player.Execute( "pref PriveLio.Profile.EnableCheat 1" );
		Scene.ChangeTo( "MainScene", MAIN_RESULT.START );
		// The transition is started after the scene change and is still running when the click
		// comes, so the click is refused as locked and MainScene stays.
		SceneTransition.SceneAnimation( null );
		player.Execute( "click MainScene OnClickLevelScene" );
		Assert.Contains( "not shown (the screen is locked", output.ToString() );
		Assert.Equal( "MainScene", Scene.CurrentSceneName );
	}

	[Fact]
	public void LevelMapShowsStarsAndLocksAndStartsAnOpenedLevel()
	{
		StringWriter output = new StringWriter();
		Player player = Harness.Start( output );
		Clear( 1, 3 );
		player.Execute( "pref PriveLio.Profile.EnableCheat 1" );
		Scene.ChangeTo( "MainScene", MAIN_RESULT.START );
		Assert.Contains( "levelSceneBtn[btn_map]", Shown( player, output ) );

		player.Execute( "click MainScene OnClickLevelScene" );
		string shown = Shown( player, output );
		// Grade 3 on level 1 shows its third star; level 2, opened but not cleared, shows star
		// shadows; level 3 is still locked.
		Assert.Contains( "stars2[star] levelNum=\"1\"", shown );
		Assert.Contains( "starShadows2[star_shadow] levelNum=\"2\"", shown );
		Assert.Contains( "background[bt_circle] levelNum=\"3\"", shown );
		Assert.Contains( "title=\"Lemon\nHill\"", shown );
		Assert.Contains( "levelNum=\"40\" coinText=\"0\" starText=\"3\"", shown );
		LevelWidgetHandler two = Scene.CurrentScene().GetComponentsInChildren<LevelWidgetHandler>().First( w => w.GetComponentInChildren<tk2dTextMesh>().text == "2" );
		// The next level to play, level 2, is the map widget with a running tween; playing it
		// stops the tween, as checked below.
		Assert.True( Holoville.HOTween.HOTween.IsTweening( two.GetInstanceID() ) );

		// Level 3 is locked, so its click opens no ReadyPopup.
		player.Execute( "click LevelScene OnClickLevel 3" );
		Assert.Empty( Scene.OpenPopupNames );
		player.Execute( "click LevelScene OnClickStore" );
		Assert.Contains( "StorePopup", Scene.OpenPopupNames );
		player.Execute( "back" );
		// After the store closes, a back on the bare map opens QuitPopup, and the third back
		// closes it.
		player.Execute( "back" );
		Assert.Contains( "QuitPopup", Scene.OpenPopupNames );
		player.Execute( "back" );

		player.Execute( "click LevelScene OnClickLevel 2" );
		Assert.Contains( "ReadyPopup: level=\"Level 2\"", Shown( player, output ) );
		player.Execute( "click ReadyPopup OnClickPlay" );
		Assert.Equal( 2, GameData.GetCurrentLevel().GlobalIndex );
		Assert.False( Holoville.HOTween.HOTween.IsTweening( two.GetInstanceID() ) );

		Scene.ChangeTo( "LevelScene" );
		player.Execute( "click LevelScene OnClickMenu" );
		Assert.Equal( "MainScene", Scene.CurrentSceneName );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void ProgressCoinsAndStreaksAreReadBackOnTheNextStart()
	{
		StringWriter output = new StringWriter();
		string prefs = Path.Combine( Path.GetTempPath(), "menu-" + System.Guid.NewGuid() + ".json" );
		Harness.Start( output, prefs );
		Level one = Clear( 1, 3 );
		// Each change below is saved through its own SaveContext or Wallet.Save before the restart
		// reads it back.
		one.StraightFailCount = 2;
		Data.StraightWinCount = 4;
		Data.themes[1].record.IsOpened = true;
		Data.themes[1].SaveContext();
		Data.gameData.record.SpoonUnlocked = true;
		Data.gameData.SaveContext();
		Wallet.Gain( "coin", 1234, "reward" );
		Wallet.Save();

		Player player = Harness.Start( output, prefs );

		// The coin count is shown with a thousands separator: 1234 becomes "1,234".
		Assert.Contains( "txtLevel=\"Level 2\" starJamCount=\"0/20\" coinText=\"1,234\"", Shown( player, output ) );
		// Read through Data after the restart, not through one, so the value comes from the
		// reloaded set.
		Level read = Data.themes[0].levels[0];
		Assert.True( read.record.Cleared );
		Assert.Equal( 3, read.record.Grade );
		Assert.Equal( 2, read.StraightFailCount );
		Assert.Equal( 4, Data.StraightWinCount );
		Assert.True( Data.themes[1].record.IsOpened );
		Assert.True( Data.gameData.record.SpoonUnlocked );
	}

	[Fact]
	public void DataSetSwitchLoadsBAndBackToAEachWithItsOwnProgress()
	{
		StringWriter output = new StringWriter();
		Player player = Harness.Start( output );
		// Progress in A's second theme, which B does not have.
		Clear( 20, 1 );
		// RATE20 keeps HavingFunPopup from opening over MainScene before the data-set button is
		// clicked.
		PlayerPrefs.SetInt( "RATE20", 1 );
		Scene.ChangeTo( "MainScene", MAIN_RESULT.START );

		player.Execute( "click MainScene OnClickDataSet" );
		// B has one theme and progress of its own: A's clear of level 20 does not show there.
		Assert.Equal( "B", PlayerPrefs.GetString( "DataSet" ) );
		Assert.Equal( "Test Garden", Data.themes.Single().name );
		Assert.Contains( "txtLevel=\"Level 1\"", Shown( player, output ) );
		Assert.Equal( 1, GameData.GetLastClearedLevel().GlobalIndex );

		// Switching back restores A's progress, so the next level after the clear of 20 is 21.
		player.Execute( "click MainScene OnClickDataSet" );
		Assert.Equal( 40, Data.TotalLevelCount );
		Assert.Contains( "txtLevel=\"Level 21\"", Shown( player, output ) );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void DataSetAReachesEveryLevelRuleAndGatesItsSecondTheme()
	{
		StringWriter output = new StringWriter();
		Harness.Start( output );

		// These sizes give the split that GoalTests' StartLevel writes into prefs: n above 15 is
		// theme 1, level n - 16.
		Assert.Equal( new[] { 15, 25 }, Data.themes.Select( t => t.LevelCount ) );
		Assert.Same( Data.themes[1], Data.GetThemeFromIndex( 16 ) );
		Assert.Equal( 40, Data.themes[1].levels.Last().GlobalIndex );
		Assert.False( Data.themes[1].levels[0].Opened );

		// Finishing the first theme opens the second from its last level (PlaySceneHandler).
		Assert.Null( Data.themes[0].levels[14].Next );
		Assert.Same( Data.themes[1], Data.themes[0].Next );
		GameData.SetClearInfo( Data.themes[0].levels[14] );
		Assert.Same( Data.themes[1].levels[0], GameData.GetNextLevel() );
	}

	#region Components no scene uses
	[Fact]
	public void LevelItemShowsGradeNumberGateSignAndJewelBox()
	{
		Harness.Start( new StringWriter() );
		Theme theme = Data.themes[0];
		Level one = Clear( 1, 2 );
		LevelItem item = Blank.Create<LevelItem>( "item" );

		item.UpdateItem( theme, one );
		// Grade 2 lights the first two of the three stars.
		Assert.Equal( new[] { true, true, false }, item.stars.Take( 3 ).Select( s => s.gameObject.activeSelf ) );
		Assert.Equal( "1", item.number.text );
		Assert.Equal( "btn_stage_orange", item.background.spriteName );
		// Level 3 is not opened, so the item turns gray and its collider is switched off, taking
		// no tap.
		item.UpdateItem( theme, theme.levels[2] );
		Assert.Equal( "btn_stage_gray", item.background.spriteName );
		Assert.False( item.GetComponent<BoxCollider>().enabled );

		item.SetEpisodeGate( new Episode { requireStarCount = 12 } );
		Assert.Equal( "12", item.signNumber.text );
		Episode episode = theme.episodes[0];
		item.SetEpisodeSign( episode );
		Assert.False( item.sign.gameObject.activeSelf );

		// The jewel box shows for level 15 of this episode and is hidden for level 1.
		item.SetJewelBox( episode, theme.levels[14] );
		Assert.True( item.jewelBox.activeSelf );
		item.SetJewelBox( episode, one );
		Assert.False( item.jewelBox.activeSelf );
	}

	[Fact]
	public void ThemeAreaWithTooFewLevelsShowsComingSoon()
	{
		Harness.Start( new StringWriter() );
		ThemeArea area = Blank.Create<ThemeArea>( "area" );

		area.UpdateArea( Data.themes[0] );

		// The locked sprite, the coming-soon marker and the disabled collider together leave the
		// area untappable.
		Assert.Equal( "btn_episode_locked", area.GetComponent<tk2dSprite>().spriteName );
		Assert.True( area.comingSoon.activeSelf );
		Assert.False( area.GetComponent<BoxCollider>().enabled );
	}

	[Fact]
	public void AreaTitleNamesTheThemeAndItsIcon()
	{
		Harness.Start( new StringWriter() );
		AreaTitle title = Blank.Create<AreaTitle>( "title" );

		title.UpdateTitle( Data.themes[1], 0 );

		Assert.Equal( "icon_lemonhill", title.icon.spriteName );
		Assert.Equal( "Lemon Hill 1", title.Title );
	}

	[Fact]
	public void ThemeOpensByStarsOrCoinsOrItsWalletItem()
	{
		Harness.Start( new StringWriter() );
		Theme second = Data.themes[1];
		Assert.False( second.IsEnterable() );
		Assert.Null( Data.GetThemeThatReadyToEnter() );

		// Grade 2 on each of the 15 first-theme levels gives 30 stars, enough for the second theme
		// to be ready.
		foreach( Level level in Data.themes[0].levels ) level.record.Grade = 2;
		Assert.Same( second, Data.GetThemeThatReadyToEnter() );

		// A coin need is checked before the stars.
		int need = second.requireCoinCount;
		// The coin need is raised only inside the try; the finally puts the old value back, so the
		// change does not outlive this test even when an assert fails.
		second.requireCoinCount = 100;
		try
		{
			Assert.False( second.IsReadyForOpen() );
			// One wallet item named by the theme's id makes the theme ready despite the unmet coin
			// need.
			Wallet.Gain( second.id, 1, "buy" );
			Assert.True( second.IsReadyForOpen() );
		}
		finally
		{
			second.requireCoinCount = need;
		}
	}
	#endregion
}
