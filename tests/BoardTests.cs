/*
 * Tests drive the board game through a Player that takes text commands (click, drag, tap, back)
 * and simulated pointer input, then check state on GM, wallet counts, open popups and label texts.
 * Each test starts a new host with Harness.Start, either in level 1 with the tutorial closed or in
 * a chosen level entered through Scene.ChangeTo. Chain and Grow search the live board for a
 * same-coloured path, and Drag turns it into one drag command. Several tests overwrite pieces with
 * ResetPiece or Piece.Reset to set up a known board first, and JMFRelay events are hooked to count
 * combos, score changes and shuffles. Every test ends by asserting that PlayerLoop.Errors is
 * empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Data;
using PriveLio;
using UnityEngine;
using Xunit;

/// <summary>The board engine's jobs, played through the host's player on level 1 (or a level entered as MainScene does).</summary>
public class BoardTests : PlayerTests
{
	/// <summary>
	/// Re-read from JMFUtils.GM on every access rather than held, so it follows whichever manager
	/// the host has at that moment.
	/// </summary>
	static GameManager GM { get { return JMFUtils.GM; } }

	/// <summary>A new player in level 1 with the tutorial tapped away.</summary>
	static Player StartLevelOne()
	{
		Player player = Harness.Start( new StringWriter() );
		// After three seconds the tutorial overlay is up (TutorialHoldsTheBoardUntilTappedAway
		// checks this); drags spend no move until it is closed.
		player.Wait( 3 );
		player.Execute( "click TutorialOverlay OnClickClose" );
		return player;
	}

	/// <summary>Enters the level as MainScene's ReadyPopup does, and waits for play.</summary>
	static Player StartLevel( int globalIndex )
	{
		Player player = Harness.Start( new StringWriter() );
		// globalIndex is 1-based over every theme's levels laid end to end in order, so 15 picks
		// the fifteenth level of that flat list, whatever theme it belongs to.
		Scene.ChangeTo( "PlayScene", DataContainer<Root>.Data.themes.SelectMany( t => t.levels ).ElementAt( globalIndex - 1 ) );
		player.Wait( 3 );
		return player;
	}

	/// <summary>A path of up to max same-coloured neighbours on the board, starting where first allows.</summary>
	static List<Board> Chain( int max, System.Func<Board, bool> first = null )
	{
		// Depth-first search from each matchable start cell that first accepts. best is shared
		// across starts, so the result is the longest path found: max cells when such a path
		// exists, shorter otherwise, and empty when no cell is matchable.
		List<Board> best = new List<Board>();
		foreach( Board start in GM.Boards.Where( b => b.IsMatchable && ( first == null || first( b ) ) ) )
		{
			Grow( new List<Board> { start }, max, best );
			// Once a full-length path is in hand, no further starts are tried.
			if( best.Count >= max ) break;
		}
		return best;
	}

	static void Grow( List<Board> path, int max, List<Board> best )
	{
		// best gets a copy, not the list itself, because path keeps changing as the search
		// backtracks.
		if( path.Count > best.Count ) { best.Clear(); best.AddRange( path ); }
		if( best.Count >= max ) return;
		Board end = path[path.Count - 1];
		// Only same-coloured matchable neighbours not already on the path extend it, so no cell
		// repeats; ToList fixes the candidates before path changes inside the loop. With max 3,
		// start A, same-coloured neighbour B and B's same-coloured neighbour C give [A], then
		// [A,B], then [A,B,C], and the search unwinds.
		foreach( Board n in end.Neighbours.Where( n => n.IsMatchable && n.ColorIndex == end.ColorIndex && !path.Contains( n ) ).ToList() )
		{
			path.Add( n );
			Grow( path, max, best );
			// Backtracks, so the next neighbour is tried from the same end cell.
			path.RemoveAt( path.Count - 1 );
			if( best.Count >= max ) return;
		}
	}

	static void Drag( Player player, IEnumerable<Board> cells )
	{
		// The cells become one command in path order, for example "drag 0,1 1,1 2,1" for three
		// cells of row 1.
		player.Execute( "drag " + string.Join( " ", cells.Select( b => b.X + "," + b.Y ) ) );
	}

	static string Colours()
	{
		// A fingerprint of the whole board in GM.Boards order: each cell's colour index followed
		// by its piece definition's type name, or nothing when it has none. Equal strings before
		// and after mean no cell changed colour or piece kind.
		return string.Concat( GM.Boards.Select( b => b.ColorIndex + ( b.PD == null ? "" : b.PD.GetType().Name ) ) );
	}

	static string Text( string window, string name )
	{
		GameObject root = Scene.Windows.First( w => w.name == window );
		// Searches inactive children too and takes the first text mesh with that object name;
		// First throws, failing the test, if the window or the name is absent.
		return root.GetComponentsInChildren<tk2dTextMesh>( true ).First( t => t.gameObject.name == name ).text;
	}

	[Fact]
	public void DragOfThreeSpendsAMoveAndScoresAWrongDragNothing()
	{
		Player player = StartLevelOne();
		string before = Colours();

		// Two of a colour, then onto another colour: nothing happens and no move is spent.
		Board a = GM.Boards.First( b => b.Neighbours.Any( n => n.ColorIndex == b.ColorIndex ) );
		// a is the first cell with a same-coloured neighbour, so a, same is a valid start for the
		// broken three-cell drag.
		Board same = a.Neighbours.First( n => n.ColorIndex == a.ColorIndex );
		Board other = same.Neighbours.First( n => n != a && n.ColorIndex != a.ColorIndex );
		Drag( player, new[] { a, same, other } );
		// Two cells alone are too short to count as a chain.
		Drag( player, new[] { a, same } );
		Assert.Equal( before, Colours() );
		Assert.Equal( 0, GM.Moves );

		// Starts at -1 so that the assertion fails if OnFinishCombo never fires.
		int combo = -1;
		JMFRelay.OnFinishCombo += c => combo = c;
		Drag( player, Chain( 3 ) );
		Assert.Equal( 1, GM.Moves );
		Assert.Equal( 3, combo );
		// Three pieces at 20 points each; the score label checked below shows the same 60.
		Assert.Equal( 3 * 20, GM.Score );
		// The moves label reads 19 after the single move that the chain spent.
		Assert.Equal( "19", Text( "PlayOverlay", "textMesh" ) );
		Assert.Equal( "60", Text( "PlayOverlay", "scoreLabel" ) );
		// The cleared cells are refilled before the test goes on.
		Assert.All( GM.Boards, b => Assert.True( b.IsFilled ) );

		// A square from the top row: the fruit that falls into its first cell lands and, still bouncing,
		// falls on into the last one; it rests only once it is there.
		Board[] square = { GM[0, 8], GM[1, 8], GM[1, 7], GM[0, 7] };
		// Gives all four cells the same colour, so that the square drag is a valid chain.
		foreach( Board b in square ) b.ResetPiece( GM.GetPieceType<NormalPiece>(), 0 );
		GamePiece fallen = GM[0, 8].Piece;
		foreach( Board b in square )
		{
			// The pointer rests three frame steps on each cell and presses only on the first, so
			// every cell joins one drag before Lift ends it.
			Input.MovePointer( b.Position );
			if( b == square[0] ) Input.Press();
			player.Wait( Player.FrameStep * 3 );
		}
		Input.Lift();
		// Over 30 frames, the piece must be gone, still moving, or exactly on its owner's
		// position: it may never be stable anywhere else.
		for( int frame = 0; frame < 30; frame++ )
		{
			player.Wait( Player.FrameStep );
			Assert.True( fallen.GO == null || !fallen.IsStable || fallen.Position == fallen.Owner.Position, "frame " + frame );
		}
		// The piece ends owned by the square's last cell, (0,7).
		Assert.Equal( GM[0, 7], fallen.Owner );
		Assert.Empty( PlayerLoop.Errors );
	}

	/// <summary>Three cells of row 0 made one colour, holding the given pieces, dragged left to right.</summary>
	static int FireRow( Player player, params PieceDefinition[] pieces )
	{
		// Counts OnChangeScore events rather than score totals;
		// LongChainsMakeSpecialsAndSpecialsClearLines compares these counts with cell counts.
		int scores = 0;
		System.Action<long> count = s => scores++;
		// Turns any special left from an earlier row back into a normal piece of its own colour,
		// so only the pieces placed here fire.
		foreach( Board b in GM.Boards.Where( b => b.IsFilled && b.Piece.IsSpecialPiece() ) ) b.ResetPiece( GM.GetPieceType<NormalPiece>(), b.ColorIndex );
		// Cells 0 to n-1 of row 0 get the given pieces, all in colour 0, so the left-to-right drag
		// is a valid chain.
		for( int x = 0; x < pieces.Length; x++ ) GM[x, 0].ResetPiece( pieces[x], 0 );
		JMFRelay.OnChangeScore += count;
		Drag( player, Enumerable.Range( 0, pieces.Length ).Select( x => GM[x, 0] ) );
		// Waits for the clear and any cascade before the counter is unhooked; unhooking keeps
		// later FireRow calls from adding to this count.
		player.Wait( 3 );
		JMFRelay.OnChangeScore -= count;
		return scores;
	}

	[Fact]
	public void LongChainsMakeSpecialsAndSpecialsClearLines()
	{
		// Level 30's 3500 keeps play going through all of it.
		Player player = StartLevel( 30 );
		// A six-cell chain leaves exactly one line piece, either horizontal or vertical.
		Drag( player, Chain( 6 ) );
		Assert.Single( GM.Boards, b => b.PD is HorizontalPiece || b.PD is VerticalPiece );
		List<Board> row = Enumerable.Range( 0, 9 ).Select( x => GM[x, 5] ).ToList();
		// All nine cells of row 5 become colour-0 normal pieces, so the row drag is a nine-cell
		// chain; it yields exactly one cross piece.
		foreach( Board b in row ) b.Piece.Reset( GM.GetPieceType<NormalPiece>(), 0, -1 );
		Drag( player, row );
		Assert.Single( GM.Boards, b => b.PD is CrossPiece );
		// Once the cross is in place, IsCreateSpecial is false again.
		Assert.False( GM.IsCreateSpecial );

		// The preview lights the column a vertical piece at the chain's end will clear.
		NormalPiece fruit = GM.GetPieceType<NormalPiece>();
		VerticalPiece vertical = GM.GetPieceType<VerticalPiece>();
		HorizontalPiece horizontal = GM.GetPieceType<HorizontalPiece>();
		GM[0, 1].ResetPiece( fruit, 0 );
		GM[1, 1].ResetPiece( vertical, 0 );
		Input.MovePointer( GM[0, 1].Position );
		// The pointer is pressed on (0,1) and moved onto the vertical piece at (1,1) without
		// lifting, so the preview is read mid-drag: the top cell of column 1 is tinted, the top
		// cell of column 2 is not.
		Input.Press();
		player.Wait( 0.1f );
		Input.MovePointer( GM[1, 1].Position );
		player.Wait( 0.1f );
		Assert.NotEqual( Color.white, GM[1, 8].Piece.material.color );
		Assert.Equal( Color.white, GM[2, 8].Piece.material.color );
		// The wait lets the board settle before the FireRow calls.
		Input.Lift();
		player.Wait( 2 );

		// A line clears its column, two lines a cross, three the rows and columns around, four the board.
		int line = FireRow( player, fruit, fruit, vertical );
		// The vertical piece at x = 2 clears its column: the three dragged cells plus that
		// column's eight other cells give at least 11. The ranges 11 to 16, 17 to 38, 39 to 80 and
		// 81 up do not overlap, so each combination is told apart from the smaller one; 81 is
		// every cell of the nine by nine board.
		Assert.InRange( line, 3 + 8, 16 );
		int cross = FireRow( player, fruit, horizontal, vertical );
		Assert.InRange( cross, 17, 38 );
		int triple = FireRow( player, horizontal, vertical, horizontal );
		Assert.InRange( triple, 39, 80 );
		int all = FireRow( player, horizontal, vertical, horizontal, vertical );
		Assert.True( all >= 81, "board: " + all );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void HintShowsTheLongestChainAndADeadBoardIsShuffled()
	{
		Player player = StartLevelOne();
		// suggestionTimer plus half a second gives the hint time to appear.
		player.Wait( GM.suggestionTimer + 0.5f );
		// At least three cells are hinted, all in the colour of the first one.
		Assert.True( GM.HintBoards.Count >= 3 );
		Assert.All( GM.HintBoards, b => Assert.Equal( GM.HintBoards[0].ColorIndex, b.ColorIndex ) );

		// Four colours in a 2x2 pattern leave no two same neighbours: no chain, so a shuffle.
		int shuffles = 0;
		System.Action shuffled = () => shuffles++;
		JMFRelay.OnShuffle += shuffled;
		// Colour is X % 2 + 2 * (Y % 2): (0,0) gets 0, (1,0) gets 1, (0,1) gets 2 and (1,1) gets
		// 3. Any cell one step away, diagonals included, differs in X or Y parity and so has
		// another colour.
		foreach( Board b in GM.Boards ) b.Piece.Reset( b.PD, b.X % 2 + 2 * ( b.Y % 2 ), -1 );
		player.Wait( 2 );
		JMFRelay.OnShuffle -= shuffled;
		// Exactly one shuffle happens; afterwards the game is in PLAY again, and a three-cell
		// chain exists and spends a move.
		Assert.Equal( 1, shuffles );
		Assert.Equal( JMF_GAMESTATE.PLAY, GM.State );
		Drag( player, Chain( 3 ) );
		Assert.Equal( 1, GM.Moves );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void ClearShowsStarsAndMainSceneTheNextLevel()
	{
		Player player = StartLevelOne();
		// The first star lights at the level's first target, not before.
		GameObject star = Scene.Windows.First( w => w.name == "PlayOverlay" ).transform.Find( "stars0" ).gameObject;
		while( GM.Score + 60 < GM.CurrentLevel.scoreToReach[0] ) Drag( player, Chain( 3 ) );
		// Chains of three scored 60 each in the first test, so the loop above stops once one more
		// chain could reach the first target. The star is checked against the score on whichever
		// side of the target the score ended.
		Assert.Equal( GM.Score >= GM.CurrentLevel.scoreToReach[0], star.activeSelf );
		while( GM.State == JMF_GAMESTATE.PLAY ) Drag( player, Chain( 9 ) );
		// Nine-cell chains are dragged until play leaves PLAY, and the state must then be BONUS.
		Assert.True( star.activeSelf );
		Assert.Equal( JMF_GAMESTATE.BONUS, GM.State );
		// Gives the bonus phase time to finish, after which ClearPopup is the only popup open.
		player.Wait( 15 );
		Assert.Equal( new[] { "ClearPopup" }, Scene.OpenPopupNames );

		Level level = DataContainer<Root>.Data.themes[0].levels[0];
		// Level 1's record keeps the final score and the grade that GradeOf gives for it.
		Assert.Equal( GM.GradeOf( GM.Score ), level.record.Grade );
		Assert.Equal( GM.Score, level.record.Score );
		Animator stars = Scene.Windows.First( w => w.name == "ClearPopup" ).GetComponent<ClearPopupHandler>().animator;
		// The star animator's state is the grade followed by Star, for example 3Star for grade 3.
		Assert.True( stars.GetCurrentAnimatorStateInfo( 0 ).IsName( level.record.Grade + "Star" ) );

		player.Execute( "click ClearPopup OnClickNext" );
		player.Wait( 4 );
		Assert.Equal( "MainScene", Scene.CurrentSceneName );
		Assert.Equal( "Level 2", Text( "MainScene", "txtLevel" ) );
		// The star count label begins with the grade and a slash.
		Assert.StartsWith( level.record.Grade + "/", Text( "MainScene", "starJamCount" ) );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void ClearingAThemesLastLevelOpensTheNextAndGradesByScore()
	{
		Player player = StartLevel( 15 );
		// GradeOf gives 1 even for a score of 0, 2 at the second target and 3 for the largest int.
		Assert.Equal( 1, GM.GradeOf( 0 ) );
		Assert.Equal( 2, GM.GradeOf( GM.CurrentLevel.scoreToReach[1] ) );
		Assert.Equal( 3, GM.GradeOf( int.MaxValue ) );
		Assert.False( DataContainer<Root>.Data.themes[1].record.IsOpened );
		while( GM.State == JMF_GAMESTATE.PLAY )
		{
			// Each pass makes row 4 nine colour-1 normal pieces and drags them all, repeated until
			// play ends.
			List<Board> row = Enumerable.Range( 0, 9 ).Select( x => GM[x, 4] ).ToList();
			foreach( Board b in row ) b.Piece.Reset( GM.GetPieceType<NormalPiece>(), 1, -1 );
			Drag( player, row );
		}
		player.Wait( 20 );
		Assert.Equal( new[] { "ClearPopup" }, Scene.OpenPopupNames );
		// Clearing level 15 has opened theme index 1.
		Assert.True( DataContainer<Root>.Data.themes[1].record.IsOpened );
		Assert.Empty( PlayerLoop.Errors );
	}

	/// <summary>Chains of three until the moves run out: level 10's 1500 can't be reached so.</summary>
	static void PlayOut( Player player )
	{
		while( GM.State == JMF_GAMESTATE.PLAY && GM.Moves < GM.AllowedMoves ) Drag( player, Chain( 3 ) );
		player.Wait( 2 );
	}

	[Fact]
	public void FailOffersAContinueForCoinsThenFailPopupAndAReplay()
	{
		Player player = StartLevel( 10 );
		// Running out of moves gives GAMEOVER_REASON.MOVE, with ContinuePopup as the only popup.
		PlayOut( player );
		Assert.Equal( GAMEOVER_REASON.MOVE, GM.GameoverReason );
		Assert.Equal( new[] { "ContinuePopup" }, Scene.OpenPopupNames );

		// Closing it fails the level; Replay goes through ReadyPopup (with a colour change) to a fresh board.
		player.Execute( "click ContinuePopup OnClickQuit" );
		Assert.Equal( new[] { "FailPopup" }, Scene.OpenPopupNames );
		player.Execute( "click FailPopup OnClickReplay" );
		Assert.Equal( new[] { "ReadyPopup" }, Scene.OpenPopupNames );
		// One colour-change booster is granted so OnClickColorChange has one to use; the fresh
		// board then has four distinct colours.
		Wallet.Gain( "ready_colorchange", 1, "buy" );
		player.Execute( "click ReadyPopup OnClickColorChange" );
		player.Execute( "click ReadyPopup OnClickPlay" );
		player.Wait( 3 );
		Assert.Equal( JMF_GAMESTATE.PLAY, GM.State );
		Assert.Equal( 0, GM.Moves );
		Assert.Equal( 0, GM.Score );
		Assert.Equal( 4, GM.Boards.Select( b => b.ColorIndex ).Distinct().Count() );

		// The second failure has no video: the continue costs 100 coins and gives 50 moves.
		PlayOut( player );
		// Exactly 100 coins are granted, so a count of zero after the continue shows all 100 were
		// taken.
		Wallet.Gain( "coin", 100, "iap" );
		player.Execute( "click ContinuePopup OnClickContinue" );
		player.Wait( 2 );
		Assert.Empty( Scene.OpenPopupNames );
		Assert.Equal( 0, Wallet.GetItemCount( "coin" ) );
		Assert.Equal( JMF_GAMESTATE.PLAY, GM.State );
		// The continue leaves 50 moves, and one chain spends one of them.
		Assert.Equal( 50, GM.AllowedMoves - GM.Moves );
		Drag( player, Chain( 3 ) );
		Assert.Equal( 49, GM.AllowedMoves - GM.Moves );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void PauseResumesOrQuitsToMainScene()
	{
		Player player = StartLevelOne();
		// The back command opens PausePopup, and a drag while the popup is open spends no move.
		player.Execute( "back" );
		Assert.Equal( new[] { "PausePopup" }, Scene.OpenPopupNames );
		Drag( player, Chain( 3 ) );
		Assert.Equal( 0, GM.Moves );
		player.Execute( "click PausePopup OnClickResume" );
		Drag( player, Chain( 3 ) );
		Assert.Equal( 1, GM.Moves );

		// The menu button raises the BGM, SFX and how-to-play buttons.
		PlayOverlayHandler overlay = Scene.Windows.First( w => w.name == "PlayOverlay" ).GetComponent<PlayOverlayHandler>();
		player.Execute( "click PlayOverlay OnClickPause" );
		// The pause button enables every menu collider; tk2dUIItem.SimulateClick refuses a button
		// whose collider is off.
		Assert.All( overlay.menuColliders, c => Assert.True( c.enabled ) );
		player.Execute( "click PlayOverlay OnClickBGM" );
		// The BGM button switches the second menu button's sprite to setting_5.
		Assert.Equal( "setting_5", overlay.menuButtons[1].spriteName );
		player.Execute( "click PlayOverlay OnClickSettingCurtain" );

		// The manager is held before quitting, so the quit reason is read from the one that ran
		// this level; GM re-reads JMFUtils.GM.
		GameManager gm = GM;
		player.Execute( "click PlayOverlay OnClickExit" );
		player.Execute( "click PausePopup OnClickQuit" );
		Assert.Equal( "MainScene", Scene.CurrentSceneName );
		Assert.Equal( GAMEOVER_REASON.QUIT, gm.GameoverReason );
		// Quitting counts as one straight failure of level 1.
		Assert.Equal( 1, DataContainer<Root>.Data.themes[0].levels[0].StraightFailCount );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void ItemsClearATileAColourOrAddMoves()
	{
		// Level 14 unlocks the spoon (one item an entry); the others stay locked.
		Player player = StartLevel( 14 );
		PlayOverlayHandler overlay = Scene.Windows.First( w => w.name == "PlayOverlay" ).GetComponent<PlayOverlayHandler>();
		// Lock icons are indexed by PLAY_ITEM_TYPE: on level 14 the spoon is unlocked and
		// plus-move is still locked.
		Assert.False( overlay.itemButtons[(int)PLAY_ITEM_TYPE.SPOON].lockIcon.activeSelf );
		Assert.True( overlay.itemButtons[(int)PLAY_ITEM_TYPE.PLUSMOVE].lockIcon.activeSelf );

		// None held: the toggle opens BuyPopup and the board waits; coins buy three.
		Wallet.Gain( "coin", 200, "iap" );
		player.Execute( "click PlayOverlay OnClickSpoon" );
		Assert.Equal( new[] { "BuyPopup" }, Scene.OpenPopupNames );
		// While BuyPopup is open a drag spends no move; buying then shows a count of three.
		Drag( player, Chain( 3 ) );
		Assert.Equal( 0, GM.Moves );
		player.Execute( "click BuyPopup OnClickBuy" );
		player.Wait( 2 );
		Assert.Equal( "3", overlay.itemButtons[(int)PLAY_ITEM_TYPE.SPOON].itemCount.text );

		player.Execute( "click PlayOverlay OnClickSpoon" );
		// The equipped spoon is used by tapping a cell: it gives 50 points and spends one of the
		// three spoons, and the count label follows.
		player.Execute( "tap 1,1" );
		player.Wait( 1 );
		Assert.Equal( 50, GM.Score );
		Assert.Equal( 2, Wallet.GetItemCount( "spoon" ) );
		Assert.Equal( "2", overlay.itemButtons[(int)PLAY_ITEM_TYPE.SPOON].itemCount.text );

		// A player who has unlocked the others (later levels do) taps them.
		PlayerRecord record = DataContainer<Root>.Data.gameData.record;
		record.PlusMoveUnlocked = record.RemoveColorUnlocked = true;
		foreach( ItemButton button in overlay.itemButtons ) button.Reset();
		Wallet.Gain( "plusmove", 1, "buy" );
		player.Execute( "click PlayOverlay OnClickPlusMove" );
		player.Execute( "tap 1,1" );
		// The plus-move item takes effect on the board tap after the button and raises the
		// allowance by five over the level's allowedMoves.
		Assert.Equal( GM.CurrentLevel.allowedMoves + 5, GM.AllowedMoves );
		Assert.Equal( 0, Wallet.GetItemCount( "plusmove" ) );

		Wallet.Gain( "removecolor", 1, "buy" );
		int colour = GM[2, 2].ColorIndex;
		// same counts the cells in (2,2)'s colour and is used for the expected score.
		int same = GM.GetSameColorList( GM[2, 2] ).Count;
		// A second tap while the fruits still spin spends no second item.
		Board other = GM.Boards.First( b => b.PD is NormalPiece && b.ColorIndex != colour );
		player.Execute( "click PlayOverlay OnClickRemoveColor" );
		// Each cell is pressed for 0.1 seconds and released, then 0.55 seconds pass, so the second
		// tap lands while the first still acts.
		foreach( Board b in new[] { GM[2, 2], other } )
		{
			Input.MovePointer( b.Position );
			Input.Press();
			player.Wait( 0.1f );
			Input.Lift();
			player.Wait( 0.55f );
		}
		player.Wait( 2 );
		// 50 from the spoon plus 50 for each cell of the removed colour; the one item is spent and
		// nothing stays equipped.
		Assert.Equal( 50 + 50 * same, GM.Score );
		Assert.Equal( 0, Wallet.GetItemCount( "removecolor" ) );
		Assert.Equal( GAME_ITEM.NONE, overlay.equipment );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void StartBoostersGiveLinesMovesAndAColourChange()
	{
		Player player = StartLevelOne();
		// Boosters show from level 7: the player has cleared up to level 7, so level 8 is offered.
		PlayerPrefs.SetInt( "LATESTTHEME.A", 0 );
		PlayerPrefs.SetInt( "LATESTLEVEL.A", 6 );
		// Quitting to MainScene and pressing play opens ReadyPopup for the offered level.
		player.Execute( "click PlayOverlay OnClickExit" );
		player.Execute( "click PausePopup OnClickQuit" );
		player.Execute( "click MainScene OnClickPlay" );
		Assert.Equal( new[] { "ReadyPopup" }, Scene.OpenPopupNames );
		foreach( string item in new[] { "ready_line", "ready_plusmove", "ready_colorchange" } ) Wallet.Gain( item, 1, "buy" );
		player.Execute( "click ReadyPopup OnClickLineBreaker" );
		player.Execute( "click ReadyPopup OnClickPlusMoves" );
		player.Execute( "click ReadyPopup OnClickColorChange" );
		player.Execute( "click ReadyPopup OnClickPlay" );
		player.Wait( 3 );

		// The line booster leaves two line pieces and is consumed, plus-moves makes the allowance
		// 30, and the colour change leaves four colours.
		Assert.Equal( 2, GM.Boards.Count( b => b.PD is HorizontalPiece || b.PD is VerticalPiece ) );
		Assert.Equal( 30, GM.AllowedMoves );
		Assert.Equal( 4, GM.Boards.Select( b => b.ColorIndex ).Distinct().Count() );
		Assert.Equal( 0, Wallet.GetItemCount( "ready_line" ) );
		Assert.Empty( PlayerLoop.Errors );
	}

	[Fact]
	public void TutorialHoldsTheBoardUntilTappedAway()
	{
		Player player = Harness.Start( new StringWriter() );
		player.Wait( 3 );
		// GetAvailable gives "drag" for level 1 and null for level 4.
		Assert.Equal( "drag", TutorialOverlayHandler.GetAvailable( 1 ) );
		Assert.Null( TutorialOverlayHandler.GetAvailable( 4 ) );
		Assert.True( TutorialOverlayHandler.IsActive() );
		Assert.Contains( Scene.Windows, w => w.name == "TutorialOverlay" );
		// While the overlay is up a drag spends no move; after it closes, the same drag spends
		// one.
		Drag( player, Chain( 3 ) );
		Assert.Equal( 0, GM.Moves );

		player.Execute( "click TutorialOverlay OnClickClose" );
		Assert.False( TutorialOverlayHandler.IsActive() );
		Assert.DoesNotContain( Scene.Windows, w => w.name == "TutorialOverlay" );
		Drag( player, Chain( 3 ) );
		Assert.Equal( 1, GM.Moves );
		Assert.Empty( PlayerLoop.Errors );
	}
}
