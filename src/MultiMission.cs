/*
 * Drives the level-goal display: depending on the current level's flags it shows a collect panel
 * with a single counter, a row of pooled jam targets that slide in and are replaced as they
 * finish, or a boss health bar with its attack icons. UpdateMission resets everything through
 * Init, builds whichever displays the level asks for and subscribes handlers to JMFRelay events.
 * Each count handler passes through SetComletedTarget into SetTargetAnimation, which updates the
 * number and, on completion, plays the win effect or sends a jam target out. When a jam target
 * leaves, SetCompleteAnimation returns it to the pool, creates the next jam and calls
 * ShowingObject to slide the row back into place. In jam games, targetMode and missions are kept
 * parallel, so targetMode[i] names the target held in missions[i].
 */
using UnityEngine;
using System.Collections.Generic;
using PriveLio.Diagnostics;
using Holoville.HOTween;

public class MultiMission : MonoBehaviour
{
	/// <summary>
	/// Panel that shows how many jams are still waiting beyond the visible row, and the colour of
	/// the next one; used only in jam games.
	/// </summary>
	public GameObject readyTarget;
	
	/// <summary>
	/// Shared collect panel; every collect-style goal in UpdateMission writes to these same
	/// objects, so a later goal overwrites an earlier one.
	/// </summary>
	public GameObject collectMission;
	public tk2dSprite collectBg;
	public tk2dSprite collectItem; 
	public tk2dTextMesh collectCount;
	public GameObject imgLarvaAnt;

	public GameObject bossParent;
	public GameObject bossPocket;
	public Animator bossAnimator;
	public tk2dSlicedSprite bossBorad;
	public tk2dSlicedSprite imgBossHealth;
	public tk2dTextMesh txtBossHealth;
	/// <summary>
	/// Attack icon slots on the boss board; SetBossAttackObject indexes the first MAX_COUNT
	/// entries.
	/// </summary>
	public GameObject[] attacks;

	
	private const int MAX_COUNT = 6;
	/// <summary>
	/// Counts SetMissionInfo calls; CreateJam uses it as the index into the level's jamCollectList
	/// and numToGet.
	/// </summary>
	private int objectCount;   
	/// <summary>
	/// Incremented once per target each time ShowingObject tweens the row, and decremented when a
	/// target completes.
	/// </summary>
	private int currentCount;
	/// <summary>
	/// Number of jam targets shown at once, taken from the level's jamCollectCycle.
	/// </summary>
	private int showCount;
	/// <summary>
	/// Jam targets completed so far; also stored through GameData.SetCompleteJamMission.
	/// </summary>
	private int completeCount;
	/// <summary>
	/// Jams not yet created (jamCollectCount minus objectCount); it is recomputed in CreateJam,
	/// ShowingObject and GetTargetIndexByColorIndex.
	/// </summary>
	private int remainJamCount;
	/// <summary>
	/// Mission keys: collect kinds, "COLLECT_JAM_&lt;color&gt;" for jams, or attack sprite names in
	/// boss games.
	/// </summary>
	private List<string> targetMode = new List<string>();   
	private List<GameObject> missions = new List<GameObject>();
	/// <summary>
	/// Slide-in slots for the jam row; ShowingObject sends missions[i] to targetPos[i].
	/// </summary>
	private List<Vector3> targetPos = new List<Vector3>();  
	/// <summary>
	/// One entry per created jam, holding its level-list index and a cleared flag; IsSameColor and
	/// SetCompleteAnimation read and update it.
	/// </summary>
	private List<JamInfo> jamInfoList = new List<JamInfo>();
	
	private Boss boss;
	/// <summary>
	/// MOVE while a completed target is animating out; ShowingObject returns early in that state.
	/// </summary>
	private JAM_STATE jamState = JAM_STATE.STOP;
	/// <summary>
	/// Set when a level has both larva and ant goals, so their two counts are shown as one sum.
	/// </summary>
	private bool isLarvaAntGame = false;


	#region PROPERTIES
	public List<Vector3> TargetPos
	{
		get { 
			return targetPos; 
		}
	}
	#endregion PROPERTIES
	
	#region MONOBEHAVIOUR_METHODS

	/// <summary>
	/// Caches the Boss component that the boss handlers and DoActionBoss call into.
	/// </summary>
	void OnEnable()
	{
		boss = bossAnimator.GetComponent<Boss>();
	}

	/// <summary>
	/// Returns every pooled target to BMPool; the list itself is left as it is.
	/// </summary>
	void OnDisable()
	{
		for(int i=0; i < missions.Count; i++)
		{
			BMPool.Abandon(missions[i]);
		}
	}
	#endregion MONOBEHAVIOUR_METHODS
	
	#region INSTANCE_METHODS
	/// <summary>
	/// Puts the component back into a blank state before a level is built: targets go back to the
	/// pool, all relay handlers are removed, lists and counters are zeroed and every panel is
	/// hidden.
	/// </summary>
	private void Init()
	{
		// Runs before missions.Clear() so the pooled targets are handed back before their
		// references are lost.
		OnDisable();
		DeleteEvent();
		
		targetMode.Clear();
		missions.Clear();    
		jamInfoList.Clear();
		
		objectCount = 0;     
		currentCount = 0;       
		completeCount = 0;
		GameData.SetCompleteJamMission(completeCount);
		
		showCount = JMFUtils.GM.CurrentLevel.jamCollectCycle;
		
		readyTarget.SetActive(false);       
		bossParent.SetActive(false);
		collectMission.SetActive(false);
		isLarvaAntGame = false;
		
		// Must run after showCount is read, because the number of slots it builds follows the same
		// jamCollectCycle value.
		GetMissionPosition();
	}
	
	
	/// <summary>
	/// Entry point for a new level. It checks each goal flag in turn, sets up that goal's display
	/// and subscribes its handler; more than one flag can apply.
	/// </summary>
	public void UpdateMission() 
	{
		Init(); 

		// Never changes, so cracker and sinker (!isDaisyLeft) get the mirrored layout and the
		// other collect goals get the left layout.
		bool isDaisyLeft = true;
		if( true == JMFUtils.GM.CurrentLevel.isCollectCracker )
		{ 
			ResetCollectGame( Mission.GetCollectBG("cracker"), Mission.GetMissionIconName[(int)TREASURE_TYPE.CRACKER], JMFUtils.GM.ShadedCount, !isDaisyLeft);
			SetMissionInfo(Mission.KIND.COLLECT_CRACKER.ToString()); 
			JMFRelay.OnChangeRemainShadeForDisplay += OnChangeRemainShade;
		}   
		if( true == JMFUtils.GM.CurrentLevel.isEliminateBowl )
		{             
			ResetCollectGame( Mission.GetCollectBG("woodenbowl"), Mission.GetMissionIconName[(int)TREASURE_TYPE.WOODENBOWL2]
			                 , WoodenBowlPanel.TotalCount, isDaisyLeft);
			SetMissionInfo(Mission.KIND.ELIMINATE_BOWL.ToString()); 
			JMFRelay.OnChangeRemainIce += OnChangeRemainIce;
			
		}                   
		if( true == JMFUtils.GM.CurrentLevel.isEliminateLarva )
		{      
			ResetCollectGame( Mission.GetCollectBG("worm"), Mission.GetMissionIconName[(int)TREASURE_TYPE.GROWING_O], GrowingMonster.TotalCount, isDaisyLeft);
			SetMissionInfo(Mission.KIND.ELIMINATE_LARVA.ToString(), Mission.GetMissionIconName[(int)TREASURE_TYPE.GROWING_O], GrowingMonster.TotalCount); 
			JMFRelay.OnChangeRemainGrowing += OnChangeRemainGrowing;
		} 
		if( true == JMFUtils.GM.CurrentLevel.isEliminateAnt )
		{             
			// Set before the ant call to ResetCollectGame, so that call replaces the larva-only
			// count with larva plus ant.
			if(true == JMFUtils.GM.CurrentLevel.isEliminateLarva)
				isLarvaAntGame = true;
			ResetCollectGame( Mission.GetCollectBG("worm"), Mission.GetMissionIconName[(int)TREASURE_TYPE.ANT], Ant.TotalCount, isDaisyLeft);
			SetMissionInfo(Mission.KIND.ELIMINATE_ANT.ToString(), Mission.GetMissionIconName[(int)TREASURE_TYPE.ANT], Ant.TotalCount); 
			JMFRelay.OnChangeRemainAnt += OnChangeRemainAnt;
		}  
		if( true == JMFUtils.GM.CurrentLevel.isGetTypesGame )
		{             
			readyTarget.SetActive(true); 
			
			// Each CreateJam places a target off screen to the right; ShowingObject then slides
			// all of them into their slots.
			for(int i=0; i<showCount; i++)
				CreateJam();
			
			ShowingObject();
			
			tk2dTextMesh count = readyTarget.transform.Find("Count").GetComponent<tk2dTextMesh>();
			count.text = string.Format("{0}", JMFUtils.GM.CurrentLevel.jamCollectCount);
			
			// The jewel handler is only attached when there is at least one jam to collect.
			if(JMFUtils.GM.CurrentLevel.jamCollectCount > 0)
				JMFRelay.OnCollectJewel += OnCollectJewel;
		}
		
		if( true == JMFUtils.GM.CurrentLevel.isSinkerGame )
		{          
			int sinkerCount = JMFUtils.GM.CurrentLevel.jamSpoon;
			
			ResetCollectGame( Mission.GetCollectBG("sinker"), Mission.GetMissionIconName[(int)TREASURE_TYPE.TREASURE], sinkerCount, !isDaisyLeft);
			SetMissionInfo(Mission.KIND.COLLECT_TREASURE.ToString()); 
			
			// Subscribes only when the delegate is empty, so the handler is never added a second
			// time.
			if(null == JMFRelay.OnCollectTreasureForDisplay)
				JMFRelay.OnCollectTreasureForDisplay += this.OnCollectTreasureForDisplay;
		} 		
		
		if( true == JMFUtils.GM.CurrentLevel.isBossGame )
		{              
			ResetBossGame(); 
			SetBossAttackObject();

			// Stores attack sprite names in targetMode so IsContainAttackWeapon can test for them.
			// attackBossList must have attackTypeCount entries.
			for(int i=0; i<JMFUtils.GM.CurrentLevel.attackTypeCount; i++)
			{
				int index = JMFUtils.GM.CurrentLevel.attackBossList[i];
				targetMode.Add(Mission.GetAttackSpriteName[index]);
			}

			if(null == JMFRelay.OnHitBoss)
				JMFRelay.OnHitBoss += this.OnHitBoss;
		}  
	}

	/// <summary>
	/// Fills a generic target that has "item", "body" and "Count" children. An empty icon name
	/// hides both sprites.
	/// </summary>
	public void SetTargetElseInfo(GameObject target, string iconName, int targetCount, string countFormat = "")
	{
		Debugger.Assert(target != null, "MultiMission.SetTargetElseInfo target is null");
		Debugger.Assert(iconName != null, "MultiMission.SetTargetElseInfo iconName is null");

		tk2dSprite item = target.transform.Find("item").GetComponent<tk2dSprite>();
		tk2dSprite body = target.transform.Find("body").GetComponent<tk2dSprite>();

		if(iconName != string.Empty)
		{ 
			item.SetSprite(iconName);
			item.gameObject.SetActive(true);
			body.SetSprite(iconName);
			body.gameObject.SetActive(true);
		}
		else
		{
			item.gameObject.SetActive(false);
			body.gameObject.SetActive(false);
		}
		
		tk2dTextMesh count = target.transform.Find("Count").GetComponent<tk2dTextMesh>();
		// countFormat takes priority; with no format, a positive count is shown as a plain number
		// and zero or a negative count shows nothing.
		if(countFormat != string.Empty)
			count.text = targetCount.ToString(countFormat);
		else if( 0 < targetCount)
		{
			Debug.Log("count ; " +  targetCount.ToString());
			count.text = targetCount.ToString();
		}
		else
			count.text = string.Empty;
		
		if(JMFUtils.GM.CurrentLevel.isScoreGame)
			count.transform.localPosition = new Vector3(0, -0.1f, count.transform.localPosition.z);
		
		count.gameObject.SetActive(true);
	} 
	
	
	/// <summary>
	/// Like SetTargetElseInfo, but for a MissionTarget. The jam sprite comes from the icon name,
	/// and an empty icon leaves the sprites unchanged.
	/// </summary>
	public void SetJamTargetInfo(GameObject target, string iconName, int targetCount, string countFormat = "")
	{
		Debugger.Assert(target != null, "MultiMission.SetJamTargetInfo target is null");
		Debugger.Assert(iconName != null, "MultiMission.SetJamTargetInfo iconName is null");

		MissionTarget mission = target.GetComponent<MissionTarget>();
		tk2dSprite item = mission.item;
		tk2dSprite sticker = mission.sticker;
		tk2dSlicedSprite jam = mission.jam;

		if(iconName != string.Empty)
		{ 
			item.SetSprite(iconName);
			sticker.SetSprite(iconName);
			
			jam.SetSprite(Mission.GetJamName(iconName));
			jam.gameObject.SetActive(true);
		}
		
		tk2dTextMesh count = mission.count;
		if(countFormat != string.Empty)
			count.text = targetCount.ToString(countFormat);
		else if( 0 < targetCount)
			count.text = targetCount.ToString();
		else
			count.text = string.Empty;
		
		count.gameObject.SetActive(true);
	} 
	
	
	/// <summary>
	/// Sets up the single collect panel: background, item icon, count and which side the rabbit and
	/// balloon sit on.
	/// </summary>
	private void ResetCollectGame(string bgName, string item, int count, bool isDaisyLeft)
	{   
		imgLarvaAnt.SetActive(false);
		collectMission.SetActive(true);
		
		collectMission.transform.Find("balloon").gameObject.SetActive(true);
		
		collectBg.SetSprite(bgName);
		
		collectItem.gameObject.SetActive(true);
		collectItem.SetSprite(item);
		// The icon's vertical offset follows the level flags, not the caller: bowl 0.3, then
		// sinker 0.2, then cracker 0.1, and 0 otherwise.
		float pos = 0;
		if(JMFUtils.GM.CurrentLevel.isEliminateBowl)
			pos = 0.3f;
		else if(JMFUtils.GM.CurrentLevel.isSinkerGame)
			pos = 0.2f;
		else if(true == JMFUtils.GM.CurrentLevel.isCollectCracker)
			pos = 0.1f;
		collectItem.transform.localPosition = new Vector3(0, pos, 0);
	
		// For larva-plus-ant levels the icon gives way to the combined larva/ant image and the
		// passed count is replaced by the sum.
		if(isLarvaAntGame == true)
		{
			count = GrowingMonster.TotalCount + Ant.TotalCount;
			collectItem.gameObject.SetActive(false);
			imgLarvaAnt.SetActive(true);
		}
		
		collectCount.text = string.Format("{0}", count);
		
		// false mirrors the layout: the rabbit moves left and turns 180° about Y, and the
		// background and balloon move right with the balloon unflipped.
		if(isDaisyLeft == false) 
		{
			Daisy.instance.SetDaisyType(false);
			collectMission.transform.Find("rabbit").gameObject.transform.localPosition = new Vector3(-1.54f, -4.14f, 0f);
			collectMission.transform.Find("rabbit").gameObject.transform.localRotation = Quaternion.Euler(0, -180, 0);
			
			collectBg.gameObject.transform.localPosition = new Vector3(3.27f, -3.58f, 0f);
			collectMission.transform.Find("balloon").gameObject.transform.localPosition = new Vector3(2.26f, -0.65f, 0f);
			collectMission.transform.Find("balloon").GetComponent<tk2dSprite>().FlipX = false;
		}
		else
		{
			Daisy.instance.SetDaisyType(true);
			collectMission.transform.Find("rabbit").gameObject.transform.localPosition = new Vector3(4.28f, -4.14f, 0f);
			collectMission.transform.Find("rabbit").gameObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
			
			collectBg.gameObject.transform.localPosition = new Vector3(-1.51f, -3.58f, 0f);
			collectMission.transform.Find("balloon").gameObject.transform.localPosition = new Vector3(-0.85f, -0.65f, 0f);
			collectMission.transform.Find("balloon").GetComponent<tk2dSprite>().FlipX = true;
		}
	}
	
	/// <summary>
	/// Starts the boss at power 100, with the health bar at its full 160×26 and the text showing
	/// "100%".
	/// </summary>
	private void ResetBossGame()
	{    
		boss.BossPower = 100; 
		boss.bossState = BOSS_STATE.IDLE;
		bossParent.SetActive(true);
		bossPocket.SetActive(true);
		readyTarget.SetActive(false);
		
		imgBossHealth.gameObject.SetActive(true);
		imgBossHealth.dimensions = new Vector2(160, 26);
		txtBossHealth.text = string.Format("{0}%", boss.BossPower);     	
	}
	
	/// <summary>
	/// Returns 0.8 for "mission_bgice" and "mission_cage", and 1 for any other name.
	/// </summary>
	private float GetIconScaleByName(string iconName)
	{
		Debugger.Assert(iconName != null, "MultiMission.GetIconScaleByName iconName is null");

		if(iconName == "mission_bgice")
			return 0.8f;
		else if(iconName == "mission_growing") 
			return 1f;
		else if(iconName == "mission_cage") 
			return 0.8f;
		else
			return 1f;
	}
	
	/// <summary>
	/// More than four attack types use a taller board (161 instead of 130). The first attackCount
	/// slots get their sprites and the rest of the six are hidden.
	/// </summary>
	private void SetBossAttackObject()
	{                 
		int attackCount = JMFUtils.GM.CurrentLevel.attackTypeCount;
		
		if(attackCount > 4)
			bossBorad.dimensions = new Vector2(133, 161);
		else
			bossBorad.dimensions = new Vector2(133, 130);
		
		for(int i=0; i < MAX_COUNT; i++)
		{
			if(i < attackCount)
			{
				attacks[i].SetActive(true);
				int index = JMFUtils.GM.CurrentLevel.attackBossList[i];
				string name = Mission.GetAttackSpriteName[index];
				attacks[i].GetComponent<tk2dSprite>().SetSprite(name);
			}
			else
			{
				attacks[i].SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Takes one jam target from the pool and registers it. Because missions.Add happens before
	/// SetMissionInfo, the reverse lookup there finds this new object.
	/// </summary>
	private void CreateJam()
	{
		remainJamCount = JMFUtils.GM.CurrentLevel.jamCollectCount - objectCount; 
		
		GameObject go = BMPool.GetItem("missionTarget", gameObject.transform );    
		go.transform.parent = gameObject.transform;
		// Starts off screen to the right; ShowingObject later tweens it to targetPos[its index].
		go.transform.localPosition = new Vector3(10, -3.9f);
		go.name = "missionTarget" + objectCount;
		missions.Add(go);

		int colorIndex = JMFUtils.GM.CurrentLevel.jamCollectList[objectCount];
		int count = JMFUtils.GM.CurrentLevel.numToGet[ objectCount];
		 
		MissionTarget mission = go.GetComponent<MissionTarget>();
		mission.Init();
		mission.CollectCount = count;
		SetMissionInfo("COLLECT_JAM_" + colorIndex, Mission.GetBlockName(colorIndex), count, objectCount);
		
		// SetMissionInfo has already incremented objectCount, so objectCount-1 is this jam's
		// level-list index (the first jam gets 0).
		jamInfoList.Add( new JamInfo( colorIndex, false, objectCount-1, "COLLECT_JAM_" + colorIndex));
	}
	
	/// <summary>
	/// Slides every current target to its slot and refreshes the ready panel, then lets the player
	/// move again once the sequence completes.
	/// </summary>
	private void ShowingObject()
	{
		int length = 0;
		int index = 0;
		
		// CanMove is set to true only when this sequence finishes; none of the early returns below
		// reach it.
		Sequence seq = new Sequence(new SequenceParms().OnComplete(()=> 
		                                                            { 
			JMFUtils.GM.CanMove = true; 
		}));

		if(JMFUtils.GM.CurrentLevel.isGetTypesGame)
			length = showCount;
		else
		{
			length = 1;
			if( 0 < completeCount)
				return;
		}

		// No slide-in happens while a completed target is still leaving (MOVE). The first call
		// from UpdateMission and the one after an exit run with STOP and slide the targets in.
		if( JAM_STATE.MOVE == jamState)
			return;

		// Once targets have been shown and no jams remain to be created, the row is left where it
		// is.
		if( 0 < currentCount && remainJamCount == 0)
			return;

		if( true == JMFUtils.GM.IsClearedLevel(JMFUtils.GM.CurrentLevel))
			return;

		// Needs targetPos.Count >= missions.Count. With jamCollectCycle set to 3, the three
		// targets get 0.3 s moves each followed by a 0.05 s gap.
		for(; index< missions.Count; index++)
		{  
			TweenParms parms = new TweenParms().Prop("localPosition", targetPos[index])
				.Ease(EaseType.EaseOutQuad)
					.OnStart(()=>{ 
				});
			
			seq.Append(HOTween.To(missions[index].transform, 0.3f, parms ) ); 
			seq.AppendInterval(0.05f);

			if(JMFUtils.GM.CurrentLevel.isGetTypesGame)
			{
				parms = new TweenParms().Prop("localScale", Vector3.one)
					.OnStart(()=>{ 
					tk2dTextMesh count = readyTarget.transform.Find("Count").GetComponent<tk2dTextMesh>();
					// The remaining number shown is read when the tween starts. For example,
					// jamCollectCount 5 with objectCount 3 shows 2.
					count.text = string.Format("{0}", JMFUtils.GM.CurrentLevel.jamCollectCount-objectCount);
				});
				
				seq.Append(HOTween.To(readyTarget.transform.Find("Count").gameObject.transform, 0.2f, parms ) );  
			}
			
			currentCount ++;
		} 
		
		seq.Play();
		
		// If jams still wait, the ready panel shows the colour at jamCollectList[objectCount];
		// otherwise the panel is hidden.
		remainJamCount = JMFUtils.GM.CurrentLevel.jamCollectCount - objectCount; 
		
		if(remainJamCount > 0 && true == JMFUtils.GM.CurrentLevel.isGetTypesGame)
		{ 
			int colorIndex = JMFUtils.GM.CurrentLevel.jamCollectList[objectCount];
			 
			tk2dSlicedSprite jam  = readyTarget.transform.Find("jam").GetComponent<tk2dSlicedSprite>();
			jam.SetSprite(Mission.GetJamName(colorIndex));
		}
		else    
			readyTarget.SetActive(false);
	}
	
	/// <summary>
	/// World position that collected pieces fly toward: the item sprite of the first target with
	/// this key in jam games, or the collect icon otherwise.
	/// </summary>
	public Vector3 GetTargetPosition(string _missionName, int index =-1)
	{                    
		Debugger.Assert(_missionName != null, "MultiMission.GetTargetPosition itemName is null");

		Vector3 targetPos = Vector3.zero;
		GameObject go = null;
		
		if( true == JMFUtils.GM.CurrentLevel.isGetTypesGame)
		{
			go = GetTargetObject(_missionName);
			MissionTarget mission = go.GetComponent<MissionTarget>();
			targetPos = mission.item.transform.position; 
		}
		else
			targetPos = collectItem.gameObject.transform.position;
		
		return targetPos;
	}

	#endregion INSTANCE_METHODS
	
	#region PUBLIC_METHODS
	/// <summary>
	/// Highlights the targets whose colour matches the tapped block (scale 1.1, opaque) and dims
	/// the others (scale 0.9, half alpha).
	/// </summary>
	public void OnClickPiece(Point pt)
	{  
		if(false == JMFUtils.GM.CurrentLevel.isGetTypesGame)
			return;
		
		int previewBlockIndex = JMFUtils.GM[pt].ColorIndex;
		
		for(int i=0; i<missions.Count; i++)
		{
			// Only the last character is parsed, so this works only with single-digit colour
			// indices in the "COLLECT_JAM_n" keys.
			string tempIndex = targetMode[i].Substring(targetMode[i].Length-1, 1);  //colorIndex value
			int getIndex = System.Convert.ToInt32(tempIndex);
			MissionTarget mission = missions[i].GetComponent<MissionTarget>();
			                      
			if(previewBlockIndex == getIndex)
			{
				mission.balloon.transform.localScale = Vector3.one * 1.1f;
				mission.item.color = new Color(1f,1f,1f,1f);
				mission.count.color = new Color(1f, 1f, 1f, 1f);  
				mission.balloon.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				mission.balloon.transform.localScale = Vector3.one * 0.9f;
				mission.item.color = new Color(1f, 1f, 1f, 0.5f);
				mission.count.color = new Color(1f, 1f, 1f, 0.5f);  
				mission.balloon.GetComponent<tk2dSprite>().color = new Color(1f,1f,1f, 0.5f);
			}
		}
	}
	
	/// <summary>
	/// Makes every target opaque again and sets each balloon back to scale 0.9.
	/// </summary>
	public void ResetTargets()
	{
		for(int i=0; i<missions.Count; i++)
		{
			MissionTarget mission = missions[i].GetComponent<MissionTarget>();
			mission.balloon.transform.localScale = Vector3.one * 0.9f;
			mission.item.color = new Color(1f,1f,1f,1f);
			mission.count.color = new Color(1f, 1f, 1f, 1f);
			mission.balloon.GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
		}
	}                    
	
	
	/// <summary>
	/// Returns true when the name is one of the boss attack names stored in targetMode; an empty
	/// list gives false.
	/// </summary>
	public bool IsContainAttackWeapon(string name)
	{
		for(int i=0; i < targetMode.Count; i++)
		{
			if(targetMode.Contains(name))
				return true;
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Returns the level-list index of the first uncleared jam of this colour, or -1 if there is
	/// none.
	/// </summary>
	public int IsSameColor(int colorIndex)
	{
		int index = -1;
		
		for(int i=0; i < jamInfoList.Count; i++)
		{
			if(jamInfoList[i].colorIndex == colorIndex && false == jamInfoList[i].isClear)   
			{
				index = jamInfoList[i].index;
				break;
			}
		}
		
		return index;
	}
	
	
	public bool IsContainTarget(string itemName, int index =-1)
	{
		Debugger.Assert(itemName != null, "MultiMission.IsContainTarget itemName is null");

		string colorIndex = itemName;
		return targetMode.Contains(colorIndex);
	} 
	
	public void DoActionBoss(string name, string next = "")
	{
		boss.PlayAnimation(name, next);
	} 

	/// <summary>
	/// Removes each handler this class may have attached. Init calls it, so a repeated
	/// UpdateMission does not leave old subscriptions behind.
	/// </summary>
	public void DeleteEvent()
	{
		if(null != JMFRelay.OnChangeRemainShadeForDisplay)
			JMFRelay.OnChangeRemainShadeForDisplay -= OnChangeRemainShade;
		
		if(null != JMFRelay.OnChangeRemainIce)
			JMFRelay.OnChangeRemainIce -= OnChangeRemainIce;
		
		if(null != JMFRelay.OnCollectJewel)
			JMFRelay.OnCollectJewel -= OnCollectJewel;
		
		if(null != JMFRelay.OnChangeRemainGrowing)
			JMFRelay.OnChangeRemainGrowing -= OnChangeRemainGrowing;
		
		if(null != JMFRelay.OnChangeRemainAnt)
			JMFRelay.OnChangeRemainAnt -= OnChangeRemainAnt;
		
		if(null != JMFRelay.OnCollectTreasureForDisplay)
			JMFRelay.OnCollectTreasureForDisplay -= this.OnCollectTreasureForDisplay;
		
		if(null != JMFRelay.OnHitBoss)
			JMFRelay.OnHitBoss -= this.OnHitBoss;
	}
	#endregion PUBLIC_METHODS


	
	#region CALLBACK_METHODS
	/// <summary>
	/// Reads the remaining shaded count from GM rather than from the event; zero or below marks the
	/// goal complete.
	/// </summary>
	private void OnChangeRemainShade()
	{
		int count = JMFUtils.GM.ShadedCount;
		bool isCompleted = (count <= 0) ? true : false;
		SetComletedTarget(Mission.KIND.COLLECT_CRACKER.ToString(), count.ToString(), isCompleted);
	}
	
	private void OnChangeRemainIce(int _iceCount)   
	{      
		bool isCompleted = (_iceCount <= 0) ? true : false;   
		
		SetComletedTarget(Mission.KIND.ELIMINATE_BOWL.ToString(), _iceCount.ToString(), isCompleted);
	}
	
	/// <summary>
	/// In a larva-plus-ant level the ants are added. For example, 3 larvae left and Ant.TotalCount
	/// 2 shows 5, and the goal completes only when both reach zero.
	/// </summary>
	private void OnChangeRemainGrowing(int _growingCount)           
	{             
		if(isLarvaAntGame == true)
			_growingCount += Ant.TotalCount;
		
		bool isCompleted = (_growingCount <= 0) ? true : false;   
		
		SetComletedTarget(Mission.KIND.ELIMINATE_LARVA.ToString(), _growingCount.ToString(), isCompleted);
	}
	
	private void OnChangeRemainAnt(int _antCount)           
	{        
		if(isLarvaAntGame == true)
			_antCount = GrowingMonster.TotalCount + _antCount;
		
		bool isCompleted = (_antCount <= 0) ? true : false;   
		
		SetComletedTarget(Mission.KIND.ELIMINATE_ANT.ToString(), _antCount.ToString(), isCompleted);
	}
	
	/// <summary>
	/// Negative remainders are clamped to 0 so the label never shows a negative number.
	/// </summary>
	private void OnCollectJewel(int index, int remainCount)
	{            
		remainCount = Mathf.Max(0, remainCount);
		bool isCompleted = (remainCount <= 0) ? true : false; 
		
		SetComletedTarget("COLLECT_JAM_" + index, remainCount.ToString(), isCompleted);
	}
	
	private void OnCollectTreasureForDisplay(TREASURE_TYPE type, int remainCount)
	{   		
		bool isCompleted = (remainCount <= 0) ? true : false; 
		
		SetComletedTarget(Mission.KIND.COLLECT_TREASURE.ToString(), remainCount.ToString(), isCompleted);
	}
	
	/// <summary>
	/// Same as OnCollectJewel, but the key is COLLECT_FRUITS followed by the index.
	/// </summary>
	private void OnCollectJewelWithAnimation(int index, int remainCount)
	{            
		remainCount = Mathf.Max(0, remainCount);
		bool isCompleted = (remainCount <= 0) ? true : false; 
		
		SetComletedTarget(Mission.KIND.COLLECT_FRUITS.ToString() + index, remainCount.ToString(), isCompleted);
	}
	
	/// <summary>
	/// Each hit takes one point off the boss power. At zero the power is clamped, the pocket is
	/// hidden, the die animation plays and GM.Pump takes bossPump.
	/// </summary>
	private void OnHitBoss()
	{  
		boss.BossPower --;
		boss.PlayAnimation("hit"); 
		
		if(boss.BossPower <= 0)
		{    
			BMSoundHelper.Play("boss_death");

			boss.BossPower = 0;
			bossPocket.SetActive(false);
			boss.PlayAnimation("die");
			
			JMFUtils.GM.Pump = JMFUtils.GM.bossPump;
		} 
		
		BMSoundHelper.Play("boss_damage");
		
		CrashEffect crashEffect = BMPool.GetItem<CrashEffect>("BossHit", null );
		// The position is set before the object is parented, so these are world coordinates; the
		// parent only keeps it with the boss.
		crashEffect.transform.position = new Vector3(-0.36f, 308, -54.5f);
		crashEffect.transform.parent = bossParent.transform;
		crashEffect.Play();
		
		txtBossHealth.text = string.Format("{0}%", boss.BossPower);      
		AnimateBossHealth(imgBossHealth, boss.BossPower);
	}  
	
	#endregion CALLBACK_METHODS
	
	#region PRIVATE_METHODS
	/// <summary>
	/// Bar width is 1.58 per power point, kept between 12 and 160. For example, power 50 gives 79,
	/// power 100 gives 158 and power 5 gives 7.9, raised to 12; at 0 the bar is hidden and null is
	/// returned.
	/// </summary>
	private Tweener AnimateBossHealth(tk2dSlicedSprite go, float remainCount)
	{
		Debugger.Assert(go != null, "MultiMission.AnimateBossHealth go is null");

		float healthValue = 1.58f * remainCount;

		if(healthValue > 160)
			healthValue = 160;
		else if(healthValue < 12)
			healthValue = 12;
		
		if(remainCount <= 0)
		{
			imgBossHealth.gameObject.SetActive(false);
			return null;
		}
		
		TweenParms parms = new TweenParms().Prop("dimensions", new Vector2(healthValue, 26))
			.Ease(EaseType.EaseOutQuad).OnComplete( ()=>{ 
		});
		
		return HOTween.To(go, 0.2f, parms ); 
	}

	
	/// <summary>
	/// In jam games it looks up the target by key; in other games it passes null, and
	/// SetTargetAnimation then uses the shared collectCount.
	/// </summary>
	private void SetComletedTarget(string objectName, string targetText, bool isCompleted)
	{          
		Debugger.Assert(objectName != null, "MultiMission.SetComletedTarget objectName is null");
		Debugger.Assert(targetText != null, "MultiMission.SetComletedTarget targetText is null");

		GameObject target = null;
		if(JMFUtils.GM.CurrentLevel.isGetTypesGame)
			target = GetTargetObject(objectName);
		
		SetTargetAnimation(target, targetText, isCompleted, objectName);
	}
	
	
	/// <summary>
	/// Updates the jam fill of the first target with this key, and does nothing if no target has
	/// that key.
	/// </summary>
	private void SetTargetJam(string objectName, string targetText)
	{
		Debugger.Assert(objectName != null, "MultiMission.SetTargetJam objectName is null");
		Debugger.Assert(targetText != null, "MultiMission.SetTargetJam targetText is null");

		GameObject target = GetTargetObject(objectName);
		int targetIndex = GetTargetIndexByMode(objectName);
		if(target == null)
			return;
		
		MissionTarget mission = target.GetComponent<MissionTarget>();
		mission.UpdateJam(targetText);
	} 
	

	/// <summary>
	/// Writes the new count and pulses it. On completion a jam target is sent out; in other games
	/// Daisy plays "win" and the balloon is hidden. In jam games target must be non-null.
	/// </summary>
	private void SetTargetAnimation(GameObject target, string countText, bool isCompleted, string objectName)
	{       
		Debugger.Assert(countText != null, "MultiMission.SetTargetAnimation countText is null");

		tk2dTextMesh count = null;
		GameObject go = null; 
		if(JMFUtils.GM.CurrentLevel.isGetTypesGame)
		{
			 
			MissionTarget mission = target.GetComponent<MissionTarget>();
			count = mission.count;
			go = mission.gameObject;
			mission.UpdateJam(countText);
		}
		else
			count = collectCount;
		
		// The pulse and sound play only when the text actually changes, so repeated events with
		// the same count stay silent.
		if(countText != count.text)
		{
			count.text = countText;
			AnimateGain(count.gameObject);
		}
		
		if(isCompleted)
		{
			BMSoundHelper.Play("goal_complete");
			if( JMFUtils.GM.CurrentLevel.isGetTypesGame)
				SetCompleteAnimation(go, objectName);
			else
			{
				Daisy.instance.PlayAnimation("win");
				collectMission.transform.Find("balloon").gameObject.SetActive(false);
			}
		}
	}     
	
	/// <summary>
	/// Removes a finished jam target from play and animates it out; the tween's completion brings
	/// in the next jam.
	/// </summary>
	private void SetCompleteAnimation(GameObject go, string objectName)
	{
		Debugger.Assert(go != null, "MultiMission.SetCompleteAnimation go is null");

		// Blocks ShowingObject until the completion callback sets the state back to STOP.
		jamState = JAM_STATE.MOVE;
		
		currentCount --;  
		completeCount ++;
		// List.Remove drops the first matching entry from each list, so later targets move down
		// one index and keep targetMode and missions aligned.
		targetMode.Remove(objectName);
		missions.Remove(go);       
		
		
		if(JMFUtils.GM.CurrentLevel.isGetTypesGame)
		{
			MissionTarget mission = go.GetComponent<MissionTarget>();
			mission.count.gameObject.SetActive(false);
			mission.balloon.gameObject.SetActive(false);
		}
		else
		{
			go.transform.Find("Count").gameObject.SetActive(false);
			go.transform.Find("balloon").gameObject.SetActive(false);
			go.transform.Find("item").gameObject.SetActive(false);
		}
		
		// Runs after the exit tween: the target goes back to the pool, the next jam is created if
		// any remain, and the row slides into its new slots.
		Sequence seq = new Sequence(new SequenceParms().OnComplete(()=> 
		{
			BMPool.Abandon(go); 
			
			if(objectCount < JMFUtils.GM.CurrentLevel.jamCollectCount)
				CreateJam();
			
			jamState = JAM_STATE.STOP;
			ShowingObject(); 
		}));
		
		// Timeline: drop to y -3 (0.2 s), four 0.1 s tilts, then fall to y -5.1 at z 10 (0.2 s),
		// 0.8 s in all.
		TweenParms parms = new TweenParms().Prop("localPosition", new Vector3(go.transform.localPosition.x, -3, 0))
			.Ease(EaseType.EaseOutQuad);
		
		seq.Append(HOTween.To(go.transform, 0.2f, parms ) );  
		
		float angle = 10;
		
		// The angle flips each pass, giving 10, -10, 10, -10.
		for(int i=0; i<4; i++)      
		{
			parms = new TweenParms().Prop("localRotation", new Vector3(go.transform.localRotation.x, go.transform.localRotation.y, angle ))
				.Ease(EaseType.EaseOutQuad); 
			
			seq.Append(HOTween.To(go.transform, 0.1f, parms ) ); 
			
			angle *= -1;
		}
		
		parms = new TweenParms().Prop("localPosition", new Vector3(go.transform.localPosition.x, -5.1f, 10))
			.Ease(EaseType.EaseOutQuad); 
		
		seq.Append(HOTween.To(go.transform, 0.2f, parms ) );
		
		parms = new TweenParms().Prop("localScale", Vector3.one * 0.5f)
			.Ease(EaseType.EaseOutQuad);  
		
		// Inserted at 0.5 s, so the shrink to half size overlaps the tilt and fall and ends at
		// 1.05 s.
		seq.Insert(0.5f, HOTween.To(go.transform, 0.55f, parms ) );
		
		seq.Play();  
		
		GameData.SetCompleteJamMission(completeCount);
		
		// Marks only the first uncleared entry with this key, so two jams of the same colour are
		// cleared one at a time.
		for(int i=0; i<jamInfoList.Count; i++)
		{	
			if(jamInfoList[i].name == objectName && false == jamInfoList[i].isClear)
			{
				jamInfoList[i].SetClear();
				break;
			}
		}
	}

	/// <summary>
	/// Returns the target whose key matches: the first match going forward, or the last with
	/// reverse; null if there is none.
	/// </summary>
	private GameObject GetTargetObject(string mode, bool reverse = false)
	{
		Debugger.Assert(mode != null, "MultiMission.GetTargetObject mode is null");

		GameObject target = null;

		if(reverse)
		{
			for(int i=targetMode.Count-1; i >=0 ; i--)
			{  
				if(targetMode[i] == mode)
				{
					target = missions[i];
					break;
				}
			}
		}
		else
		{
				for(int i=0 ; i< targetMode.Count ; i++)
				{  
					if(targetMode[i] == mode)
					{
						target = missions[i];
						break;
					}
					
				}
		}
		return target;
	}
	
	/// <summary>
	/// Index of the first matching key, or -1.
	/// </summary>
	private int GetTargetIndexByMode(string mode)
	{
		Debugger.Assert(mode != null, "MultiMission.GetTargetIndexByMode mode is null");

		int index = -1;

		for(int i=0 ; i< targetMode.Count ; i++)
		{  
			if(targetMode[i] == mode)
			{
				index = i;
				break;
			}			
		}
		
		return index;
	}
	
	/// <summary>
	/// Searches only the visible window. For example, jamCollectCount 5, completeCount 1 and
	/// showCount 3 give remainJamCount 1, so indices 1 to 3 are checked; the shared remainJamCount
	/// is overwritten here.
	/// </summary>
	private int GetTargetIndexByColorIndex(int colorIndex)
	{
		string mode = "COLLECT_JAM_" + colorIndex;           
		
		remainJamCount = JMFUtils.GM.CurrentLevel.jamCollectCount - completeCount - showCount;
		
		for(int i=completeCount;  i <  (JMFUtils.GM.CurrentLevel.jamCollectCount  - remainJamCount) ; i ++)
		{
			Debugger.Assert(i < MAX_COUNT, "MultiMission.GetTargetIndexByColorIndex index is Over.");
			if(targetMode[i] == mode)
				return i;			
		} 
		
		return -1;
	}
	

	/// <summary>
	/// Always returns false.
	/// </summary>
	private bool isCompletedColorMission(int colorIndex)
	{
		
		return false;
	}
	

	/// <summary>
	/// Builds the row slots at y -3.68: one centred slot, two at x -2 and 2.13, or three at x
	/// -2.46, 0.5 and 3.55. Other counts add no slots.
	/// </summary>
	private void GetMissionPosition()
	{
		targetPos.Clear();                                                                                           
		int type; 
		if(JMFUtils.GM.CurrentLevel.isGetTypesGame)
			type = JMFUtils.GM.CurrentLevel.jamCollectCycle;
		else
			type = 1;
		
		Vector3 posTargetOne = new Vector3();  
		Vector3 posTargetTwo = new Vector3();
		Vector3 posTargetThree = new Vector3();  
		
		
		float pos = -3.68f;
		
		switch(type)
		{ 
			case 1:                                                    
				posTargetOne = new Vector3(0f, pos, 0);
				targetPos.Add(posTargetOne);
				break; 
			case 2:                             
				posTargetOne = new Vector3(-2, pos, 0);
				targetPos.Add(posTargetOne);
				posTargetTwo = new Vector3(2.13f, pos, 0);
				targetPos.Add(posTargetTwo);
				break;  
			
			case 3:
			
				posTargetOne = new Vector3(-2.46f, pos, 0);
				targetPos.Add(posTargetOne);
				posTargetTwo = new Vector3(0.5f, pos, 0);
				targetPos.Add(posTargetTwo);
				posTargetThree = new Vector3(3.55f, pos, 0);
				targetPos.Add(posTargetThree);
				break;
			
		}                                     
	}
	
	
	/// <summary>
	/// Plays the goal sound (or goal_complete) and pulses the object's scale.
	/// </summary>
	private Tweener AnimateGain(GameObject go, bool isCompleted = false)
	{
		Debugger.Assert(go != null, "MultiMission.AnimateGain go is null");

		if(isCompleted)      
		{  
			BMSoundHelper.Play("goal_complete");     
		}
		else
			BMSoundHelper.Play("goal");
		
		// Finishes any pulse still running on this object, tagged with the same instance id, so a
		// rapid second gain does not start from a half-scaled size.
		HOTween.Complete(go.GetInstanceID());
		
		// The object scales up to 1.5 and back over two yoyo loops, so it ends at its starting scale.
		TweenParms parms = new TweenParms().Prop("localScale", Vector3.one*1.5f)
			.IntId(go.GetInstanceID())
				.Loops(2, LoopType.Yoyo)
					.Ease(EaseType.EaseOutBack);
		
		return HOTween.To(go.transform, 0.2f, parms ); 
	}
	
	
	/// <summary>
	/// Registers a mission key and counts it in objectCount. Only calls with an index (jam targets)
	/// also fill the target's icon and count.
	/// </summary>
	private void SetMissionInfo(string mode, string iconName="", int targetCount = 0, int _index = -1)
	{
		Debugger.Assert(mode != null, "MultiMission.SetMissionInfo mode is null");
		Debugger.Assert(iconName != null, "MultiMission.SetMissionInfo iconName is null");

		targetMode.Add(mode);
		objectCount ++;
		
		if(_index == -1)
		{}
		else
		{
			// Searches in reverse so that, when colours repeat, the newest target (added last in
			// CreateJam) is the one filled.
			SetJamTargetInfo(GetTargetObject(mode, true), iconName, targetCount); 
		} 
	}

	#endregion PRIVATE_METHODS
}
