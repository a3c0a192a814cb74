/*
 * Runs the in-game play overlay. While the overlay is shown, it listens to the match relay and
 * wallet events, lets the player arm a booster through the toggle buttons and apply it to a tapped
 * board cell, and plays the overlay's animations: the settings fan-out, mission items flying to
 * their targets, the move alarm and word effects. The Equipment property is the shared state:
 * setting it shows or hides the item description and lifts or drops the toggles. The flag useItem
 * blocks new board clicks while an item's effect is still running. OnEnterUIOveray and
 * OnLeaveUIOveray must be called in pairs, because each += on a C# event adds one more handler
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriveLio.Diagnostics;
using PriveLio;
using BMCommon;
using BMCommon.PromotionPlanner;
using Data;
using HOTween = Holoville.HOTween.HOTween;
using Scene = Facade<HomeSceneMediator, SceneAction, object, string>;
using Sequence = Holoville.HOTween.Sequence;
using SequenceParms = Holoville.HOTween.SequenceParms;
using TweenParms = Holoville.HOTween.TweenParms;
using Holoville.HOTween.Plugins;
using CommonSIP;
using DataBuilder;

public class PlayOverlayHandler : MonoBehaviour, IHandlerBase, IUIOverlay
{
	/// <summary>
	/// Counts player moves since the last reset. It is zeroed in OnGameReady and wraps to 0 once it
	/// reaches the level's attackPerMove.
	/// </summary>
	public int bossMoves { get; set; }
	public Camera cam;
	public Transform effects;
	public tk2dUIMask mask;
	public GameObject curtain;
	public GameObject boardMask;
	public GameObject hand;
	public tk2dSlicedSprite itemDescription;
	public tk2dTextMesh txtItemDesc;

	public tk2dUIToggleButton spoonItem;
	public tk2dUIToggleButton removeColor;
	public tk2dUIToggleButton plusMove;
	public tk2dUIToggleButton vertMarsh;
	public tk2dUIToggleButton horizonMarsh;

	/// <summary>
	/// Board mask position captured in Awake. UpdateMaskPosition always offsets from this value, so
	/// repeated calls do not add up.
	/// </summary>
	private Vector3 orgMaskPos;
	public tk2dTextMesh winningConditionLabel;
	/// <summary>
	/// Created lazily in AnimateGain as a clone of winningConditionLabel, parented under it.
	/// </summary>
	private tk2dTextMesh winningConditionGainLabel;
	public MultiMission multiMission;

	private Plan plan = null;

	public GameObject menuBtn;
	public GameObject moveAlarm;
	public ItemButton[] itemButtons;
	public UnityEngine.GameObject[] masks;
	public tk2dSprite[] menuButtons;
	public BoxCollider[] menuColliders;

	/// <summary>
	/// Backing field for Equipment. Writing it directly, as ResetToggleItem does, skips the
	/// property's button and description updates.
	/// </summary>
	public GAME_ITEM equipment;
	/// <summary>
	/// Armed booster. The setter does nothing when the value is unchanged, so repeated disarming,
	/// such as on every player move, costs nothing.
	/// </summary>
	private GAME_ITEM Equipment
	{
		get
		{
			return equipment;
		}
		set
		{			
			if (equipment == value)
			{
				return;
			}
			equipment = value;
			// Any armed item shows the description panel; NONE hides it.
			ShowBoardMask(equipment == GAME_ITEM.NONE ? false : true);
			
			switch (equipment)
			{
			    // Disarming drops all five toggles back to z = 0 and switches each one off,
			    // whichever item was armed.
			    case GAME_ITEM.NONE:
			        Vector3 p1 = spoonItem.transform.localPosition;
			        p1.z = 0f;
			        spoonItem.transform.localPosition = p1;
			        spoonItem.IsOn = false;
			        p1 = plusMove.transform.localPosition;
			        p1.z = 0f;
			        plusMove.transform.localPosition = p1;
			        plusMove.IsOn = false;
			        p1 = removeColor.transform.localPosition;
			        p1.z = 0f;
			        removeColor.transform.localPosition = p1;
			        removeColor.IsOn = false;
			        p1 = vertMarsh.transform.localPosition;
			        p1.z = 0f;
			        vertMarsh.transform.localPosition = p1;
			        vertMarsh.IsOn = false;
			        p1 = horizonMarsh.transform.localPosition;
			        p1.z = 0f;
			        horizonMarsh.transform.localPosition = p1;
			        horizonMarsh.IsOn = false;
			        break;
			    case GAME_ITEM.SPOON:
			        txtItemDesc.text = "Tap any tile to clear it!";
			        // A one-line hint fits a 700 x 80 panel; the two-line remove-color text below
			        // needs a height of 120.
			        itemDescription.dimensions = new Vector2(700, 80);

			        Vector3 p2 = spoonItem.transform.localPosition;
			        // A z of -10 moves the armed toggle in front of the overlay, so it stays
			        // visible above the description panel.
			        p2.z = -10f;
			        spoonItem.transform.localPosition = p2;
			        break;
			    case GAME_ITEM.REMOVECOLOR:
			        txtItemDesc.text = "Tap any tile to clear\nall of that same fruits!";
			        itemDescription.dimensions = new Vector2(700, 120);
			        
			        Vector3 p3 = removeColor.transform.localPosition;
			        p3.z = -10f;
			        removeColor.transform.localPosition = p3;
			        break;
			    case GAME_ITEM.PLUSMOVE:
			        txtItemDesc.text = "Tap any tile to add 5 extra moves!";
			        itemDescription.dimensions = new Vector2(700, 80);
			        
			        Vector3 p4 = plusMove.transform.localPosition;
			        p4.z = -10f;
			        plusMove.transform.localPosition = p4;
			        break;
			    // Any other item only shows the description panel, with no text change and no
			    // button lifted.
			    default:
			        break;
			}
		}
	}

	void Awake()
	{
		useItem = false;
		
		Director.InspectPublicField(this);
		
		// Read here so UpdateMaskPosition has a fixed origin before any offset is applied.
		orgMaskPos = boardMask.transform.localPosition;
	}

	void Update()
	{
	}

    public void DoDataExchange()
    {
    }

	public void OnEnterUIOveray(object param)
	{
        // Subscribes to the match events for this overlay's lifetime. OnLeaveUIOveray removes
        // exactly the same set.
        JMFRelay.OnGameReady += OnGameReady;
        JMFRelay.OnClickPanel += OnClickPanel;
        JMFRelay.OnClickPiece += OnClickPiece;
        JMFRelay.OnFinishCombo += OnFinishCombo;
        JMFRelay.OnShuffle += OnShuffle;
        JMFRelay.OnGameOver += OnGameOver;
        JMFRelay.OnStartBonus += OnStartBonus;
        JMFRelay.OnPlayerMove += OnPlayerMove;

		Wallet.itemChangedCallback += OnChangedItem;
	}

	public void OnLeaveUIOveray()
	{		
        JMFRelay.OnGameReady -= OnGameReady;
        JMFRelay.OnClickPanel -= OnClickPanel;
        JMFRelay.OnClickPiece -= OnClickPiece;
        JMFRelay.OnFinishCombo -= OnFinishCombo;
        JMFRelay.OnShuffle -= OnShuffle;
        JMFRelay.OnGameOver -= OnGameOver;
        JMFRelay.OnStartBonus -= OnStartBonus;
        JMFRelay.OnPlayerMove -= OnPlayerMove;
		
		Wallet.itemChangedCallback -= OnChangedItem;

		// Cleared after unsubscribing so no armed item carries over to the next time the overlay
		// opens.
		ResetToggleItem();

		multiMission.DeleteEvent();
	}

	private void ResetToggleItem()
	{
		// The backing field is set directly, so the toggles and the panel are reset by hand below
		// instead of through the property's switch.
		equipment = GAME_ITEM.NONE;
		spoonItem.IsOn = false;
		plusMove.IsOn = false;
		removeColor.IsOn = false;
		vertMarsh.IsOn = false;
		horizonMarsh.IsOn = false;

		ShowBoardMask(false);
	}

	private void OnChangedItem(InventoryItem item, int count)
	{
		UpdateItems();
	}

	/// <summary>
	/// Per-level setup: hides the tutorial hand, shows and refreshes the mission panel, resets the
	/// item buttons and collapses the settings menu.
	/// </summary>
	private void OnGameReady()
	{
		hand.SetActive(false);

		if (!multiMission.gameObject.activeSelf)
			multiMission.gameObject.SetActive(true);

		multiMission.UpdateMission();

		if (JMFUtils.GM.CurrentLevel.isBossGame)
		{
			// In boss levels the boss is given this overlay's camera.
			Boss.instance.cam = cam;
		}

		for (int i = 0; i < itemButtons.Length; i++)
		{
			itemButtons[i].Reset();
		}

		// Collapsed menu buttons must not take taps; coShowButtons turns these colliders back on.
		for (int i = 0; i < menuColliders.Length; i++)
		{
			menuColliders[i].enabled = false;
		}

		bossMoves = 0;
		UpdateItems();
		UpdateMenuButtons();
	}

	/// <summary>
	/// Set while a booster's effect is running and cleared by each use routine when it finishes.
	/// OnClickPanel ignores taps while it is set.
	/// </summary>
	private bool useItem = false;
	/// <summary>
	/// Applies the armed booster to the tapped cell. Empty panels, boards still in motion and
	/// treasure pieces are ignored. With nothing armed, it only refreshes the item buttons.
	/// </summary>
	private void OnClickPanel(Point pt)
	{
		if (useItem)
		{
			return;
		}

		if (JMFUtils.GM[pt].PND is EmptyPanel)
		{
			return;
		}

		if (JMFUtils.GM[pt] != null && !JMFUtils.GM[pt].IsStable)
		{
			return;
		}

		if (JMFUtils.GM[pt] != null && JMFUtils.GM[pt].PD is TreasurePiece) 
		{
			return;    
		}

		switch (Equipment)
		{
			case GAME_ITEM.SPOON:
				useItem = true;
				StartCoroutine(UseSpoon(pt));
				break;
			case GAME_ITEM.REMOVECOLOR:
				// Remove-color clears by fruit color, so the tapped cell must hold a NormalPiece.
				if (JMFUtils.GM[pt] == null || !(JMFUtils.GM[pt].PD is NormalPiece))
				{
					return;
				}
				
				useItem = true;
				StartCoroutine(UseRemoveColor(pt));
				break;
			case GAME_ITEM.PLUSMOVE:
				// Plus-move does not depend on the tapped cell, except that a larva cell is
				// refused.
				if (JMFUtils.GM[pt] != null && JMFUtils.GM[pt].PD is LarvaPiece)
				{
					return;
				}
				
				useItem = true;
				UsePlusMoves(pt);
				break;
		}

		UpdateItems();
	}

	/// <summary>
	/// Maps the board cell from the scene camera to the overlay camera through screen space,
	/// because the effect lives in the overlay. The effect then plays for 0.5 s before the cell is
	/// hit.
	/// </summary>
	IEnumerator UseSpoon(Point pt)
	{
		// Disabled so the spoon toggle can't be switched during the effect; it is re-enabled after
		// the wait.
		spoonItem.transform.GetComponent<Collider>().enabled = false;

		Vector3 destPosition = Scene.SceneCamera.WorldToScreenPoint(JMFUtils.GM[pt].Position);
		destPosition = cam.ScreenToWorldPoint(destPosition);
		destPosition.z -= 1f;

		BMSoundHelper.Play("item_hammer");
		var effect = BMPool.GetItem<CrashEffect>("ItemSpoon");
		effect.transform.position = destPosition;
		effect.Play();
		
		yield return new WaitForSeconds(0.5f);
		
		// Read before ItemHit, so the check sees the piece that was tapped rather than what the
		// hit leaves behind.
		bool isGrowingMonster = JMFUtils.GM[pt].PD is LarvaPiece;
		spoonItem.transform.GetComponent<Collider>().enabled = true;

		// The wallet is charged only once the effect has played and the hit is about to be
		// applied.
		Wallet.Use("spoon");
		
		if (JMFUtils.GM[pt].Piece != null)
			JMFUtils.GM[pt].Piece.DestroyScore = 50;
		
		JMFUtils.GM[pt].ItemHit();
		
		if (isGrowingMonster)
		{
			JMFUtils.GM.Pump = JMFUtils.GM.growingPump;
		}
		
		useItem = false;
		// Disarming through the property also hides the description and drops the spoon toggle
		// back to z = 0.
		Equipment = GAME_ITEM.NONE;
		
		Scene.SendMessage<PlaySceneHandler>("MarkOnUseItem", "Spoon");
	}
	
	/// <summary>
	/// Collects every same-color board before the 0.5 s effect delay, then spins each target and
	/// hits it when its rotation ends.
	/// </summary>
	IEnumerator UseRemoveColor(Point pt)
	{
		var targets = JMFUtils.GM.GetSameColorList(JMFUtils.GM[pt]);
		
		Vector3 destPosition = Scene.SceneCamera.WorldToScreenPoint(JMFUtils.GM[pt].Position);
		destPosition = cam.ScreenToWorldPoint(destPosition);
		destPosition.z -= 1f;

		BMSoundHelper.Play("item_starfruitwand");
		CrashEffect effect = BMPool.GetItem<CrashEffect>("ItemMagicStick");
		effect.transform.position = destPosition;
		effect.Play();

		yield return new WaitForSeconds(0.5f);
		
		for (int i = 0; i < targets.Count; i++)
		{
			targets[i].Piece.DestroyScore = 50;
			// Each target's callback clears Equipment and useItem. The first one to finish does
			// the work, and the property's equality guard makes the rest no-ops. The wallet charge
			// below happens right after the rotations start, without waiting for them.
			targets[i].RotateAnimation(targets[i], delegate (object param)
			{	
				Board board = param as Board;
				
				if (board != null)
				{
					board.ItemHit();
				}
				
				Equipment = GAME_ITEM.NONE;
				useItem = false;
				return;
			});
		}
		
		Wallet.Use("removecolor");
		Scene.SendMessage<PlaySceneHandler>("MarkOnUseItem", "masicwand");
	}
	
	/// <summary>
	/// Runs synchronously: it adds 5 moves to the game, tells relay listeners about the +5, disarms
	/// and charges the wallet in one step.
	/// </summary>
	void UsePlusMoves(Point pt)
	{
		hand.SetActive(false);

		BMSoundHelper.Play("item_plus5move");
		JMFUtils.GM.AddExtraMoves(5);

		JMFRelay.OnChangeMove.Invoke(5);
		
		Equipment = GAME_ITEM.NONE;
		useItem = false;
		
		Wallet.Use("plusmove");
	}
	
	/// <summary>
	/// Gathers every board above and below the tapped cell, sets their pieces' combo power, then
	/// hits them in a staggered order and switches the game pump to dropPump.
	/// </summary>
	void UseVerticalMarsh(Point pt)
	{
		Board board = JMFUtils.GM[pt];
		List<Board> targets = new List<Board>();
		var effect = BMPool.GetItem<SpecialEffect>("LineBreaker01");
		effect.ShowEffectVertical(board.Position);

		targets.AddRange(board.GetBoardsInDirection(JMF_DIRECTION.UP));
		targets.AddRange(board.GetBoardsInDirection(JMF_DIRECTION.DOWN));

		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i].PD != null)
			{
				targets[i].PD.OnComboPerformPower(targets[i].Piece, PERFORMPOWER.HORIZONTAL);
			}
		}
		
		DestroyPieces(targets);
		
		JMFUtils.GM.Pump = JMFUtils.GM.dropPump;

		Equipment = GAME_ITEM.NONE;
		useItem = false;

		Wallet.Use("verticalmarsh");
	}

	void UseHorizontalMarsh(Point pt)
	{
	}

	/// <summary>
	/// Scores the whole list first, then hits each board with a delay that grows with its index.
	/// For example, with startDelay 0.1 and sequenceDelay 0.05, the board at index 2 is hit at 0.2
	/// s.
	/// </summary>
	void DestroyPieces(List<Board> _board)
	{
		JMFUtils.GM.CalcScoreBySpecialPiece(_board);

		for (int i = 0; i < _board.Count; i++)
		{
			if (_board[i].PD != null)
			{
				// Pieces already hit by a combo use their combo power; other pieces use their
				// type's base power.
				if (_board[i].Piece.isComboHit)
				{
					_board[i].Hit(false, _board[i].Piece.ComboPerformPower, JMFUtils.GM.startDelay + JMFUtils.GM.sequenceDelay * i);
				}
				else
				{
					_board[i].Hit(false, _board[i].PD.BasePerformPower, JMFUtils.GM.startDelay + JMFUtils.GM.sequenceDelay * i);
				}
			}
			else
			{
				// Boards without piece data get a plain delayed hit.
				_board[i].Hit(JMFUtils.GM.startDelay + JMFUtils.GM.sequenceDelay * i);
			}
		}
	}
	
	private void OnClickPiece(Point pt)
	{

	}
	
	private void OnFinishCombo(int comboCount)
	{
		// Only long chains earn the word effect: a combo of 9 shows nothing, and a combo of 10
		// shows it.
		if (comboCount < 10) return;
		
		WordEffects effect = BMPool.GetItem<WordEffects>("GoodJob", effects);
		effect.transform.localPosition = new Vector3(0f, 1f, 0f);
		effect.Play();
	}
	
	private void OnShuffle()
	{
		// Reuses the same pooled "GoodJob" word effect, but plays its shuffle animation.
		WordEffects effect = BMPool.GetItem<WordEffects>("GoodJob", effects);
		effect.transform.localPosition = new Vector3(0f, 1f, 0f);
		effect.PlayShuffle();
	}

	private int OnGameOver(bool isWin, int grade, int score)
	{
		// An item still armed at game over is disarmed; the return value is always 0.
		Equipment = GAME_ITEM.NONE;

		return 0;
	}

	private void OnStartBonus()
	{
	}

	/// <summary>
	/// Any move disarms the current item, then advances the boss move counter.
	/// </summary>
	private void OnPlayerMove()
	{
		Equipment = GAME_ITEM.NONE;
		++bossMoves;

		if (JMFUtils.GM.CurrentLevel.isBossGame)
			Debug.Log("move : " + bossMoves);

		// With attackPerMove 3, the count runs 1, 2, then hits 3 and resets to 0.
		if (bossMoves >= JMFUtils.GM.CurrentLevel.attackPerMove)
		{
			bossMoves = 0;
		}
	}

	private void OnClickSpoon(tk2dUIToggleButton toggle)
	{
		// Each toggle handler passes SelectItem the item to arm, the buy-popup type and the wallet
		// key used for its count.
		Debugger.Assert(toggle != null, "PlayOverlayHandler.OnClickSpoon : Toggle is null.");
		SelectItem(toggle, GAME_ITEM.SPOON, BUY_ITEM_TYPE.SPOON, "spoon");
	}

	private void OnClickRemoveColor(tk2dUIToggleButton toggle)
	{
		Debugger.Assert(toggle != null, "PlayOverlayHandler.OnClickRemoveColor : Toggle is null.");
		SelectItem(toggle, GAME_ITEM.REMOVECOLOR, BUY_ITEM_TYPE.REMOVECOLOR, "removecolor");
	}

	private void OnClickPlusMove(tk2dUIToggleButton toggle)
	{
		// On the level with GlobalIndex 18, tapping plus-move also starts the looping hand hint.
		if (JMFUtils.GM.CurrentLevel.GlobalIndex == 18)
		{
			hand.SetActive(true);
			ShowHandTutorial();
		}
		

		Debugger.Assert(toggle != null, "PlayOverlayHandler.OnClickPlusMove : Toggle is null.");
		SelectItem(toggle, GAME_ITEM.PLUSMOVE, BUY_ITEM_TYPE.PLUSMOVE, "plusmove");
	}

	/// <summary>
	/// Arms or disarms an item to match the toggle. Outside PLAY state, or while the game is making
	/// a special piece, the toggle is forced back off. When the wallet holds none of the item, the
	/// game is paused and the buy popup opens; BuyCallback resumes the game.
	/// </summary>
	private void SelectItem(tk2dUIToggleButton toggle, GAME_ITEM item, BUY_ITEM_TYPE itemType, string itemName)
	{
		if (JMFUtils.GM.State != JMF_GAMESTATE.PLAY)
		{
			toggle.IsOn = false;
			return;
		}

		if (JMFUtils.GM.IsCreateSpecial)
		{
			toggle.IsOn = false;
			return;
		}

		if (Wallet.GetItemCount(itemName) > 0) 
		{
			if (toggle.IsOn)
			{
				Equipment = item;
			}
			else
			{
				Equipment = GAME_ITEM.NONE;
			}
		}
		else
		{
			toggle.IsOn = false;
			
			JMFUtils.GM.Pause();
			Scene.ShowPopup("BuyPopup", itemType, BuyCallback);
		}
	}
	
	/// <summary>
	/// Only works during PLAY. It pauses through PlaySceneHandler, then acts on the string the
	/// popup returns. Null, empty or unknown strings send no message.
	/// </summary>
	private void ShowPausePopup()
	{
		if (JMFUtils.GM.State != JMF_GAMESTATE.PLAY)
			return;
		
		BMSoundHelper.Play("button");
		Scene.SendMessage<PlaySceneHandler>("PauseGame");
		Scene.QueuePopup("PausePopup", null, delegate(object data)
		{
			string func = data as string;
			if(!string.IsNullOrEmpty(func))
			{
				if(func.Equals("resume"))
				{
					Scene.SendMessage<PlaySceneHandler>("ResumeGame");
				}
				else if(func.Equals("quit"))
				{
					Scene.SendMessage<PlaySceneHandler>("QuitGame");
				}
				else if(func.Equals("edit"))
				{
					Scene.SendMessage<PlaySceneHandler>("CallEditScene");
				}
			}
		});
	}

	/// <summary>
	/// Fans the menu buttons upward, 2.3 units per step: index 0 moves up 2.3 and index 1 moves up
	/// 4.6. menuColliders is indexed in parallel with menuButtons, and its colliders are enabled at
	/// once rather than after the 0.2 s tween.
	/// </summary>
	IEnumerator coShowButtons()
	{
		for (int i = 0; i < menuButtons.Length; ++i)
		{
			HOTween.To(menuButtons[i].transform.parent.transform, 0.2f, new TweenParms()
				.Prop("localPosition", menuButtons[i].transform.parent.localPosition + Vector3.up * (i + 1) * 2.3f));
			
			menuColliders[i].enabled = true;
		}
		
		// The curtain is shown behind the open menu; tapping it calls OnClickSettingCurtain, which
		// closes the menu.
		curtain.SetActive(true);
		yield return new WaitForSeconds(0.5f);
	}
	
	/// <summary>
	/// Slides every menu button back onto menuBtn's position and disables its collider, hiding the
	/// curtain.
	/// </summary>
	IEnumerator coCloseButtons()
	{
		for (int i = 0; i < menuButtons.Length; ++i)
		{
			HOTween.To(menuButtons[i].transform.parent.transform, 0.2f, new TweenParms()
				.Prop("localPosition", menuBtn.transform.localPosition));
			
			menuColliders[i].enabled = false;
		}
		
		curtain.SetActive(false);
		yield return new WaitForSeconds(0.5f);
	}

	private void OnClickPause(tk2dUIItem item)
	{
		BMSoundHelper.Play("button");
		StartCoroutine(coShowButtons());
	}

	private void OnClickSettingCurtain(tk2dUIItem item)
	{
		BMSoundHelper.Play("button");
		StartCoroutine(coCloseButtons());
	}

	private void OnClickExit()
	{
		ShowPausePopup();
	}

	private void OnClickHowToPlay()
	{
		BMSoundHelper.Play("button");
		Scene.ShowPopup("HowToPlayPopup", null);
	}
	
	private void OnClickBGM()
	{
		BMSoundHelper.Play("button");
		BMSoundHelper.EnableBGM = !BMSoundHelper.EnableBGM;
		// Slot 1 is the music button and slot 0 the sound-effects button; the sprite names encode
		// the on and off states.
		menuButtons[1].spriteName = BMSoundHelper.EnableBGM ? "setting_6" : "setting_5";

		// Turning music back on restarts the play-scene track, unless it is already playing.
		if (BMSoundHelper.EnableBGM && !BMSoundHelper.IsPlaying("playscene"))
			BMSoundHelper.PlayBGM("playscene", 0, true);

	}
	
	private void OnClickSFX()
	{
        BMSoundHelper.Play("button");
		BMSoundHelper.EnableSFX = !BMSoundHelper.EnableSFX;
		menuButtons[0].spriteName = BMSoundHelper.EnableSFX ? "setting_8" : "setting_7";
	}
	
	/// <summary>
	/// Snaps the menu to its collapsed state without tweens and syncs both sound icons with the
	/// current settings.
	/// </summary>
	void UpdateMenuButtons()
	{
		curtain.SetActive(false);
		
		for (int i = 0; i < menuButtons.Length; ++i)
		{
			menuButtons[i].transform.parent.transform.localPosition = menuBtn.transform.localPosition;
			menuColliders[i].enabled = false;
		}
		
		menuButtons[0].spriteName = BMSoundHelper.EnableSFX ? "setting_8" : "setting_7";
		menuButtons[1].spriteName = BMSoundHelper.EnableBGM ? "setting_6" : "setting_5";
	}

	/// <summary>
	/// Only shows or hides the item description panel; the boardMask object is not touched here.
	/// </summary>
	private void ShowBoardMask(bool enable)
	{
		itemDescription.gameObject.SetActive(enable);
	}

	/// <summary>
	/// Called when the buy popup closes. It refreshes the counts so a purchase shows up, then
	/// resumes the game paused in SelectItem.
	/// </summary>
	private void BuyCallback(object param)
	{
		UpdateItems();

		JMFUtils.GM.Resume();
	}

	/// <summary>
	/// Walks from bd through successive neighbors in one direction, hitting each with a linearly
	/// growing delay. With delayTime 0.1, the first neighbor is hit at 0.1 s and the second at 0.2
	/// s. bd itself is not hit.
	/// </summary>
	private void DestroyDirection(Board bd, JMF_DIRECTION direction, float delayTime)
	{
		Debugger.Assert(!(bd == null), "PlayOverlayHandler.DestroyDirection : Board is null.");

		Board nextBd = bd[direction];
		float delay = delayTime;

		while(nextBd != null)
		{
			nextBd.Hit(delay);

			nextBd = nextBd[direction];
			delay += delayTime;
		}
	}

	private void UpdateMaskPositionAndSize(float height)
	{
		UpdateMaskPosition(height);
		UpdateMaskSize();
	}

	private void UpdateMaskPosition(float height)
	{
		Vector3 position = orgMaskPos;
		position.y += height;

		boardMask.transform.localPosition = position;
	}

	private void UpdateMaskScale(float _factor)
	{
		boardMask.transform.localScale = Vector3.one * _factor;
	}

	private void UpdateMaskSize()
	{
		// The mask covers the full board grid. For example, 9 columns of size 0.8 give a width of
		// 7.2.
		float width = JMFUtils.GM.MaxW * JMFUtils.GM.Size;
		float height = JMFUtils.GM.MaxH * JMFUtils.GM.Size;

		mask.size = new Vector2(width, height);
		// The tk2d mask only applies the new size once Build runs.
		mask.Build();
	}
	
	/// <summary>
	/// Shows a "+amount" popup over the winning-condition label. The clone is made once and reused.
	/// Completing any earlier tween with the same instance ID lets a new gain restart cleanly. The
	/// label rises to 0.5 above the label's position while fading to alpha 0 over 2 s.
	/// </summary>
	Sequence AnimateGain(int amount)
	{
		if (winningConditionGainLabel == null)
		{
			winningConditionGainLabel = Instantiate(winningConditionLabel);
			winningConditionGainLabel.transform.parent = winningConditionLabel.transform;
			winningConditionGainLabel.transform.localPosition = winningConditionLabel.transform.localPosition;
		}
		
		HOTween.Complete(winningConditionGainLabel.GetInstanceID());
		
		winningConditionGainLabel.color = Color.white;
		winningConditionGainLabel.text = string.Format("+{0}", amount);
		winningConditionGainLabel.scale = Vector3.one;
		// tk2dTextMesh applies text and scale changes only after Commit.
		winningConditionGainLabel.Commit();
		winningConditionGainLabel.transform.localPosition = Vector3.down * 2f;

		Vector3 toPosition = winningConditionLabel.transform.localPosition;
		toPosition.y += 0.5f;
		float duration = 2f;
		
		// Tagging the sequence with the label's instance ID is what lets the next call's
		// HOTween.Complete find and finish it.
		Sequence sequence = new Sequence(new SequenceParms().IntId(winningConditionGainLabel.GetInstanceID()));
		TweenParms parms = new TweenParms().Prop("localPosition", toPosition)
			.Ease(Holoville.HOTween.EaseType.EaseOutQuad);
		
		sequence.Insert(0, HOTween.To(winningConditionGainLabel.transform, duration, parms));
		
		parms = new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f))
			.Ease(Holoville.HOTween.EaseType.EaseInCirc);
		
		sequence.Insert(0, HOTween.To(winningConditionGainLabel, duration, parms));
		
		sequence.Play();
		
		return sequence;
	}
	
	/// <summary>
	/// Asks each item button to refresh its display. This runs after wallet changes, item use and
	/// purchases.
	/// </summary>
	void UpdateItems()
	{
		for (int i = 0; i < itemButtons.Length; i++)
		{
			itemButtons[i].UpdateItem();
		}
	}

	void OnClickEdit()
	{		
	}

	void ShowHandTutorial()
	{
		// An already running hint is left alone, so repeated taps don't stack loops.
		if (HOTween.IsTweening(hand.GetInstanceID()))
			return;
		// Loops(-1) repeats forever: the hand slides 0.2 units diagonally and back, taking 1 s per
		// cycle.
		Sequence sequence = new Sequence(new SequenceParms().Loops(-1).IntId(hand.GetInstanceID()));

		float slideValue = 0.2f;
		sequence.Append(hand.gameObject.SlideLocal(new Vector3(slideValue, -slideValue, 0f), 0.5f));
		sequence.Append(hand.gameObject.SlideLocal(new Vector3(-slideValue, slideValue, 0f), 0.5f));

		sequence.Play();
	}

	// receive message from outter
	public void SetBossReady()
	{
		multiMission.DoActionBoss("ready", string.Empty);
	}

	public void SetBossAttack()
	{
		multiMission.DoActionBoss("attack", "idle");
	}

	/// <summary>
	/// Matches on the sprite's asset name, which multiMission checks against its list.
	/// </summary>
	public bool IsContainAttackWeapon(SpriteRenderer sr)
	{
		string name = sr.sprite.name;

		if (multiMission.IsContainAttackWeapon(name))
			return true;

		return false;
	}

	public int IsSameColor(int colorIndex)
	{
		int result = multiMission.IsSameColor(colorIndex);
		return result;
	}

	public void ShowClearEffect()
	{
		StartCoroutine(coClearEffect());
	}

	IEnumerator coClearEffect()
	{
		// Waits 0.5 s before showing the clear word effect.
		yield return new WaitForSeconds(0.5f);

		WordEffects clearEffect = BMPool.GetItem<WordEffects>("ClearJam", effects);
		clearEffect.transform.localPosition = new Vector3(0f, 1f, 0f);
		clearEffect.PlayClear();
	}

	public void ShowMoveAlarm()
	{
		StartCoroutine(coAnimateMoveAlarm());
	}

	IEnumerator coAnimateMoveAlarm()
	{
		// Slides the alarm in to x = -3 with an overshoot, holds it for 4 s, then slides it out to
		// x = -15.
		TweenParms tp = new TweenParms().Prop("localPosition", new Vector3(-3, -5.84f, 0f))
			.Ease(Holoville.HOTween.EaseType.EaseOutBack);
		HOTween.To(moveAlarm.transform, 0.3f, tp);

		yield return new WaitForSeconds(4f);

		tp = new TweenParms().Prop("localPosition", new Vector3(-15, -5.84f, 0f));
		HOTween.To(moveAlarm.transform, 0.2f, tp);
	}
	
	

	/// <summary>
	/// Flies a boss-mission object from its scene position to a fixed point in the overlay. The
	/// start is mapped through screen space and takes the end's z. The object follows a curved
	/// three-point path whose middle point is 2 units lower and up to 2 units to either side. Its
	/// scale grows to 1.2x over 0.3 s while a longer tween shrinks it to 0.7x over the full flight,
	/// and the object returns to the pool when the path ends.
	/// </summary>
	public void AnimateBossMission(GameObject go, Action onComplete)
	{
		Debugger.Assert(go != null, "PlayOverlayHandler.AnimateGainMissionItem : Items are null.");
		
		Vector3 dist = Scene.SceneCamera.WorldToScreenPoint(go.transform.position);
		Vector3 start = cam.ScreenToWorldPoint(dist);
		
		Vector3 end = Vector3.zero;
		end = new Vector3(-0.36f, 308f, -54.5f);
		start.z = end.z;
		
		go.transform.position = start;		
		
		Vector3 startScale = go.transform.localScale;

		Sequence sequence = new Sequence();

		Vector3[] path = new Vector3[3];
		Vector3 s = go.transform.position;
		Vector3 e = end;
		path[0] = s;
		path[1] = new Vector3(UnityEngine.Random.Range(s.x - 2f, s.x + 2f), s.y - 2f, s.z);
		path[2] = e;
		
		// The random start delay (0 to 0.2 s) and duration (0.9 to 1.1 s) stagger objects launched
		// together.
		float delay = UnityEngine.Random.Range(0f, 0.2f);
		
		TweenParms tp = new TweenParms().Prop("localScale", startScale * 1.2f).Ease(Holoville.HOTween.EaseType.EaseOutQuad);
		sequence.Insert(delay, HOTween.To(go.transform, 0.3f, tp));
		
		tp = new TweenParms().Prop("position", new PlugVector3Path(path, Holoville.HOTween.PathType.Curved)).Ease(Holoville.HOTween.EaseType.EaseInOutQuart)
			.OnComplete(() => 
		{
			BMPool.Abandon(go);
		});
		
		float duration = UnityEngine.Random.Range(0.9f, 1.1f);
		sequence.Insert(delay, HOTween.To(go.transform, duration, tp));
		
		tp = new TweenParms().Prop("localScale", startScale * 0.7f).Ease(Holoville.HOTween.EaseType.EaseInQuad);
		sequence.Insert(delay, HOTween.To(go.transform, duration, tp));	

		sequence.Play();

		// onComplete comes from a separate empty 1.3 s sequence. That covers the longest flight:
		// 0.2 s of delay plus 1.1 s of travel is 1.3 s.
		Sequence callbackSeq = new Sequence(new SequenceParms()
			.OnComplete(() => 
		{
			if (onComplete != null)
				onComplete();
		}));
		callbackSeq.AppendInterval(1.3f);
		callbackSeq.Play();
		
	}

	/// <summary>
	/// obj is an object[] holding a GameObject at [0], a mission target key at [1] and an optional
	/// int sub-index at [2], which defaults to -1. The flight matches AnimateBossMission, except
	/// that the end point comes from the mission panel and the scale eases back to its starting
	/// size.
	/// </summary>
	public void AnimateGainMissionItem(object obj, Action onComplete)
	{
		Debugger.Assert(obj != null, "PlayOverlayHandler.AnimateGainMissionItem : Items are null.");

		object[] items = obj as object[];
		GameObject go = (GameObject)items[0];
		Vector3 dist = Scene.SceneCamera.WorldToScreenPoint(go.transform.position);
		Vector3 start = cam.ScreenToWorldPoint(dist);

		int subIndex = -1;
		if (items.Length >= 3)
			subIndex = (int)items[2];

		// Items the mission panel does not track go straight back to the pool, and onComplete is
		// never called for them.
		if (!multiMission.IsContainTarget((string)items[1], subIndex))
		{
			BMPool.Abandon(go);
			return;
		}

		Vector3 end = Vector3.zero;
		end = multiMission.GetTargetPosition((string)items[1], -1);

		start.z = end.z;

		go.transform.position = start;


		Vector3 startScale = go.transform.localScale;

		Sequence sequence = new Sequence();

		Vector3[] path = new Vector3[3];
		Vector3 s = go.transform.position;
		Vector3 e = end;
		path[0] = s;
		path[1] = new Vector3(UnityEngine.Random.Range(s.x - 2f, s.x + 2f), s.y - 2f, s.z);
		path[2] = e;

		float delay = UnityEngine.Random.Range(0f, 0.2f);

		TweenParms tp = new TweenParms().Prop("localScale", startScale * 1.2f).Ease(Holoville.HOTween.EaseType.EaseOutQuad);
		sequence.Insert(delay, HOTween.To(go.transform, 0.3f, tp));

		tp = new TweenParms().Prop("position", new PlugVector3Path(path, Holoville.HOTween.PathType.Curved)).Ease(Holoville.HOTween.EaseType.EaseInOutSine)
			.OnComplete(() =>
			{
				BMPool.Abandon(go);
			});

		float duration = UnityEngine.Random.Range(0.9f, 1.1f);
		sequence.Insert(delay, HOTween.To(go.transform, duration, tp));

		tp = new TweenParms().Prop("localScale", startScale).Ease(Holoville.HOTween.EaseType.EaseInQuad);
		sequence.Insert(delay, HOTween.To(go.transform, duration, tp));

		sequence.Play();

		Sequence callbackSeq = new Sequence(new SequenceParms()
			.OnComplete(() =>
			{
				if (onComplete != null)
					onComplete();
			}));
		callbackSeq.AppendInterval(1.3f);
		callbackSeq.Play();
	}
	
	void OnClickUnlockItemCheat()
	{
	}

	/// <summary>
	/// Resets each item button and refreshes it, so newly unlocked items show up.
	/// </summary>
	private void RefreshItemButton()
	{
		for (int i = 0; i < itemButtons.Length; i++)
		{
			itemButtons[i].Reset();
			itemButtons[i].UpdateItem();
		}
	}

	/// <summary>
	/// Unlocks at most one item per call, because of the else-if chain, trying them in a fixed
	/// order: spoon after level 13, plus-move after 17, remove-color after 24, then the two marsh
	/// items. For example, on level 20 with nothing unlocked, the first call unlocks only the spoon
	/// and the next call unlocks plus-move.
	/// </summary>
	private void CheckUnlockItem()
	{
		int levelIndex = JMFUtils.GM.CurrentLevel.GlobalIndex;
		bool isSave = false;
		var gameData = DataContainer<Data.Root>.Data.gameData;

		if (levelIndex > 13 && !gameData.record.SpoonUnlocked)
		{
			gameData.record.SpoonUnlocked = true;
			isSave = true;
		}
		else if (levelIndex > 17 && !gameData.record.PlusMoveUnlocked)
		{
			gameData.record.PlusMoveUnlocked = true;
			isSave = true;
		}
		else if (levelIndex > 24 && !gameData.record.RemoveColorUnlocked)
		{
			gameData.record.RemoveColorUnlocked = true;
			isSave = true;
		}
		else if (levelIndex > 0 && !gameData.record.VerticalMarshUnlocked)
		{
			gameData.record.VerticalMarshUnlocked = true;
			isSave = true;
		}
		else if (levelIndex > 0 && !gameData.record.HorizontalMarshUnlocked)
		{
			gameData.record.HorizontalMarshUnlocked = true;
			isSave = true;
		}

		if (isSave)
		{
			// Any unlock also sets MoveUnlocked, then saves and refreshes the buttons.
			gameData.record.MoveUnlocked = true;
			gameData.SaveContext();

			RefreshItemButton();
		}
	}

	/// <summary>
	/// Returns a mission slot's position in overlay-camera screen space. Indices 0 to 2 read
	/// multiMission.TargetPos; higher indices read masks, offset by 3, so index 4 uses masks[1].
	/// Local points are moved to world space through this transform first.
	/// </summary>
	public Vector3 MultiMissionToScenePoint(int index)
	{
		Vector3 pos = new Vector3();

		if (index <= 2)
		{
			pos = this.transform.TransformPoint(multiMission.TargetPos[index]);
		}
		else
		{
			pos = this.transform.TransformPoint(masks[index - 3].transform.localPosition);
		}
		
		return cam.WorldToScreenPoint(pos);
	}
}
