// The goal levels of the shipped data played through the host's player: each goal kind to its
// clear, a loss, and the rules the goals rest on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GoalTests : PlayerTests
{
	#region Playing
	/// <summary>A player on prefs naming level n as the latest: before a first clear the start opens it.</summary>
	static Player StartLevel( StringWriter output, int n )
	{
		string prefs = Path.Combine( Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json" );
		File.WriteAllText( prefs, "{\"ints\":{\"LATESTTHEME.A\":" + ( n > 15 ? 1 : 0 ) + ",\"LATESTLEVEL.A\":" + ( n > 15 ? n - 16 : n - 1 ) + "}}" );
		Player player = Harness.Start( output, prefs );
		player.Wait( 4f );
		Assert.Equal( n, JMFUtils.GM.CurrentLevel.GlobalIndex );
		player.Execute( "show" );
		return player;
	}

	/// <summary>The chain a player after the goal would drag: long, through specials and goal cells, beside obstacles, under a treasure.</summary>
	static List<Board> BestChain( Func<Board, bool> allowed = null, int longest = 10 )
	{
		List<Board> best = null;
		int bestValue = -1;
		foreach( Board start in JMFUtils.GM.Boards.Where( b => b.IsMatchable && ( allowed == null || allowed( b ) ) ) )
		{
			Stack<List<Board>> open = new Stack<List<Board>>();
			open.Push( new List<Board> { start } );
			for( int tries = 0; open.Count > 0 && tries < 3000; tries++ )
			{
				List<Board> path = open.Pop();
				int value = path.Count >= 3 ? Value( path ) : -1;
				if( value > bestValue ) { bestValue = value; best = path; }
				if( path.Count >= longest ) continue;
				foreach( Board n in path[path.Count - 1].Neighbours )
				{
					if( n.IsMatchable && n.ColorIndex == start.ColorIndex && !path.Contains( n ) && ( allowed == null || allowed( n ) ) ) open.Push( new List<Board>( path ) { n } );
				}
			}
		}
		return best;
	}

	static int Value( List<Board> path )
	{
		int value = path.Count * 10;
		foreach( Board b in path )
		{
			if( b.ShadedDurability >= 0 ) value += 15;
			if( b.PND is WoodenBowlPanel ) value += 20 * Math.Min( path.Count, b.Panel.Durability ) + ( path.Count >= b.Panel.Durability ? 40 : 0 );
			if( b.Piece.IsSpecialPiece() ) value += 25;
			if( b.GetBoardsInDirection( JMF_DIRECTION.UP ).Any( u => u.PD is TreasurePiece ) ) value += 100;
			foreach( Board n in new[] { b.Top, b.Bottom, b.Left, b.Right }.Where( n => n != null ) )
			{
				if( n.PND is StonePanel || ( n.IsFilled && !( n.PD is NormalPiece ) && !( n.PD is MisteriousPiece ) ) || n.PD is LeafPiece ) value += 20;
				if( n.VineInfo >= 0 ) value += 8;
			}
		}
		return value;
	}

	static void Drag( Player player, List<Board> chain )
	{
		player.Drag( chain.Select( b => b.X + "," + b.Y ) );
		player.Wait( 1.5f );
	}

	/// <summary>Drags chains until play ends, showing the screen after each move; returns the popup that ended it.</summary>
	static string Play( Player player, Func<Board, bool> allowed = null, int longest = 10 )
	{
		GameManager gm = JMFUtils.GM;
		// A drag while the boss throws is refused and spends no move.
		for( int tries = 0; tries < 2 * gm.AllowedMoves && gm.Moves < gm.AllowedMoves && !Scene.OpenPopupNames.Any(); tries++ )
		{
			List<Board> chain = BestChain( allowed, longest );
			if( chain == null ) player.Wait( 1f );
			else Drag( player, chain );
			player.Execute( "show" );
		}
		player.Wait( 8f );
		player.Execute( "show" );
		Assert.Empty( PlayerLoop.Errors );
		return string.Join( ",", Scene.OpenPopupNames );
	}

	/// <summary>Whether a chain through b splashes none of the cells (they are two steps away or more).</summary>
	static bool Far( Board b, List<Point> cells )
	{
		return cells.All( c => Math.Abs( c.x - b.X ) + Math.Abs( c.y - b.Y ) >= 2 );
	}

	static List<Point> Cells<T>()
	{
		return JMFUtils.GM.GetBoards<T>().Select( b => b.PT ).ToList();
	}
	#endregion

	#region Each goal kind to its clear
	[Fact]
	public void CrackerLevelClearsWhenTheLastCrackerBreaks()
	{
		StringWriter output = new StringWriter();
		Player player = StartLevel( output, 31 );
		Assert.Contains( "collectCount=\"12\"", output.ToString() );
		Transform counter = UnityEngine.Object.FindObjectOfType<MultiMission>().collectCount.transform;
		Vector3 scale = counter.localScale;
		List<Point> vine = JMFUtils.GM.Boards.Where( b => b.VineInfo >= 0 ).Select( b => b.PT ).ToList();
		Drag( player, BestChain() );
		Assert.NotEqual( vine, JMFUtils.GM.Boards.Where( b => b.VineInfo >= 0 ).Select( b => b.PT ).ToList() );

		Assert.Equal( "ClearPopup", Play( player ) );
		Assert.Equal( 0, JMFUtils.GM.ShadedCount );
		Assert.Contains( "collectCount=\"0\"", output.ToString() );
		// The counter's pulse at each change ends at the scale it began with.
		Assert.Equal( scale, counter.localScale );
		Assert.True( JMFUtils.GM.CurrentLevel.record.Cleared );
	}

	[Fact]
	public void BowlLevelClearsWhenTheLastBowlIsFull()
	{
		StringWriter output = new StringWriter();
		Player player = StartLevel( output, 32 );
		Assert.Contains( "collectCount=\"3\"", output.ToString() );

		Assert.Equal( "ClearPopup", Play( player ) );
		Assert.Equal( 0, WoodenBowlPanel.TotalCount );
		Assert.Contains( "collectCount=\"0\"", output.ToString() );
	}

	[Fact]
	public void LarvaLevelClearsWhenNoLarvaIsLeft()
	{
		StringWriter output = new StringWriter();
		Player player = StartLevel( output, 33 );
		Assert.Contains( "collectCount=\"2\"", output.ToString() );
		List<Point> larvae = Cells<LarvaPiece>();
		// A move away from the larvae: they crawl, holes and all.
		Drag( player, BestChain( b => Far( b, larvae ), 3 ) );
		Assert.Equal( 2, Cells<LarvaPiece>().Count );
		Assert.NotEqual( larvae, Cells<LarvaPiece>() );
		Assert.Equal( Cells<LarvaPiece>(), Cells<LarvaHolePanel>() );

		Assert.Equal( "ClearPopup", Play( player ) );
		Assert.Equal( 0, GrowingMonster.TotalCount );
		Assert.Contains( "collectCount=\"0\"", output.ToString() );
	}

	[Fact]
	public void AntLevelClearsWhenNoAntIsLeft()
	{
		StringWriter output = new StringWriter();
		Player player = StartLevel( output, 34 );
		Assert.Contains( "collectCount=\"3\"", output.ToString() );
		List<Point> ants = Cells<AntPiece>();
		Drag( player, BestChain( b => Far( b, ants ), 3 ) );
		Assert.Equal( 3, Cells<AntPiece>().Count );
		Assert.NotEqual( ants, Cells<AntPiece>() );

		Assert.Equal( "ClearPopup", Play( player ) );
		Assert.Equal( 0, Ant.TotalCount );
		Assert.Contains( "collectCount=\"0\"", output.ToString() );

		// Played again on three ants whose only ways out are two cells: the last one stays rather than share one.
		player.Execute( "click ClearPopup OnClickReplay" );
		player.Execute( "click ReadyPopup OnClickPlay" );
		player.Wait( 3f );
		Board( level =>
		{
			level.isEliminateAnt = true;
			level.pieces[0] = level.pieces[2] = level.pieces[10] = 61;         // ants at (0,0), (2,0) and (1,1)
			level.panels[1] = level.panels[3] = level.panels[19] = 5;          // walls at (1,0), (3,0) and (1,2)
			level.pieces[72] = level.pieces[73] = level.pieces[74] = 1;        // a red chain on the top row
		} );
		player.Wait( 1f );
		Drag( player, new List<Board> { JMFUtils.GM[0, 8], JMFUtils.GM[1, 8], JMFUtils.GM[2, 8] } );
		Assert.Equal( 3, Cells<AntPiece>().Count );
	}

	[Fact]
	public void TreasureLevelClearsWhenItsSpoonsReachTheBottom()
	{
		StringWriter output = new StringWriter();
		Player player = StartLevel( output, 35 );
		Assert.Contains( "collectCount=\"2\"", output.ToString() );
		// The level's mystery pieces change from their second turn on, as a new one does.
		Drag( player, BestChain() );
		Dictionary<GamePiece, int> mysteries = JMFUtils.GM.GetBoards<MisteriousPiece>().ToDictionary( b => b.Piece, b => b.ColorIndex );
		Drag( player, BestChain( b => !( b.PD is MisteriousPiece ), 3 ) );
		Assert.All( mysteries, m => Assert.NotEqual( m.Value, m.Key.ColorIndex ) );

		Assert.Equal( "ClearPopup", Play( player ) );
		Assert.Equal( 2, JMFUtils.GM.JamSpoonCount );
		Assert.Contains( "collectCount=\"0\"", output.ToString() );
	}

	[Fact]
	public void JamLevelClearsWhenEveryTargetIsFilled()
	{
		StringWriter output = new StringWriter();
		Player player = StartLevel( output, 36 );
		MultiMission mission = UnityEngine.Object.FindObjectOfType<MultiMission>();
		// Two targets of eight (red, blue) are shown, one more (green) waits.
		Assert.Contains( "Count=\"1\" jam[jam_green] item[block_red] sticker[block_red] jam[jam_red] count=\"8\" item[block_blue] sticker[block_blue] jam[jam_blue] count=\"8\"", output.ToString() );
		Assert.Equal( 0, mission.IsSameColor( 0 ) );
		Assert.Equal( -1, mission.IsSameColor( 2 ) );

		Assert.Equal( "ClearPopup", Play( player ) );
		Assert.Equal( 3, GameData.JamCompleteCount );
		Assert.Contains( "item[block_green]", output.ToString() );
		Assert.False( mission.readyTarget.activeSelf );
	}

	[Fact]
	public void BossLevelClearsWhenItsPowerIsGone()
	{
		StringWriter output = new StringWriter();
		Player player = StartLevel( output, 37 );
		Assert.Contains( "txtBossHealth=\"100%\" attacks0[block_red] attacks1[block_green] attacks2[block_blue] attacks3[vine]", output.ToString() );

		Assert.Equal( "ClearPopup", Play( player ) );
		Assert.Equal( 0, Boss.instance.BossPower );
		Assert.Contains( "txtBossHealth=\"0%\"", output.ToString() );
	}
	#endregion

	#region Loss
	[Fact]
	public void BowlLevelIsLostWhenTheMovesRunOutFirst()
	{
		StringWriter output = new StringWriter();
		Player player = StartLevel( output, 32 );

		// Short chains that make no specials, never through or beside a bowl.
		List<Point> bowls = Cells<WoodenBowlPanel>();
		Assert.Equal( "ContinuePopup", Play( player, b => Far( b, bowls ), 3 ) );
		Assert.Equal( 3, WoodenBowlPanel.TotalCount );
		Assert.Equal( GAMEOVER_REASON.MOVE, JMFUtils.GM.GameoverReason );
		player.Execute( "click ContinuePopup OnClickQuit" );
		Assert.Equal( "FailPopup", string.Join( ",", Scene.OpenPopupNames ) );
		Assert.False( JMFUtils.GM.CurrentLevel.record.Cleared );
	}

	[Fact]
	public void ClearPopupReplayStartsTheSameLevelAfresh()
	{
		Player player = StartLevel( new StringWriter(), 31 );
		GameManager gm = JMFUtils.GM;
		// No goal and no score to reach: the first move clears it.
		Board( level => { } );
		player.Wait( 1f );
		Assert.Equal( "ClearPopup", Play( player ) );

		player.Execute( "click ClearPopup OnClickReplay" );
		Assert.Equal( "ReadyPopup", string.Join( ",", Scene.OpenPopupNames ) );
		player.Execute( "click ReadyPopup OnClickPlay" );
		player.Wait( 3f );
		Assert.Equal( 31, gm.CurrentLevel.GlobalIndex );
		Assert.Equal( 0, gm.Moves );
		Assert.Equal( 0, gm.Score );
		Drag( player, BestChain() );
		Assert.Equal( 1, gm.Moves );
	}
	#endregion

	#region Rules
	/// <summary>The open level's board rebuilt with the given pieces, panels, crackers and vine, and started.</summary>
	static void Board( Action<Data.Level> fill )
	{
		Data.Level level = new Data.Level { allowedMoves = 20 };
		// A checkerboard of yellow and blue behind the pieces set up.
		for( int i = 0; i < Data.Level.CELL_COUNT; i++ ) level.pieces[i] = ( i % 9 + i / 9 ) % 2 == 0 ? 2 : 4;
		fill( level );
		GameManager gm = JMFUtils.GM;
		gm.Reset( level, false );
		gm.StartGame();
	}

	[Fact]
	public void SplashHitsWhatSatBesideTheMatch()
	{
		Player player = StartLevel( new StringWriter(), 31 );
		GameManager gm = JMFUtils.GM;
		Board( level =>
		{
			level.isCollectCracker = true;
			level.pieces[0] = level.pieces[1] = level.pieces[2] = 1;   // red chain on the bottom row
			level.pieces[10] = 52;                                      // a leaf of two hits above it
			level.pieces[3] = 51;                                       // a leaf of one hit beside it
			level.shaded[9] = 1;                                        // a cracker beside it
			level.shaded[1] = 2;                                        // a cracker of two hits under it
			level.shaded[20] = 1;                                       // a cracker two rows up: out of reach
			level.vine[11] = 0;                                         // vine beside it
		} );
		player.Wait( 1f );
		Drag( player, new List<Board> { gm[0, 0], gm[1, 0], gm[2, 0] } );

		// The leaf above took one hit and fell into the chain's cell; the one beside is gone.
		Assert.Equal( new[] { 1 }, gm.GetBoards<LeafPiece>().Select( b => b.Piece.Durability ) );
		Assert.Equal( -1, gm[0, 1].ShadedDurability );
		Assert.Equal( 0, gm[1, 0].ShadedDurability );
		Assert.Equal( 0, gm[2, 2].ShadedDurability );
		Assert.All( gm.Boards, b => Assert.Equal( -1, b.VineInfo ) );
		Assert.Equal( 2, gm.ShadedCount );
		Assert.False( gm.IsClearedLevel( gm.CurrentLevel ) );
	}

	[Fact]
	public void BowlFillsByTheChainThroughItAndByLinesAcrossIt()
	{
		Player player = StartLevel( new StringWriter(), 32 );
		GameManager gm = JMFUtils.GM;
		Board( level =>
		{
			level.isEliminateBowl = true;
			level.panels[1] = 3 + 10 * 8;                                      // a bowl needing 8 under the chain
			level.pieces[0] = level.pieces[1] = level.pieces[2] = 1;
			level.panels[3] = 3 + 10 * 5;                                      // a bowl needing 5 beside it...
			level.pieces[3] = 52;                                              // ...holding a leaf of two hits
			level.panels[40] = 3 + 10 * 5;                                     // a bowl needing 5 in row 4
			level.pieces[48] = level.pieces[49] = level.pieces[50] = 3;        // a green chain in row 5...
			level.pieces[39] = 13;                                             // ...ending in a horizontal beside the bowl
		} );
		List<int> remain = new List<int>();
		JMFRelay.OnChangeRemainIce += remain.Add;
		player.Wait( 1f );

		Drag( player, new List<Board> { gm[0, 0], gm[1, 0], gm[2, 0] } );
		Assert.Equal( 5, gm[1, 0].Panel.Durability );
		Assert.Equal( 1, gm[3, 0].Piece.Durability );
		Assert.Equal( 5, gm[3, 0].Panel.Durability );
		Drag( player, new List<Board> { gm[5, 5], gm[4, 5], gm[3, 5], gm[3, 4] } );
		Assert.False( gm[4, 4].PND is WoodenBowlPanel );
		Assert.Equal( new List<int> { 2 }, remain );
		Assert.False( gm.IsClearedLevel( gm.CurrentLevel ) );
	}

	[Theory]
	[InlineData( 1, 8, 0 )]   // vine, which spreads
	[InlineData( 0, 3, 0 )]   // crackers
	[InlineData( 0, 3, 3 )]   // crackers onto a board full of them: no cell to throw at
	public void BossReadiesAndThrowsEveryFewMovesAndPlayGoesOn( int thrown, int least, int cracker )
	{
		Player player = StartLevel( new StringWriter(), 37 );
		GameManager gm = JMFUtils.GM;
		Board( level =>
		{
			level.isBossGame = level.isBossUseWeapon = true;
			level.attackTypeCount = 1;
			level.attackBossList = new[] { 0 };
			level.attackPerMove = 2;
			level.bossAttackInfo = new[] { 2, thrown, 0, 0 };
			level.bossAttackCount = 3;
			for( int i = 0; i < Data.Level.CELL_COUNT; i++ ) level.shaded[i] = cracker;
		} );
		player.Wait( 1f );
		for( int move = 1; move <= 16; move++ )
		{
			Drag( player, BestChain( b => b.ColorIndex != 0, 3 ) );
			player.Wait( 1f );
			Assert.Equal( move, gm.Moves );
			Assert.Equal( move % 2 == 1 ? BOSS_STATE.READY : BOSS_STATE.IDLE, Boss.instance.bossState );
		}
		Assert.True( gm.Boards.Count( b => Math.Max( b.VineInfo, b.ShadedDurability ) >= 0 ) >= least );
		Assert.Equal( 100, Boss.instance.BossPower );
	}

	[Fact]
	public void BreakingAWeaponThatIsNoFruitHitsTheBoss()
	{
		Player player = StartLevel( new StringWriter(), 37 );
		GameManager gm = JMFUtils.GM;
		Board( level =>
		{
			level.isBossGame = true;
			level.attackTypeCount = 3;
			level.attackBossList = new[] { 5, 6, 8 };                  // leaf, cracker, vine
			level.pieces[0] = level.pieces[1] = level.pieces[2] = 1;   // red chain on the bottom row
			level.pieces[3] = 51;                                       // a leaf of one hit beside it
			level.pieces[11] = 52;                                      // a leaf of two hits above it
			level.shaded[10] = 1;                                       // a cracker above it
			level.vine[9] = 0;                                          // vine above it
		} );
		player.Wait( 1f );
		Drag( player, new List<Board> { gm[0, 0], gm[1, 0], gm[2, 0] } );
		player.Wait( 2f );

		// The leaf that stays and the red fruits (no weapon here) don't hit.
		Assert.Equal( 97, Boss.instance.BossPower );
	}
	#endregion
}
