using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PriveLio.Diagnostics;
using Data;

public partial class GameManager
{
	#region Goals
	/// <summary>
	/// A level with goals is cleared when all its goals are met; a plain score level when the
	/// first star's score is reached.
	/// </summary>
	public bool IsClearedLevel(Level level)
	{
		if (level == null || Boards == null) return false;
		bool hasGoal = false;
		bool done = true;

		if (level.isCollectCracker) { hasGoal = true; done &= ShadedCount <= 0; }
		if (level.isEliminateBowl) { hasGoal = true; done &= GetBoards<WoodenBowlPanel>().Count == 0; }
		if (level.isEliminateLarva) { hasGoal = true; done &= GetBoards<LarvaPiece>().Count == 0; }
		if (level.isEliminateAnt) { hasGoal = true; done &= GetBoards<AntPiece>().Count == 0; }
		if (level.isSinkerGame) { hasGoal = true; done &= JamSpoonCount >= level.jamSpoon; }
		if (level.isGetTypesGame) { hasGoal = true; done &= jamRemain.All(r => r <= 0); }
		if (level.isBossGame) { hasGoal = true; done &= Boss.instance != null && Boss.instance.BossPower <= 0; }

		if (!hasGoal)
		{
			return level.scoreToReach != null && level.scoreToReach.Length > 0 && Score >= level.scoreToReach[0];
		}
		return done;
	}

	/// <summary>
	/// The moves are used up during play and the goal is not met.
	/// </summary>
	public bool IsFailLevel()
	{
		return State == JMF_GAMESTATE.PLAY && Moves >= AllowedMoves && !IsClearedLevel(CurrentLevel);
	}

	/// <summary>
	/// Stars for a score: one per scoreToReach passed, at least one for a clear.
	/// </summary>
	public int GradeOf(int score)
	{
		int grade = 0;
		if (CurrentLevel != null && CurrentLevel.scoreToReach != null)
		{
			foreach (int s in CurrentLevel.scoreToReach)
			{
				if (score >= s) grade++;
			}
		}
		return Mathf.Clamp(grade, 1, 3);
	}
	#endregion

	#region Clear and fail
	/// <summary>
	/// Bonus time: each move left turns a fruit into a line piece, then every special goes off,
	/// then the level is over (OnGameOver with the grade).
	/// </summary>
	public void ExecuteBonusTime()
	{
		CancelDrag();
		// BONUS at once, so the clear pump passes on to dropping while the bonus runs.
		State = JMF_GAMESTATE.BONUS;
		JMFRelay.FireOnStartBonus();
		StartCoroutine(CoBonusTime());
	}

	IEnumerator CoBonusTime()
	{
		yield return new WaitForSeconds(BONUS_START);
		yield return WaitRest();

		int remain = AllowedMoves - Moves;
		while (remain > 0)
		{
			Moves++;
			remain--;
			JMFRelay.FireOnChangeRemainMove(remain);
			var fruits = Boards.Where(b => b.IsFilled && b.PD.GetType() == typeof(NormalPiece)
				&& b.VineInfo < 0 && b.State == Board.STATE.STABLE).ToList();
			if (fruits.Count > 0)
			{
				Board b = fruits[UnityEngine.Random.Range(0, fruits.Count)];
				PieceDefinition line = UnityEngine.Random.Range(0, 2) == 0
					? (PieceDefinition)GetPieceType<HorizontalPiece>() : GetPieceType<VerticalPiece>();
				b.ResetPiece(line, b.ColorIndex, -1);
			}
			yield return new WaitForSeconds(BONUS_STEP);
		}

		for (int round = 0; round < MAX_BONUS_ROUNDS; round++)
		{
			yield return WaitRest();
			var specials = Boards.Where(b => b.IsFilled && b.Piece.IsSpecialPiece() && b.State == Board.STATE.STABLE).ToList();
			if (specials.Count == 0) break;
			for (int i = 0; i < specials.Count; i++)
			{
				specials[i].Hit(false, specials[i].PD.BasePerformPower, BONUS_STEP * i);
			}
		}
		yield return WaitRest();

		State = JMF_GAMESTATE.OVER;
		JMFRelay.FireOnGameOver(true, GradeOf(Score), Score);
	}

	/// <summary>
	/// The moves ran out: once the board rests, the level is lost (OnGameOver false).
	/// </summary>
	public void ExecuteFail()
	{
		CancelDrag();
		StartCoroutine(CoFail());
	}

	IEnumerator CoFail()
	{
		yield return WaitRest();
		if (GameoverReason == GAMEOVER_REASON.NONE) GameoverReason = GAMEOVER_REASON.MOVE;
		State = JMF_GAMESTATE.OVER;
		JMFRelay.FireOnGameOver(false, 0, Score);
	}

	/// <summary>
	/// Waits until the board has rested a moment (nothing falling, no hit pending).
	/// </summary>
	IEnumerator WaitRest()
	{
		float rest = 0f;
		while (rest < REST_TIME)
		{
			yield return null;
			rest = IsAllBoardStable ? rest + Time.deltaTime : 0f;
		}
	}

	const float BONUS_START = 1f;
	const float BONUS_STEP = 0.15f;
	const float REST_TIME = 0.3f;
	const int MAX_BONUS_ROUNDS = 20;
	#endregion

	#region Shuffle and hint
	/// <summary>
	/// No chain is left: the fruits are mixed until one is (OnShuffle). A board where no chain can
	/// be made at all ends the level (NO_MORE_TO_MATCH).
	/// </summary>
	public void Shuffle()
	{
		if (!RemixColors())
		{
			GameoverReason = GAMEOVER_REASON.NO_MORE_TO_MATCH;
			State = JMF_GAMESTATE.OVER;
			JMFRelay.FireOnGameOver(false, 0, Score);
			return;
		}
		State = JMF_GAMESTATE.SHUFFLE;
		BMSoundHelper.Play("shuffle");
		JMFRelay.FireOnShuffle();
		Delay(SHUFFLE_TIME, () =>
		{
			if (State == JMF_GAMESTATE.SHUFFLE) State = JMF_GAMESTATE.PLAY;
		});
	}

	bool HasChain()
	{
		hintHandler.GetHintPieces(Boards);
		return hintHandler.CanShowHint();
	}

	/// <summary>
	/// Mixes the colours of the fruits until a chain of three exists; if mixing doesn't give one,
	/// three neighbouring fruits are made one colour. False when the board has no three fruits in
	/// a row to use.
	/// </summary>
	bool RemixColors()
	{
		var fruits = Boards.Where(b => b.IsMatchable && b.PD is NormalPiece && !(b.PD is LeafPiece)).ToList();
		var colors = fruits.Select(b => b.ColorIndex).ToList();
		for (int attempt = 0; attempt < MAX_REMIX; attempt++)
		{
			for (int i = colors.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				int t = colors[i]; colors[i] = colors[j]; colors[j] = t;
			}
			for (int i = 0; i < fruits.Count; i++)
			{
				if (fruits[i].ColorIndex != colors[i]) fruits[i].Piece.Reset(fruits[i].PD, colors[i], -1);
			}
			if (HasChain()) return true;
		}

		foreach (var a in fruits)
		{
			foreach (var b in a.Neighbours.Where(n => fruits.Contains(n)))
			{
				var c = b.Neighbours.FirstOrDefault(n => n != a && fruits.Contains(n));
				if (c == null) continue;
				b.Piece.Reset(b.PD, a.ColorIndex, -1);
				c.Piece.Reset(c.PD, a.ColorIndex, -1);
				return HasChain();
			}
		}
		return false;
	}

	/// <summary>
	/// The cells of the hint last shown.
	/// </summary>
	public List<Board> HintBoards { get; private set; }

	/// <summary>
	/// Shows the longest chain on the board by lighting its pieces for a moment.
	/// </summary>
	public void ShowCrackerHint()
	{
		hintHandler.GetHintPieces(Boards);
		HintBoards = new List<Board>(hintHandler.Hint);
		foreach (var b in HintBoards)
		{
			if (b.IsFilled) b.Piece.HighLight(true);
		}
		var shown = HintBoards;
		Delay(HINT_TIME, () =>
		{
			foreach (var b in shown)
			{
				if (b.IsFilled && !dragList.Contains(b)) b.Piece.HighLight(false);
			}
		});
	}

	const float SHUFFLE_TIME = 0.8f;
	const float HINT_TIME = 1.5f;
	const int MAX_REMIX = 20;
	#endregion

	#region Goal pieces
	int[] jamRemain = new int[0];

	void ResetJamGoal(Level level)
	{
		int count = level.isGetTypesGame && level.numToGet != null ? level.numToGet.Length : 0;
		jamRemain = new int[count];
		for (int i = 0; i < count; i++)
		{
			jamRemain[i] = level.numToGet[i];
		}
	}

	/// <summary>
	/// A cleared fruit of a wanted colour flies to its jam target (jam levels).
	/// </summary>
	public void CollectJewel(GameObject piece, PieceDefinition pd, Point pt, int colorIndex)
	{
		Debugger.Assert(pd != null, "GameManager.CollectJewel : pd is null.");
		if (CurrentLevel == null || !CurrentLevel.isGetTypesGame || playOverlayHandler == null) return;
		if (!(pd is NormalPiece) || colorIndex < 0 || colorIndex >= COLOR_COUNT) return;

		int index = playOverlayHandler.IsSameColor(colorIndex);
		if (index < 0 || index >= jamRemain.Length || jamRemain[index] <= 0) return;

		jamRemain[index]--;
		int remain = jamRemain[index];
		var fly = BMPool.GetItem<SpriteRenderer>("GainedMissionItem");
		fly.sprite = SpriteOf(Mission.GetBlockName(colorIndex));
		fly.transform.position = this[pt].Position;
		playOverlayHandler.AnimateGainMissionItem(new object[] { fly.gameObject, "COLLECT_JAM_" + colorIndex, index }, () =>
		{
			JMFRelay.FireOnCollectJewel(colorIndex, remain);
		});
	}

	/// <summary>
	/// Treasures that reached the bottom of their column are collected. True when one was.
	/// </summary>
	public bool CollectTreasure()
	{
		if (Boards == null || CurrentLevel == null) return false;
		bool collected = false;
		foreach (var b in Boards)
		{
			if (!b.IsFilled || !(b.PD is TreasurePiece) || !b.IsStable) continue;
			if (b.Bottom != null && b.Bottom.PND != null && b.Bottom.PND.isPassable && b.Bottom.PND.IsFillable(b.Bottom.Panel)) continue;

			b.RemovePiece();
			JamSpoonCount++;
			collected = true;
			BMSoundHelper.Play("collect_treasure");
			JMFRelay.FireOnCollectTreasureForDisplay(TREASURE_TYPE.TREASURE, Mathf.Max(0, CurrentLevel.jamSpoon - JamSpoonCount));
		}
		return collected;
	}

	/// <summary>
	/// An ant went: the ant counter falls.
	/// </summary>
	public void AnimateAntBossMission(Board board, int index)
	{
		Debugger.Assert(board != null, "GameManager.AnimateAntBossMission : board is null.");
		int left = GetBoards<AntPiece>().Count(b => b != board);
		FlyToGoal(board, Mission.KIND.ELIMINATE_ANT.ToString(), "ant");
		JMFRelay.FireOnChangeRemainAnt(left);
	}

	/// <summary>
	/// A larva went: its hole goes with it and the larva counter falls.
	/// </summary>
	public void AnimateGrowingCollectMission(Board board, int index)
	{
		Debugger.Assert(board != null, "GameManager.AnimateGrowingCollectMission : board is null.");
		int left = GetBoards<LarvaPiece>().Count(b => b != board);
		if (board.PND is LarvaHolePanel)
		{
			board.ResetPanel(GetPanelType<BasicPanel>(), 0);
			board.IsNeedDropCheck = true;
		}
		FlyToGoal(board, Mission.KIND.ELIMINATE_LARVA.ToString(), "earthworm");
		JMFRelay.FireOnChangeRemainGrowing(left);
	}

	void FlyToGoal(Board board, string target, string sprite)
	{
		if (playOverlayHandler == null) return;
		var fly = BMPool.GetItem<SpriteRenderer>("GainedMissionItem");
		fly.sprite = SpriteOf(sprite);
		fly.transform.position = board.Position;
		playOverlayHandler.AnimateGainMissionItem(new object[] { fly.gameObject, target }, null);
	}

	/// <summary>
	/// On a boss level, a thing gone (a cleared fruit, a broken leaf, cracker, ...) whose sprite is
	/// one of the boss's weaknesses flies at it from position and hits.
	/// </summary>
	public void HitBossWith(string sprite, Vector3 position)
	{
		Debugger.Assert(sprite != null, "GameManager.HitBossWith : sprite is null.");
		if (CurrentLevel == null || !CurrentLevel.isBossGame || playOverlayHandler == null || !playOverlayHandler.multiMission.IsContainAttackWeapon(sprite)) return;

		var fly = BMPool.GetItem<SpriteRenderer>("GainedMissionItem");
		fly.sprite = SpriteOf(sprite);
		fly.transform.position = position;
		playOverlayHandler.AnimateBossMission(fly.gameObject, () => JMFRelay.FireOnHitBoss());
	}

	static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

	/// <summary>
	/// The art named name (the molds' sprites are known by name only).
	/// </summary>
	public static Sprite SpriteOf(string name)
	{
		Sprite sprite;
		if (!sprites.TryGetValue(name, out sprite))
		{
			sprite = new Sprite();
			sprite.name = name;
			sprites.Add(name, sprite);
		}
		return sprite;
	}
	#endregion

	#region Start boosters
	static readonly bool[] equipped = new bool[START_ITEM_COUNT];
	bool startItemsAllocated;

	/// <summary>
	/// ReadyPopup's choice for the next start: slot 0 two line pieces, 1 five more moves,
	/// 2 one colour of fruit turned into another.
	/// </summary>
	public static void EquipItems(int slot, bool use)
	{
		Debugger.Assert(slot >= 0 && slot < START_ITEM_COUNT, "GameManager.EquipItems : slot is wrong.");
		equipped[slot] = use;
	}

	/// <summary>
	/// Applies the equipped start boosters to the board once per play, and unequips them.
	/// </summary>
	public void AllocateStartItems(object param)
	{
		if (startItemsAllocated || CurrentLevel == null) return;
		startItemsAllocated = true;

		if (equipped[0])
		{
			var fruits = Boards.Where(b => b.IsFilled && b.PD.GetType() == typeof(NormalPiece) && b.VineInfo < 0).ToList();
			for (int i = 0; i < START_LINES && fruits.Count > 0; i++)
			{
				Board b = fruits[UnityEngine.Random.Range(0, fruits.Count)];
				fruits.Remove(b);
				PieceDefinition line = i % 2 == 0 ? (PieceDefinition)GetPieceType<HorizontalPiece>() : GetPieceType<VerticalPiece>();
				b.ResetPiece(line, b.ColorIndex, -1);
			}
		}
		if (equipped[1])
		{
			AddExtraMoves(START_MOVES);
			JMFRelay.FireOnChangeMove(START_MOVES);
		}
		if (equipped[2])
		{
			int from = RandomColor();
			int to = RandomColor(from);
			foreach (var b in Boards.Where(b => b.IsFilled && b.PD is NormalPiece && !(b.PD is LeafPiece) && b.ColorIndex == from))
			{
				b.Piece.Reset(b.PD, to, -1);
			}
		}

		for (int i = 0; i < equipped.Length; i++)
		{
			equipped[i] = false;
		}
	}

	const int START_ITEM_COUNT = 3;
	const int START_LINES = 2;
	const int START_MOVES = 5;
	#endregion
}
