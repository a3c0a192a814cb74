/*
 * Runs one play session. OnEnterScene subscribes to JMFRelay game events and readies the level
 * (theme, random seed, GM reset). It then places the shadow, top mask and camera zoom, and play
 * starts when the ribbon popup closes. Game over leads to the clear, continue or fail popup, whose
 * callbacks return to MainScene or replay through ReadyPopup and ResetGame. Level records, streak
 * counters and DWATTHelper logs are updated along the way, and OnLeaveScene removes the same three
 * subscriptions and restores zoom.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using PriveLio.Diagnostics;
using BMCommon;
using Data;

public class PlaySceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	public Camera cam;
	public GameObject shadowArea;
	public GameObject topMask;
	public tk2dSprite background;

	/// <summary>
	/// Set by ReadyGame and read by the later handlers, so it is null until OnEnterScene has run.
	/// </summary>
	private Level currentLevel = null;
	/// <summary>
	/// Repositioning starts from this captured position on every call, so banner and board offsets
	/// do not pile up across replays.
	/// </summary>
	private Vector3 camOrgPos;
	/// <summary>
	/// Moves left when the bonus phase began, clamped at zero, and logged on a win.
	/// </summary>
	private int remainTimeOrMove = 0;
	/// <summary>
	/// Cleared on each OnGameReady and set by MarkOnUseItem; feeds the item flag in the clear log.
	/// </summary>
	private bool didUseItem = false;
	/// <summary>
	/// Seeds already handed out, keyed by theme name plus level Index, and kept for as long as this
	/// handler lives.
	/// </summary>
	private Dictionary<string, List<int>> usedSeedDict = new Dictionary<string, List<int>>();
	private int currentSeed = 0;
	private bool isWorldMove = false;

	private GameManager GM { get { return JMFUtils.GM; } }


	#region Scene Event

	void Awake()
	{
		Director.InspectPublicField (this);

		camOrgPos = cam.transform.localPosition;
	}

	public void DoDataExchange()
	{
	}

	public void OnEnterScene( object param )
	{
		Debugger.Assert (param is Level, "PlaySceneHandler.OnEnterScene : Param is wrong.");

		Scene.ShowOverlay ("PlayOverlay", null);
		// These subscriptions must stay paired with the removals in OnLeaveScene, or handlers
		// would run once for every past entry.
		JMFRelay.OnGameOver += OnGameOver;
		JMFRelay.OnGameReady += OnGameReady;
		JMFRelay.OnStartBonus += OnStartBonus;

		// ReadyGame resets GM for this level, so it must run before the board cell position is
		// read below.
		ReadyGame (param as Level);
		RibbonInfo iff = new RibbonInfo();
		iff.level = currentLevel;
		// Play begins only when the ribbon popup closes.
		Scene.ShowPopup("RibbonPopup", iff, (popupParam) => 
		{
			StartGame();
		});

		GameData.CurrentLV = currentLevel;

		Vector3 tdWorldPos = JMFUtils.GM[0, 0].LocalPosition;
		tdWorldPos.z = 1.0f;
		shadowArea.transform.localPosition = tdWorldPos;

		Vector3 worldPos = topMask.transform.localPosition;
		// Puts the top mask 4.5 cell sizes up; for example, Size 0.8 gives y 3.6.
		worldPos.y = JMFUtils.GM.Size * 4.5f;
		topMask.transform.localPosition = worldPos;

		cam.gameObject.GetComponent<tk2dCamera>().ZoomFactor = GM.ViewScale;

		Scene.SendMessage<PlayOverlayHandler> ("UpdateMaskScale", GM.ViewScale);

		// Starts the scene music only if music is enabled and the track is not already playing, so
		// a running track is not restarted.
		if (BMSoundHelper.EnableBGM == true)
		{
			if (!BMSoundHelper.IsPlaying("playscene"))
			{
				BMSoundHelper.PlayBGM ("playscene", 0, true, true);
			}
		}

		Scene.SendMessage<PlayOverlayHandler>( "CheckUnlockItem" );
	}
	public void OnLeaveScene()
	{
		Scene.CloseOverlay ("PlayOverlay");
		JMFRelay.OnGameOver -= OnGameOver;
		JMFRelay.OnGameReady -= OnGameReady;
		JMFRelay.OnStartBonus -= OnStartBonus;
		// Clears the continue count so the next session again allows up to three continues.
		JMFUtils.GM.CountinueCount = 0;
		cam.gameObject.GetComponent<tk2dCamera>().ZoomFactor = 1.0f;

		Scene.SendMessage<PlayOverlayHandler> ("UpdateMaskScale", 1.0f);
		TutorialOverlayHandler.Deactivate();
	}

	void OnEscape()
	{
		// Pausing is allowed only during play and not while a tutorial overlay is up. The game is
		// paused before the popup is queued, and a null, empty or unknown result leaves it paused.
		if( JMFUtils.GM.State != JMF_GAMESTATE.PLAY ) return;
		if( TutorialOverlayHandler.IsActive() ) return;

		PauseGame();
		Scene.QueuePopup("PausePopup", null, (data) =>
		{
			string result = (data as string);

			if( string.IsNullOrEmpty( result ) == false )
			{
				if( result.Equals("resume") )
				{
					ResumeGame();
				}
				else if( result.Equals("quit") )
				{
					QuitGame();
				}
				else if (result.Equals ("edit")) 
				{
					CallEditScene();
				}
			}
		});
	}

	#endregion

	private void PauseGame()
	{
		GM.Pause();
	}

	private void ResumeGame()
	{
		GM.Resume();
	}

	private void QuitGame()
	{
		// Ends the stage event as a loss, ends the game as QUIT, counts a failure and logs it
		// before leaving for MainScene.
		DWATTHelper.endStageEvent(false, -1);

		GM.EndGame(GAMEOVER_REASON.QUIT);
		IncreaseFailCount();
		SendClearLog(false);
		Scene.ChangeTo("MainScene", MAIN_RESULT.PLAYSCENE);
	}

	private int OnGameOver( bool isWin, int grade, int score )
	{
		if( isWin )
		{
			// Captured before Cleared is set below, so it still tells whether this is the first
			// clear.
			bool isFirstClear = (currentLevel.record.Cleared == false);

			if (currentLevel.record.Cleared == false) 
			{
				isWorldMove = true;
			} 
			else 
			{
				isWorldMove = false;
			}
			currentLevel.record.Cleared = true;

			//	저장되어 있는 단계 값을 가져온다.
			int earnedCoin = 0;
			// Holds the grade from before this win, since the record is overwritten further down;
			// it becomes prevGrade in the clear popup.
			int currentLevelPlayCount = currentLevel.record.Grade;

			string stageName = string.Format ("Stage_{0}", currentLevel.GlobalIndex );

			// next theme record's opened
			if (currentLevel.Next == null && DataContainer<Root>.Data.currentTheme.Next != null) 
			{
				DataContainer<Root>.Data.currentTheme.Next.record.IsOpened = true;
				DataContainer<Root>.Data.currentTheme.Next.SaveContext();
			}

			// Adds the coins for each grade step reached now and subtracts those for steps reached
			// before, which leaves only the difference. For example, old grade 1 and new grade 3
			// give 2+4+8-2 = 12, and a lower new grade gives a negative sum. Grades above three
			// add nothing more.
			for (int i = 0; i < ACHIEVE_COIN.Length; ++i) 
			{
				if (i < grade)
				{
					earnedCoin += ACHIEVE_COIN [i];
				}

				if( i < currentLevel.record.Grade )
				{
					earnedCoin -= ACHIEVE_COIN[i]; 
				}
			}

			// 그레이드가 높을 경우 현재 클리어한 그레이드를 저장해둔다.
			if ( grade > currentLevel.record.Grade )
			{
				currentLevel.record.Grade = grade;

				JMFRelay.FireOnClearedLevel ( currentLevel );
			}

			// 스코어가 높은경우 스코어를 저장한다.
			if ( score > currentLevel.record.Score )
			{
				currentLevel.record.Score = score;
			}

			// Keeps the saved total cleared count at the highest value seen.
			if ( DataContainer<Root>.Data.TotalClearedLevelCount > DataContainer<Root>.Data.gameData.record.TotalClearedLevelCount )
			{
				DataContainer<Root>.Data.gameData.record.TotalClearedLevelCount = DataContainer<Root>.Data.TotalClearedLevelCount;
			}

			DWATTHelper.logEvent ("RemainMove", new object[]{ remainTimeOrMove.ToString (), stageName } );
			DWATTHelper.logEvent ("Score", new object[]{ score.ToString (), stageName } );

			// Saves once, after every record change above has been made.
			currentLevel.SaveContext();

			ShowClearPopup (currentLevelPlayCount, grade, score);
			// Runs before IncreaseWinCount, so the log still sees the level's straight-fail count
			// before it is reset.
			SendClearLog(isWin, isFirstClear);

			IncreaseWinCount();
			JMFUtils.GM.CountinueCount = 0;
		}
		else
		{
			isWorldMove = false;
			// A continue is offered while fewer than three have been used and the loss was not
			// caused by having no matches left. Otherwise the fail popup shows.
			if( JMFUtils.GM.CountinueCount < 3 && (JMFUtils.GM.GameoverReason != GAMEOVER_REASON.NO_MORE_TO_MATCH ) )
			{
				ShowContinuePopup(score);
			}
			else
			{
				JMFUtils.GM.CountinueCount = 0;
				ShowFailPopup(score);
			}

			// The failure is counted even when a continue is offered.
			IncreaseFailCount();
		}

		// Always returns 0.
		return 0;
	}
	/// <summary>
	/// Mode precedence is JAM, then SINKER, and anything else is MOVE.
	/// </summary>
	private string GetModeName()
	{
		string modeName = string.Empty;
		if (GM.CurrentLevel.isGetTypesGame)
			modeName = "JAM";
		else if (GM.CurrentLevel.isSinkerGame)
			modeName = "SINKER";
		else
			modeName = "MOVE";
		return modeName;
	}

	private void SendClearLog(bool isWin, bool isFirstClear = false)
	{
		string modeName = string.Empty;
		string modeValue = string.Empty;

		if (GM.CurrentLevel.isGetTypesGame) 
		{
			modeName = "JAM";
			for( int i = 0; i < currentLevel.numToGet.Length; ++i )
			{
				if( i > 0 ) modeValue += ",";
			}
		}
		else if (GM.CurrentLevel.isSinkerGame) 
		{
			modeName = "SINKER";
			// For example, jamSpoon 5 and JamSpoonCount 2 give "5:3".
			modeValue = string.Format ("{0}:{1}", currentLevel.jamSpoon, currentLevel.jamSpoon - GM.JamSpoonCount );
		}
		else
		{
			modeName = "MOVE";
		}
		// For example, level 12 with seed 37 in MOVE mode gives "Stage_12_37_MOVE_" followed by
		// GM.Difficult.
		string stageName = string.Format ("Stage_{0}_{1}_{2}_{3}", currentLevel.GlobalIndex, currentSeed, modeName, JMFUtils.GM.Difficult);
		string Score1 = JMFUtils.GM.Score.ToString ();

		if (isWin )
		{
			string ActionPoint = string.Empty;
			// Allowed moves against the moves left at bonus start, such as "20:4".
			ActionPoint = string.Format( "{0}:{1}",currentLevel.allowedMoves,remainTimeOrMove);

			// The item flag (1 or 0) comes first, then the straight-fail count on a first clear or
			// -1 otherwise, such as "1,3" or "0,-1".
			string Item = string.Format( "{0},{1}", didUseItem ? 1 : 0, isFirstClear ? currentLevel.StraightFailCount : -1 );

			string ContinueCount = JMFUtils.GM.CountinueCount.ToString();

			DWATTHelper.logEvent("ClearState", new object[] { stageName, Score1, ActionPoint, Item, ContinueCount });
		}
		else
		{
			string ActionPoint = string.Empty;
			// Allowed moves against moves not yet used; 20 allowed and 15 used gives "20:5".
			ActionPoint = string.Format( "{0}:{1}",currentLevel.allowedMoves,  currentLevel.allowedMoves - GM.Moves);

			string Quest = modeValue;
			string GameOverReason = GM.GameoverReason.ToString();

			DWATTHelper.logEvent("FailState", new object[] { stageName, Score1, ActionPoint, Quest, GameOverReason });
		}

	}

	private void OnGameReady()
	{
		didUseItem = false;

		// Resets the item flag for the new game and realigns the camera to the board.
		Repositioning();
	}

	private void OnStartBonus()
	{
		// For example, 20 allowed moves and 25 made gives 0, not -5.
		remainTimeOrMove = Mathf.Max(0, GM.CurrentLevel.allowedMoves - GM.Moves);
	}

	private void OnEnableFrogJump(bool enable)
	{
		Scene.SendMessage<PlayOverlayHandler>( "ShowBoardMask", enable );
	}

	private void ShowClearPopup( int prevGrade, int grade, int score )
	{
		GameData.IsClearData = true;
		ClearInfo info = new ClearInfo();
		info.level = currentLevel;
		info.prevGrade = prevGrade;
		info.currGrade = grade;
		info.score = score;
		Scene.ShowPopup("ClearPopup", info, ClearCallback);

		// Ends the stage event as a win with the earned grade.
		DWATTHelper.endStageEvent (true, grade);
	}

	private void ClearCallback( object param )
	{
		Debugger.Assert( param != null, "PlaySceneHandler.ClearCallback param is null" );

		CLEAR_RESULT result = (CLEAR_RESULT)param;
		switch( result )
		{
		// CLOSE and NEXT_LEVEL both return to MainScene in the same way.
		case CLEAR_RESULT.CLOSE :
			{
				Scene.ChangeTo("MainScene", MAIN_RESULT.PLAYSCENE);
			}
			break;
		case CLEAR_RESULT.NEXT_LEVEL :
			{
				Scene.ChangeTo("MainScene", MAIN_RESULT.PLAYSCENE);
			}
			break;
		case CLEAR_RESULT.REPLAY :
			{
				// The way FailPopup's Replay goes: ReadyPopup for the same level.
				OnCloseFailPopup(FAIL_RESULT.REPLAY);
			}
			break;
		}
	}

	private void ShowContinuePopup(int score)
	{
		Scene.ShowPopup("ContinuePopup", currentLevel, (param) =>
		                {
			CONTINUE_RESULT result = (CONTINUE_RESULT)param;
			if( result == CONTINUE_RESULT.CONTINUE )
			{
				JMFRelay.FireOnContinueGameEvent();
				// The count rises before ContinueGame, so its Use_Item log names this continue,
				// such as "Continue_1".
				JMFUtils.GM.CountinueCount++;

				ContinueGame();
				
				Scene.SendMessage<PlayOverlayHandler>("UpdateItems");
			}
			else
			{
				// Declining resets the count and moves on to the fail popup.
				JMFUtils.GM.CountinueCount = 0;
				ShowFailPopup(score);
			}
		});
	}

	private void ShowFailPopup(int score)
	{
		// Also ends the stage event and writes the fail log, so each path into here logs one
		// failure.
		JMFUtils.GM.CountinueCount = 0;
		FailInfo info = new FailInfo();
		info.level = currentLevel;
		info.score = score;
		Scene.ShowPopup("FailPopup", info, OnCloseFailPopup);
		DWATTHelper.endStageEvent (false, -1);

		SendClearLog (false);
	}

	private void OnCloseFailPopup(object param)
	{
		Debugger.Assert (param is FAIL_RESULT, "PlaySceneHandler.PlayReadyCallback : Param is wrong.");

		FAIL_RESULT result = (FAIL_RESULT)param;
		// REPLAY shows ReadyPopup for the same level: "play" resets and restarts it, "close"
		// returns to MainScene, and any other string does nothing.
		if (result == FAIL_RESULT.REPLAY) 
		{
			Scene.ShowPopup ("ReadyPopup", currentLevel, (result2) =>
				{
					string rr = (string)result2;
					if (rr.Equals("play")) 
					{
						ResetGame (currentLevel);
					}
					else if (rr.Equals("close")) 
					{
						Scene.ChangeTo ("MainScene", MAIN_RESULT.PLAYSCENE);
					}
			});
		}
		else
		{
			Scene.ChangeTo("MainScene", MAIN_RESULT.PLAYSCENE);
		}
	}

	private void ReadyGame(Level level)
	{
		Debugger.Assert (level != null, "PlaySceneHandler.ReadyGame : Level is null.");

		currentLevel = level as Level;
		// Finds the theme that holds this level; when none is found, it falls back to the first
		// theme with a warning.
		DataContainer<Root>.Data.currentTheme = DataContainer<Root>.Data.GetThemeFromIndex (currentLevel.GlobalIndex);

		if (DataContainer<Root>.Data.currentTheme == null) 
		{
			Debug.LogWarning ("PlaySceneHandler.ReadyGame currentTheme is null : " + level.GlobalIndex);
			DataContainer<Root>.Data.currentTheme = DataContainer<Root>.Data.themes [0];
		}
		// A new seed is chosen before GM.Reset is called.
		UpdateRandomSeed ();

		GM.Reset(currentLevel, false);
	}

	private void StartGame()
	{
		GM.StartGame();

		string stageName = string.Format("Stage_{0}", currentLevel.GlobalIndex);
		// The stage name with spaces removed, such as "Stage_12".
		DWATTHelper.startStageEvent(stageName.Replace (" ", string.Empty));

		// Opens a tutorial only when one is available for this level's global index.
		string tutorial = TutorialOverlayHandler.GetAvailable(currentLevel.GlobalIndex);
		if (tutorial != null)
		{
			TutorialOverlayHandler.Activate(tutorial);
		}

	}

	private void ReadyAndStartGame(Level level)
	{
		Debugger.Assert (level != null, "PlaySceneHandler.ReadyAndStartGame : Level is null.");

		StartGame();
	}

	private void ContinueGame()
	{
		// In move-limited mode with every move spent, a continue grants 50 extra moves and plays a
		// sound.
		if( GM.CurrentLevel.isMaxMovesGame && JMFUtils.GM.Moves >= GM.CurrentLevel.allowedMoves )
		{
			BMSoundHelper.Play( "item_plus5move", false, 1.0f );
			JMFUtils.GM.AddExtraMoves( 50 );
		}

		string stageName = string.Format("Stage_{0}", currentLevel.GlobalIndex);

		DWATTHelper.logEvent("Use_Item", new object[] { "Continue_"+JMFUtils.GM.CountinueCount.ToString(), stageName});

		GM.ContinueGame();
	}

	private void RetryGame()
	{
		ResetGame( currentLevel );
	}

	private void ResetGame( Level level )
	{
		Debugger.Assert(level != null, "PlaySceneHandler.ResetGame : Level is null.");

		// Follows the same steps as OnEnterScene: it restarts music if needed, readies the level
		// with a fresh seed, resets the start items and starts play when the ribbon popup closes.
		if( BMSoundHelper.EnableBGM == true )
		{
			if( !BMSoundHelper.IsPlaying("playscene") )
			{
				BMSoundHelper.PlayBGM("playscene", 0, true, true);
			}
		}

		currentLevel = level;
		ReadyGame(currentLevel);

		RibbonInfo iff = new RibbonInfo();
		iff.level = currentLevel;

		//set default item count
		GM.AllocateStartItems(null);

		Scene.ShowPopup("RibbonPopup", iff, (popupParam) =>
     	{
     		StartGame();
     	});
		
		// Zoom and mask scale are read again from GM after the reset.
		cam.gameObject.GetComponent<tk2dCamera>().ZoomFactor = GM.ViewScale;
		Scene.SendMessage<PlayOverlayHandler> ("UpdateMaskScale", GM.ViewScale);
	}

	private void MarkOnUseItem(string itemName)
	{
		Debugger.Assert (itemName != null, "PlaySceneHandler.MarkOnUseItem itemName is null");

		// Marks the game as having used an item for the clear log, then logs the use.
		didUseItem = true;

		SendLog (itemName);
	}

	private void SendLog(string itemName)
	{
		Debugger.Assert (itemName != null, "PlaySceneHandler.SendLog itemName is null");

		string stageName = string.Format("Stage_{0}", currentLevel.GlobalIndex);

		DWATTHelper.logEvent("Use_Item", new object[] { itemName, stageName});
	}

	private void Repositioning()
	{
		// Starts from the original position on every call, so offsets do not accumulate.
		Vector3 pos = camOrgPos;
		
		// 배너의 높이만큼 카메라를 조정한다.
		if (BannerAnchor.BannerActive == true) 
		{
			// Moves the camera down by half the banner's height, converted to world units.
			float height = AdManagerV3.GetBannerHeightInPixel ();
			float worldLength = BMTool.ConvertPixelToWorldLength (cam, height);
			pos.y -= worldLength * 0.5f; // 고정 상단으로 높이를 표시함
		}

		// Screens with an aspect above 0.66 move the camera up 0.5 world units.
		if( Camera.main.aspect > 0.66f )
		{
			pos.y += 0.5f;//월드상 넓이가 1.0 가량 추가됨
		}
		
		// 배너 높이만큼 조정한 카메라 위치에 UI 조정.
		cam.transform.localPosition = pos;
		// The overlay mask gets the negated camera y so it stays aligned with the camera.
		Scene.SendMessage<PlayOverlayHandler> ("UpdateMaskPositionAndSize", -pos.y);
		
		// 실제 9x9 중 여닫이는 셀의 범위를 구해 게임 보드의 포지션을 조정한다.
		int leftAreaCellCount = 0;
		// Finds the first column from the left that holds any non-EmptyPanel cell; empty columns 0
		// and 1 give 2. An all-empty board leaves 8.
		for (int x = 0; x < 9; x++) 
		{
			bool isEmpty = true;
			for (int y = 0; y < 9; y++)
			{
				if( GM[x,y].PND is EmptyPanel )
				{
					continue;
				}
				
				isEmpty = false;
				break;
			}
			
			leftAreaCellCount = x;
			if( isEmpty == false ) break;
		}
		
		int rightAreaCellCount = 0;
		// Counts empty columns from the right: the first non-empty column x gives 8 - x, so column
		// 7 gives 1.
		for (int x = 8; x >= 0; x--) 
		{
			bool isEmpty = true;
			for (int y = 0; y < 9; y++)
			{
				if( GM[x,y].PND is EmptyPanel )
				{
					continue;
				}
				
				isEmpty = false;
				break;
			}
			
			rightAreaCellCount = 8 - x;
			if( isEmpty == false ) break;
		}
		
		int topAreaCellCount = 0;
		// Does the same from the top row down: the first non-empty row y gives 8 - y.
		for (int y = 8; y >= 0; y--) 
		{
			bool isEmpty = true;
			for (int x = 0; x < 9; x++)
			{
				if( GM[x,y].PND is EmptyPanel )
				{
					continue;
				}
				
				isEmpty = false;
				break;
			}
			
			topAreaCellCount = 8 - y;
			if( isEmpty == false ) break;
		}
		
		int bottomAreaCellCount = 0;
		// Does the same from row 0 upward, giving the index of the first non-empty row.
		for (int y = 0; y < 9; y++) 
		{
			bool isEmpty = true;
			for (int x = 0; x < 9; x++)
			{
				if( GM[x,y].PND is EmptyPanel )
				{
					continue;
				}
				
				isEmpty = false;
				break;
			}
			
			bottomAreaCellCount = y;
			if( isEmpty == false ) break;
		}
		
		// find matched setted tiles.
		int maskWidth = leftAreaCellCount - rightAreaCellCount;
		int maskHeight = bottomAreaCellCount - topAreaCellCount;
		
		Vector3 pos2 = cam.transform.localPosition;
		pos2.x += maskWidth * JMFUtils.GM.Size * 0.5f;
		pos2.y += maskHeight * JMFUtils.GM.Size * 0.5f;
		
		cam.transform.localPosition = pos2;
		// The tutorial overlay and the background both follow the final camera position, with the
		// background at z 0.
		TutorialOverlayHandler.camPos = pos2;
		
		background.gameObject.transform.localPosition = new Vector3( pos2.x, pos2.y, 0.0f );
		 
	}
	
	private void IncreaseFailCount()
	{
		// A failure breaks the global win streak and extends this level's fail streak;
		// IncreaseWinCount does the reverse.
		DataContainer<Root>.Data.StraightWinCount = 0;
		currentLevel.StraightFailCount++;
	}

	private void IncreaseWinCount()
	{
		currentLevel.StraightFailCount = 0;
		DataContainer<Root>.Data.StraightWinCount++;
	}

	private void UpdateRandomSeed( bool useForceSeed = false )
	{
		// Seed 0 is used when forced or for a tutorial level, and currentSeed is left unchanged on
		// that path.
		if ( useForceSeed || CheckTutorialLevel() )
		{
			BMTool.Seed = 0;
		}
		else
		{
			string dicKey = DataContainer<Root>.Data.currentTheme.name + currentLevel.Index;
			List<int> usedSeeds = null;

			// Integer Range excludes its maximum, so seeds run from 0 to 99.
			BMTool.Seed = UnityEngine.Random.Range(0, 100);
			if ( usedSeedDict.ContainsKey( dicKey ) )
			{
				usedSeeds = usedSeedDict[ dicKey ];
				// Once all 100 values have been used the list is cleared; without that, the retry
				// loop below would never end.
				if ( usedSeeds.Count >= 100 )
				{
					usedSeeds.Clear();
				}

				while ( usedSeeds.Contains( BMTool.Seed ) )
				{
					BMTool.Seed = UnityEngine.Random.Range(0, 100);
				}
			}
			else
			{
				usedSeeds = new List<int>();
				usedSeedDict.Add( dicKey, usedSeeds );
			}

			currentSeed = BMTool.Seed;
			usedSeeds.Add( BMTool.Seed );
		}
	}

	private bool CheckTutorialLevel()
	{
		return false;
	}

	private void CallEditScene()
	{
		// Closes the stage event as a loss and opens the level editor on the current level.
		DWATTHelper.endStageEvent (false, -1);
		Scene.ChangeTo ("LevelEditorScene", currentLevel);
	}

	private void ChangeScene( string scene, object param )
	{
		Debugger.Assert (scene != null, "PlaySceneHandler.ChangeScene scene is null");
		Debugger.Assert (param != null, "PlaySceneHandler.ChangeScene param is null");

		Scene.ChangeTo (scene, param);
	}

	/// <summary>
	/// Coins for each grade step: 2 for the first, 4 for the second and 8 for the third.
	/// </summary>
	private static readonly int[] ACHIEVE_COIN = new int[] { 2, 4, 8 };
}
