using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PriveLio.Diagnostics;
using Data;
using BMCommon;

/// <summary>
/// Held by the play scene. GM.Reset builds a level's board, StartGame starts play, and Update runs
/// `pump = pump.Next()` each frame of play.
/// </summary>
public partial class GameManager : MonoBehaviour
{
	#region Tuning
	public const float DEFAULT_SIZE = 0.8f;

	/// <summary>
	/// Cell size in world units.
	/// </summary>
	public float Size = DEFAULT_SIZE;
	public float ViewScale = 1f;
	public int MaxW = 9;
	public int MaxH = 9;

	public float startVelocity = 6f;
	public float maxVelocity = 20f;
	public float gravity = 60f;
	public float bonusDropVelocity = 20f;
	public float sloshingRatio = 0.1f;
	public bool useJellyBounce = true;
	public float bounceRatio = 0.08f;
	public float bounceDuration = 0.06f;

	/// <summary>
	/// Hits of a cleared chain start after startDelay and follow each other by sequenceDelay.
	/// </summary>
	public float startDelay = 0.05f;
	public float sequenceDelay = 0.05f;

	/// <summary>
	/// Seconds of rest before a hint shows (when moves or crackers are few).
	/// </summary>
	public float suggestionTimer = 5f;

	/// <summary>
	/// A drag of this many pieces leaves a line piece where it ended, of CROSS_CHAIN a cross.
	/// </summary>
	public const int SPECIAL_CHAIN = 6;
	public const int CROSS_CHAIN = 9;
	public const int COLOR_COUNT = 5;
	#endregion

	#region Board
	public List<Board> Boards { get; private set; }

	public Board this[int x, int y]
	{
		get { return GetBoard(x, y); }
	}

	public Board this[Point pt]
	{
		get { return GetBoard(pt.x, pt.y); }
	}

	/// <summary>
	/// The cell at (x, y), null outside the board.
	/// </summary>
	public Board GetBoard(int x, int y)
	{
		if (Boards == null || x < 0 || y < 0 || x >= MaxW || y >= MaxH) return null;
		return Boards[x + y * MaxW];
	}

	public PieceDefinition[] PieceTypes { get; private set; }
	public PanelDefinition[] PanelTypes { get; private set; }

	public T GetPieceType<T>() where T : PieceDefinition
	{
		foreach (var pd in PieceTypes)
		{
			if (pd.GetType() == typeof(T)) return (T)pd;
		}
		return null;
	}

	public T GetPanelType<T>() where T : PanelDefinition
	{
		foreach (var pnd in PanelTypes)
		{
			if (pnd.GetType() == typeof(T)) return (T)pnd;
		}
		return null;
	}

	/// <summary>
	/// The cells whose piece or panel is of kind T (exactly T or derived from it).
	/// </summary>
	public List<Board> GetBoards<T>()
	{
		var list = new List<Board>();
		if (Boards == null) return list;
		foreach (var b in Boards)
		{
			if ((b.IsFilled && b.PD is T) || b.PND is T) list.Add(b);
		}
		return list;
	}

	public List<Board> GetFilledBoards()
	{
		return Boards.Where(b => b.IsFilled).ToList();
	}

	/// <summary>
	/// Every plain fruit of the board's colour (the wand's targets).
	/// </summary>
	public List<Board> GetSameColorList(Board board)
	{
		Debugger.Assert(board != null, "GameManager.GetSameColorList : board is null.");
		int color = board.ColorIndex;
		return Boards.Where(b => b.IsFilled && b.PD is NormalPiece && !(b.PD is LeafPiece)
			&& b.ColorIndex == color && b.VineInfo < 0).ToList();
	}

	public bool IsAllBoardStable
	{
		get
		{
			if (Boards == null) return true;
			foreach (var b in Boards)
			{
				if (!b.IsStable) return false;
			}
			return true;
		}
	}
	#endregion

	#region Game state
	public Level CurrentLevel { get; private set; }
	public JMF_GAMESTATE State { get; set; }
	public GAMEOVER_REASON GameoverReason { get; private set; }

	public int Moves { get; private set; }
	public int AllowedMoves { get; private set; }
	public int Score { get; private set; }
	public int ComboCount { get; set; }
	public int CountinueCount { get; set; }
	public int Difficult { get; set; }
	public int JamSpoonCount { get; private set; }

	/// <summary>
	/// Cells with a cracker left.
	/// </summary>
	public int ShadedCount
	{
		get { return Boards == null ? 0 : Boards.Count(b => b.ShadedDurability >= 0); }
	}

	public bool IsStable { get; set; }
	public bool IsTouchDown { get; private set; }
	public bool IsCreateSpecial { get; private set; }
	public bool PlayMoved { get; set; }
	public bool CanMove { get; set; }
	public List<Board> SelectedBoard { get; private set; }
	public List<Board> AntList { get; set; }
	#endregion

	#region Pumps
	public IdlePump idlePump { get; private set; }
	public MatchPump matchPump { get; private set; }
	public DropPump dropPump { get; private set; }
	public ShufflePump shufflePump { get; private set; }
	public ClearPump clearPump { get; private set; }
	public FailPump failPump { get; private set; }
	public MysteriousPump mysteriousPump { get; private set; }
	public AntPump antPump { get; private set; }
	public GrowingPump growingPump { get; private set; }
	public VinePump vinePump { get; private set; }
	public BossPump bossPump { get; private set; }

	GamePump pump;
	/// <summary>
	/// The running pump. Setting it from outside (items, the boss) resets the pump set; the frame
	/// loop's own hand-overs don't, so a pump's count (the boss's moves) lasts across turns.
	/// </summary>
	public GamePump Pump
	{
		get { return pump; }
		set
		{
			if (pump == value) return;
			pump = value;
			if (pump != null) pump.ResetPump();
		}
	}

	public HintHandler hintHandler { get; private set; }

	PlayOverlayHandler overlay;
	public PlayOverlayHandler playOverlayHandler
	{
		get
		{
			if (overlay == null) overlay = FindObjectOfType<PlayOverlayHandler>();
			return overlay;
		}
	}
	#endregion

	#region Life
	void Awake()
	{
		JMFUtils.GM = this;
		Boards = new List<Board>();
		SelectedBoard = new List<Board>();
		AntList = new List<Board>();
		preview = new Preview();
		State = JMF_GAMESTATE.READY;

		// The order is the index a level's pieces and panels and a boss's throw use.
		PieceTypes = new PieceDefinition[]
		{
			new NormalPiece(), new HorizontalPiece(), new VerticalPiece(), new CrossPiece(),
			new MisteriousPiece(), new LeafPiece(), new AntPiece(), new LarvaPiece(),
			new JamPiece(), new TreasurePiece(),
		};
		PanelTypes = new PanelDefinition[]
		{
			new BasicPanel(), new EmptyPanel(), new StonePanel(), new WoodenBowlPanel(),
			new LarvaHolePanel(), new InvisibleObstructionPanel(),
		};

		idlePump = new IdlePump();
		matchPump = new MatchPump();
		dropPump = new DropPump();
		shufflePump = new ShufflePump();
		clearPump = new ClearPump();
		failPump = new FailPump();
		mysteriousPump = new MysteriousPump();
		antPump = new AntPump();
		growingPump = new GrowingPump();
		vinePump = new VinePump();
		bossPump = new BossPump();
		pump = idlePump;

		hintHandler = gameObject.GetComponent<HintHandler>();
		if (hintHandler == null) hintHandler = gameObject.AddComponent<HintHandler>();

		BuildGrid();
	}

	void OnDestroy()
	{
		if (JMFUtils.GM == this) JMFUtils.GM = null;
	}

	void Update()
	{
		if (CurrentLevel == null || paused) return;
		if (State == JMF_GAMESTATE.READY || State == JMF_GAMESTATE.PAUSE) return;

		// A release the collider did not report (lifted off the board) ends the drag too.
		if (IsTouchDown && !Input.GetMouseButton(0))
		{
			ReleaseDrag();
		}

		CheckSpecialCreation();

		pump = pump.Next();
	}
	#endregion

	#region Build
	void BuildGrid()
	{
		Boards.Clear();
		for (int y = 0; y < MaxH; y++)
		{
			for (int x = 0; x < MaxW; x++)
			{
				Boards.Add(new Board(x, y));
			}
		}
		foreach (var b in Boards)
		{
			b.LinkNeighbours();
		}
	}

	/// <summary>
	/// Builds the board of the level and makes it ready to start (OnGameReady).
	/// </summary>
	/// <remarks>
	/// Board arrays of Level (81 ints each), index = x + y * 9, x the column from the left, y the
	/// row from the BOTTOM (y = 0 is the bottom row, y = 8 the top where new pieces come in):
	/// - panels[i] = kind + 10 * durability. kind: 0 plain, 1 empty (no cell), 2 stone (breaks
	///   after durability+1 hits), 3 wooden bowl (durability = fill it needs, 0 means 10),
	///   4 larva hole, 5 invisible obstruction (plain, but ants and vine can't enter); 6 is an old
	///   value read as plain.
	/// - pieces[i]: 0 a random fruit; otherwise 1 + kind * 10 + sub with kind the index in
	///   PieceTypes (0 fruit, 1 horizontal, 2 vertical, 3 cross, 4 mystery, 5 leaf, 6 ant, 7 larva,
	///   8 jam, 9 treasure) and sub the colour 0..4 (red, yellow, green, blue, orange) or, for a
	///   leaf, its hits minus one. Examples: 1 red fruit, 3 green fruit, 12 yellow horizontal,
	///   24 blue vertical, 31 red cross, 53 leaf of 3 hits, 61 ant, 71 larva (its hole goes in
	///   panels: 4), 91 treasure. -1 leaves the cell empty for the first drop to fill.
	/// - shaded[i]: 0 none, n > 0 a cracker of n hits (Level.ShadeCount counts them).
	/// - vine[i]: -1 none, n >= 0 a vine of n+1 hits.
	/// </remarks>
	public void Reset(Level level, bool isEditMode)
	{
		Debugger.Assert(level != null, "GameManager.Reset : level is null.");

		StopAllCoroutines();
		CancelDrag();
		ClearBoard();

		UnityEngine.Random.InitState(BMTool.Seed);

		CurrentLevel = level;
		State = JMF_GAMESTATE.READY;
		GameoverReason = GAMEOVER_REASON.NONE;
		paused = false;
		Moves = 0;
		AllowedMoves = level.allowedMoves;
		Score = 0;
		ComboCount = 1;
		JamSpoonCount = 0;
		PlayMoved = false;
		IsStable = true;
		CanMove = true;
		IsCreateSpecial = false;
		SelectedBoard.Clear();
		AntList = new List<Board>();
		startItemsAllocated = false;
		ResetJamGoal(level);

		for (int i = 0; i < Boards.Count; i++)
		{
			ReadCell(Boards[i], level, i);
		}
		MarkSpawnPoints();

		// The first board always offers a move.
		if (!HasChain()) RemixColors();

		pump = idlePump;
		pump.ResetPump();
		JMFRelay.FireOnGameReady();
	}

	static int Cell(int[] cells, int i, int none)
	{
		return cells != null && i < cells.Length ? cells[i] : none;
	}

	void ReadCell(Board b, Level level, int i)
	{
		int panel = Cell(level.panels, i, 0);
		int kind = panel % 10;
		int durability = panel / 10;
		if (kind < 0 || kind >= PanelTypes.Length) kind = 0;
		PanelDefinition pnd = PanelTypes[kind];
		if (pnd is WoodenBowlPanel && durability <= 0) durability = DEFAULT_BOWL_FILL;
		b.ResetPanel(pnd, durability);

		int piece = Cell(level.pieces, i, 0);
		if (pnd.IsFillable(b.Panel) && piece >= 0)
		{
			PieceDefinition pd;
			int color, hits;
			DecodePiece(piece, out pd, out color, out hits);
			b.ResetPiece(pd, color, hits);
		}
		else if (pnd.IsFillable(b.Panel))
		{
			b.IsNeedDropCheck = true;
		}
		else if (pnd is LarvaHolePanel)
		{
			// A hole holds its larva.
			b.ResetPiece(GetPieceType<LarvaPiece>(), (int)PIECE_COLOR.none, -1);
		}

		int shade = Cell(level.shaded, i, 0);
		b.ShadedDurability = shade > 0 && !(pnd is EmptyPanel) ? shade - 1 : -1;
		int vine = Cell(level.vine, i, -1);
		b.VineInfo = !(pnd is EmptyPanel) ? vine : -1;
	}

	void DecodePiece(int value, out PieceDefinition pd, out int color, out int hits)
	{
		hits = -1;
		if (value <= 0)
		{
			pd = PieceTypes[0];
			color = RandomColor();
			return;
		}
		int kind = (value - 1) / 10;
		int sub = (value - 1) % 10;
		if (kind >= PieceTypes.Length) kind = 0;
		pd = PieceTypes[kind];
		if (pd is LeafPiece)
		{
			color = (int)PIECE_COLOR.none;
			hits = sub + 1;
		}
		else if (pd is NormalPiece || pd is MisteriousPiece)
		{
			color = Mathf.Clamp(sub, 0, COLOR_COUNT - 1);
		}
		else
		{
			color = (int)PIECE_COLOR.none;
		}
	}

	/// <summary>
	/// Removes every object of the previous board.
	/// </summary>
	void ClearBoard()
	{
		foreach (var b in Boards)
		{
			b.Clear();
		}
	}

	/// <summary>
	/// New pieces come in at the highest cell of a column that is not empty space.
	/// </summary>
	void MarkSpawnPoints()
	{
		foreach (var b in Boards)
		{
			bool top = !(b.PND is EmptyPanel);
			for (Board up = b.Top; up != null && top; up = up.Top)
			{
				if (!(up.PND is EmptyPanel)) top = false;
			}
			b.IsSpawnPoint = top;
		}
	}

	/// <summary>
	/// A random colour of the level, other than except when asked.
	/// </summary>
	public int RandomColor(int except = -1)
	{
		int color = UnityEngine.Random.Range(0, COLOR_COUNT);
		if (color == except) color = (color + 1 + UnityEngine.Random.Range(0, COLOR_COUNT - 1)) % COLOR_COUNT;
		return color;
	}

	/// <summary>
	/// What comes in at a spawn point: a fruit, or a treasure while a sinker level still needs one
	/// and none is on the board.
	/// </summary>
	public void NextSpawn(Board at, out PieceDefinition pd, out int color)
	{
		Debugger.Assert(at != null, "GameManager.NextSpawn : at is null.");
		if (CurrentLevel != null && CurrentLevel.isSinkerGame && State == JMF_GAMESTATE.PLAY
			&& JamSpoonCount + GetBoards<TreasurePiece>().Count < CurrentLevel.jamSpoon
			&& GetBoards<TreasurePiece>().Count == 0)
		{
			pd = GetPieceType<TreasurePiece>();
			color = (int)PIECE_COLOR.none;
			return;
		}
		pd = GetPieceType<NormalPiece>();
		color = RandomColor();
	}

	const int DEFAULT_BOWL_FILL = 10;
	#endregion

	#region Flow
	bool paused;

	/// <summary>
	/// Play begins (after the ribbon): start boosters are applied, moves count from here.
	/// </summary>
	public void StartGame()
	{
		AllocateStartItems(null);
		State = JMF_GAMESTATE.PLAY;
		paused = false;
		pump = idlePump;
		JMFRelay.FireOnGameStart();
		JMFRelay.FireOnChangeRemainMove(AllowedMoves - Moves);
	}

	public void Pause()
	{
		CancelDrag();
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	/// <summary>
	/// Ends the level at once (the player quit): nothing more happens on the board.
	/// </summary>
	public void EndGame(GAMEOVER_REASON reason)
	{
		CancelDrag();
		GameoverReason = reason;
		State = JMF_GAMESTATE.OVER;
		paused = false;
		StopAllCoroutines();
	}

	/// <summary>
	/// Play goes on after a continue (the extra moves are added by the caller).
	/// </summary>
	public void ContinueGame()
	{
		GameoverReason = GAMEOVER_REASON.NONE;
		State = JMF_GAMESTATE.PLAY;
		paused = false;
		Pump = idlePump;
		JMFRelay.FireOnChangeRemainMove(AllowedMoves - Moves);
	}

	public void AddExtraMoves(int count)
	{
		AllowedMoves += count;
		JMFRelay.FireOnChangeRemainMove(AllowedMoves - Moves);
	}

	/// <summary>
	/// Runs action after delay seconds of game time (0: at once).
	/// </summary>
	public void Delay(float delay, Action action)
	{
		Debugger.Assert(action != null, "GameManager.Delay : action is null.");
		if (delay <= 0f)
		{
			action();
			return;
		}
		StartCoroutine(CoDelay(delay, action));
	}

	IEnumerator CoDelay(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		action();
	}
	#endregion
}
