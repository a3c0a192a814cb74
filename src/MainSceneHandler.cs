/*
 * Main menu scene. On entry it reads the MAIN_RESULT passed in and shows coins, a level number and
 * a star-jam gauge out of 20. It may also queue daily-reward, star-animation and rating popups.
 * After a cleared level, the grade is added to the star-jam count and saved, the gauge is tweened,
 * and OnClickPlay queues the next level's ready popup; a full jar first queues the star-jam popup.
 * The collider object is turned on for these post-play sequences and turned off at the end of
 * coUpdateStarJam. isClickPlay keeps a single ready popup pending until it is closed or play
 * starts.
 */
using UnityEngine;
using System;
using System.Collections;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using PriveLio;



public class MainSceneHandler : MonoBehaviour, IHandlerBase, IGameScene
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	public tk2dTextMesh txtLevel;
	public tk2dSlicedSprite starJamGauge;
	public tk2dTextMesh starJamCount;

	public Animator animator;
	public GameObject levelSceneBtn;
	public CoinInfo coinInfo;
	public GameObject startBtn;
	public GameObject comingSoon;
	public GameObject collider;

	Data.Level currentLevel;
	Data.Level nextLevel;
	int grade;
	MAIN_RESULT mainResult;

	bool isClickPlay;
	int installDays;

	string savedPostfix = string.Empty;

	#region IHandlerBase members.
	/// <summary>
	///   Do Data exchange between UI and Actual Data, with Read/Write Flag.
	/// </summary>
	public void DoDataExchange()
	{
	}
	#endregion

	#region IGameScene Members.

	/// <summary>
	///   Gets the callback when scene starts.
	/// </summary>
	/// <param name="param">Parameters.</param>
	public void OnEnterScene( object param )
	{		
		Debugger.Assert( param != null, "MainScene::OnEnterScene : param is null." );
		bool isLoad = false;
		isLoad = true;

		isClickPlay = false;
		// param must be a boxed MAIN_RESULT; the unboxing cast throws on anything else.
		mainResult = (MAIN_RESULT)param;

		// The collider starts off; the checks below turn it on only after play, and
		// coUpdateStarJam turns it off when it finishes.
		collider.SetActive(false);
		levelSceneBtn.SetActive(false);
		UpdateCoin();

		installDays = Profile.DaysAfterInstall;

		if(BMSoundHelper.EnableBGM)
		{
			if(!BMSoundHelper.IsPlaying("mainscene"))
				BMSoundHelper.PlayBGM("mainscene", 0, true, true);
		}

		currentLevel = GameData.GetLastClearedLevel();

		// The shown level is one past the last cleared global index, e.g. GlobalIndex 8 shows
		// "Level 9". When no LATESTLEVEL key is saved, it is forced to 1 further down.
		int level = currentLevel.GlobalIndex+ 1;
		// LATESTLEVEL reads -1 when absent; a saved 0 together with an empty star jar after play
		// turns the collider on.
		if( mainResult == MAIN_RESULT.PLAYSCENE  &&  PlayerPrefs.GetInt(GameData.LatestKey("LATESTLEVEL"), -1) == 0 )
		{
			if(DataContainer<Data.Root>.Data.gameData.record.StarJamCount == 0)
			{
				collider.SetActive(true);
			}
		}

		//첫 스테이지 클리어시 스타잼 팝업이 뜨지 않도록 수임
		if(mainResult == MAIN_RESULT.PLAYSCENE && currentLevel.GlobalIndex == 8)
		{
			collider.SetActive(true);
		}

		// When the last cleared level is the data set's final one, the start button is swapped for
		// the coming-soon sign.
		if(currentLevel.GlobalIndex == GameData.GetLastLevelGlobalIndex() )
		{
			startBtn.SetActive(false);
			comingSoon.SetActive(true);
		}

		if(CanOpenDailyPopup())
		{
			CheckDailyReward();
		}

		//레벨계산
		if(PlayerPrefs.GetInt(GameData.LatestKey("LATESTLEVEL"), -1) == -1)
		{
			//1단계 출력
			level = 1;
		}

		txtLevel.text = string.Format("Level {0}", level );

		UpdateStarJam();
		ShowStarAnimation();

		int starJamCount = DataContainer<Data.Root>.Data.gameData.record.StarJamCount;
		// A jar at 20 or more with nothing accumulated yet turns the collider on. This is the same
		// condition under which coUpdateStarJam opens the star-jam popup.
		if( mainResult == MAIN_RESULT.PLAYSCENE &&
		    starJamCount >= 20  && 
		    DataContainer<Data.Root>.Data.gameData.record.AccumulateStarJam == 0 )
		{
			collider.SetActive(true);
		}

		if (!isLoad || PriveLio.Profile.IsEnableCheat)
		{
		
			ShowLevelSceneButton();
		}

		// Alarm registration and the rating check run on every entry to the scene.
		JPMAlarm.RegisterDailyAlarm();
		ShowRatePopup();
	}

	/// <summary>
	///   Gets the callback when scene ends.
	/// </summary>
	public void OnLeaveScene()
	{
	}
	#endregion

	public void UpdateCoin()
	{
		coinInfo.UpdateCoin();
	}

	void ShowRatePopup()
	{
		int idx = currentLevel.GlobalIndex;
		// Asks for a rating only at last-cleared global indexes 20 and 40, and skips it once
		// THANKYOU or the RATE key for that index is above 0.
		if(idx != 20 && idx != 40) return;
		if(PlayerPrefs.GetInt("THANKYOU", 0) > 0) return;
		if(PlayerPrefs.GetInt("RATE"+idx, 0) > 0) return;

		Scene.ShowPopup("HavingFunPopup", null, (result) =>{
				
			var btnType = result as string;
			// "loveit" queues the rate-us popup and "notreally" the feedback popup; either one
			// shows a thank-you popup when it returns "thankyou", and every other result does
			// nothing.
			if( btnType.Equals("loveit") )
			{
				Scene.QueuePopup("RateUsPopup", null, (result2) => {

					var btnType2 = result2 as string;
					if( btnType2.Equals("thankyou") )
					{
						Scene.ShowPopup("ThankyouPopup", null, null);
						
					}
					else if( btnType2.Equals("notnow") )
					{}					
				});	
			}
			else if( btnType.Equals("notreally") )
			{
				Scene.QueuePopup("SendFeedbackPopup", null, (result3) => {
					
					var btnType3 = result3 as string;
					if( btnType3.Equals("thankyou") )
					{
						Scene.ShowPopup("ThankyouPopup", null, null);	
					}
					
				});	
			}
			else if( btnType.Equals("close") )
			{}
				
				
		});	
	}

	private bool CanOpenDailyPopup()
	{
		string dailyReward = PlayerPrefs.GetString("REWARD_TODAY", "NONE");

		// Returns true if a REWARD_TODAY value is stored or the app was installed a day or more
		// ago; otherwise it returns true only past global index 8.
		if(!dailyReward.Equals("NONE"))
			return true;
		if(installDays >= 1)
			return true;

		//테스트 코드 (레벨 10미만이면 false)
		if(currentLevel.GlobalIndex <=8)
			return false;

		return true;
	}

	private void UpdateStarJam()
	{
		int starCount = DataContainer<Data.Root>.Data.gameData.record.StarJamCount;

		float len = 0f;
		
		// Gauge width maps 0 to 20 jams onto 16 to 101 units at 4.25 per jam, clamped at both
		// ends; for example, 10 jams gives 16 + 42.5 = 58.5.
		if(starCount <= 0)
		{
			len = 16f;		
		}
		else if(starCount >= 20)
		{		
			len = 101f;
		}
		else
		{
			len = 16f + (4.25f * starCount);
		}
		
		starJamGauge.dimensions = new Vector2(len,27f);
		// The label prints the raw count, so with 23 jams it reads 23/20 while the gauge stays at
		// 101.
		starJamCount.text = string.Format("{0}/20", starCount);
	}

	private void ShowLevelSceneButton()
	{
		levelSceneBtn.SetActive(true);
	}
	
	private void ShowStarAnimation()
	{
		// The grade goes into the field that coStarAnimation reads after its delay.
		grade = currentLevel.record.Grade;
		string name = string.Empty;

		// IsClearData works as a one-shot flag: it is cleared right after the animation starts, so
		// the grade is added to the jar only once per clear.
		if( GameData.IsClearData == false )
		{
			return;
		}

		StartCoroutine(coStarAnimation());
		GameData.IsClearData = false;

		// The count is saved at once, while the on-screen gauge catches up later in
		// coUpdateStarJam.
		DataContainer<Data.Root>.Data.gameData.record.StarJamCount += grade;
		DataContainer<Data.Root>.Data.gameData.SaveContext();

		StartCoroutine(coUpdateStarJam(name));
	}

	IEnumerator coStarAnimation()
	{
		// A local label, so the component's (and its object's) name is left alone.
		string name = string.Empty;
		yield return new WaitForSeconds(0.5f);

		BMSoundHelper.Play("starAchieved3", false, 1.0f);

		// Grades other than 1 to 3 set no star trigger.
		if(grade == 1)
		{
			animator.SetTrigger("1Star");
			name = "1Star";
		}
		else if(grade == 2)
		{
			animator.SetTrigger("2Star");
			name = "2Star";
		}
		else if(grade == 3)
		{
			animator.SetTrigger("3Star");	
			name = "3Star";
		}
	}

	private void CheckDailyReward()
	{
		// 팝업 나오는 중이면 다음 팝업 대기를 타면 안 된다.(DetectRollback.)
		if( Scene.IsPopupOpen("Day7RewardPopup") == true )
		{
			return;
		}

		// REWARD_TODAY is parsed as a date, and Days counts whole days, so 23 hours since it gives
		// 0 and skips the popup.
		string dailyReward = PlayerPrefs.GetString("REWARD_TODAY", "NONE");
		if(dailyReward.Equals("NONE"))
		{}
		else
		{
			if((DateTime.Now  - DateTime.Parse(dailyReward)).Days <= 0)
			{
				return;
			}
		}

		// When the popup closes, its callback refreshes coins, and OnClickPlay then tries to queue
		// the ready popup.
		Scene.QueuePopup("Day7RewardPopup", null, (param) => {
			//적립된 코인 갱신
			coinInfo.UpdateCoin();
			OnClickPlay();
		});
	}

	IEnumerator coUpdateStarJam(string name)
	{
		// The gauge moves 2.5 seconds in, after coStarAnimation has set its star trigger at 0.5
		// seconds.
		yield return new WaitForSeconds(2.5f);

		int count = DataContainer<Data.Root>.Data.gameData.record.StarJamCount;
		
		// Uses the same width mapping as UpdateStarJam, but tweens it linearly over 0.2 seconds.
		float len = 16f; 
		if(count <= 0)
		{
			len = 16f;		
		}
		else if(count >= 20)
		{		
			len = 101f; 	
		}
		else
		{
			len = 16f + (4.25f * count);
		}

		Vector2 length = new Vector2(len,27f);
		
		HOTween.To(starJamGauge, 0.2f, new TweenParms().Prop("dimensions", length).Ease(EaseType.Linear));

		starJamCount.text = string.Format("{0}/20", count);
		
		yield return new WaitForSeconds(0.7f);

		string clearFirst = PlayerPrefs.GetString("CLEARFIRSTLEVEL", "NONE");
		// At global index 8 the daily-reward check runs here, after the gauge, because
		// CanOpenDailyPopup may have returned false on entry.
		if(currentLevel.GlobalIndex == 8)
		{
			CheckDailyReward();
		}

		// A full jar with nothing accumulated queues the star-jam popup; OnClickPlay still runs
		// next, but it does nothing while any popup is open.
		if( DataContainer<Data.Root>.Data.gameData.record.StarJamCount >= 20  && 
		   DataContainer<Data.Root>.Data.gameData.record.AccumulateStarJam == 0 )
		{
			OnClickStarJam();
		}
		OnClickPlay();

		yield return new WaitForSeconds(0.5f);
		// The collider turns off 0.5 seconds after the popups are requested.
		collider.SetActive(false);
	}

	private void OnCallbackReadyPopup( object param )
	{
		Debugger.Assert( param != null, "MainScene::OnCallbackReadyPopup : param is null." );

		string resultStr = (string)param;
		// "play" enters the play scene with nextLevel, and "close" clears isClickPlay so the ready
		// popup can be requested again; any other result leaves isClickPlay set.
		if(resultStr.Equals("play"))
		{
			Scene.ChangeTo( "PlayScene", nextLevel );
		}		
		else if(resultStr.Equals("close"))
		{
			isClickPlay = false;
		}
	}

	private void OnClickDataSet()
	{
		string dataSetA = PlayerPrefs.GetString("DataSet", string.Empty);
		// Flips the stored set between A and B, passing any other value, including an empty one,
		// through unchanged. The container is then reloaded with that postfix and reinitialized,
		// and the choice is saved.
		if( dataSetA == "A" )
		{
			dataSetA = "B";
		}
		else if(dataSetA == "B")
		{
			dataSetA = "A";		
		}
		
		DataContainer<Data.Root>.SetPostfix( dataSetA );
		DataContainer<Data.Root>.Reload();
		DataContainer<Data.Root>.Data.Initialize();
		PlayerPrefs.SetString("DataSet", dataSetA);
		// Entered afresh, the scene shows and plays the next level of the set now in use.
		Scene.ChangeTo( "MainScene", MAIN_RESULT.START );
	}
	private void OnClickPlay()
	{
		// Three guards apply: a ready popup already requested, any popup open, or the ready popup
		// itself open.
		if(isClickPlay == true)
		{
			return;
		}
		// 팝업이 떠있을 시 Play 클릭 막음.
		if( Scene.IsPopupOpen() == true )
		{
			return;
		}

		if( Scene.IsPopupOpen("ReadyPopup") == true )
		{
			return;
		}

		// With no LATESTLEVEL saved, the last cleared level itself is offered; otherwise
		// GameData.GetNextLevel chooses the level.
		nextLevel = currentLevel;
		if(PlayerPrefs.GetInt(GameData.LatestKey("LATESTLEVEL"), -1) == -1)
		{
		}
		else
		{
			nextLevel = GameData.GetNextLevel();
		}
		// After the data set's last level there is none: startBtn is hidden, nothing opens.
		if(nextLevel == null)
		{
			return;
		}
		isClickPlay = true;

		Scene.QueuePopup( "ReadyPopup",  nextLevel , OnCallbackReadyPopup );
	}
	
	private void OnClickSetting()
	{
		Scene.ShowPopup("SettingPopup");
	}

	private void OnClickLevelScene()
	{
		Scene.ChangeTo( "LevelScene" );
	}

	private void OnClickStarJam()
	{
		Scene.QueuePopup( "StarJamPopup",  null, (result) => {
			
			// result must be a boxed bool; true refreshes the gauge and tries the ready popup
			// again.
			bool isAlert = (bool)result;
			if( isAlert == true )
			{
				UpdateStarJam();
				OnClickPlay();
			}
		});
	}
	
	
	
	void OnEscape()
	{
		// Escape here shows the quit popup at once, whereas the level scene queues it.
		Scene.ShowPopup("QuitPopup");
	}
}
