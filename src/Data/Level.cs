using JsonFx.Json;

namespace Data
{
	/// <summary>
	/// The look of a level's button on the map; LevelItem keeps one background per value.
	/// </summary>
	public enum LEVEL_TYPE
	{
		NORMAL,
		SPECIAL,
	}

	/// <summary>
	/// One level as stored in `split/N.txt` (public fields), linked into its theme by
	/// Root.Initialize (the [JsonIgnore] members), with the player's record kept in PlayerPrefs.
	/// </summary>
	public class Level
	{
		/// <summary>Cells of the 9x9 board.</summary>
		public const int CELL_COUNT = 81;

		#region Stored data (split/N.txt)

		public LEVEL_TYPE Type;
		public int allowedMoves;
		// Ascending: the score for one, two and three stars.
		public int[] scoreToReach = new int[3];

		public bool isMaxMovesGame;
		public bool isScoreGame;
		public bool isGetTypesGame;
		public bool isSinkerGame;
		public bool isCollectCracker;
		public bool isEliminateBowl;
		public bool isEliminateLarva;
		public bool isEliminateAnt;
		public bool isBossGame;
		public bool isBossUseWeapon;

		// Jam goal: jamCollectCount jams in all, jamCollectCycle shown at once, each of colour
		// jamCollectList[i] needing numToGet[i] pieces.
		public int jamCollectCount;
		public int jamCollectCycle;
		public int[] jamCollectList = new int[0];
		public int[] numToGet = new int[0];
		public int jamSpoon;

		// Boss goal: attackBossList names attackTypeCount targets; the boss strikes every
		// attackPerMove moves, bossAttackCount cells at a time, with the piece described by
		// bossAttackInfo (piece type, index, colour, strength).
		public int attackTypeCount;
		public int[] attackBossList = new int[0];
		public int attackPerMove;
		public int[] bossAttackInfo = new int[0];
		public int bossAttackCount;

		// The board. A plain board (all basic panels, no vine, default pieces, no shade) is the
		// default, so a level file may leave these out.
		public int[] panels = new int[CELL_COUNT];
		public int[] vine = NoVine();
		public int[] pieces = new int[CELL_COUNT];
		public int[] shaded = new int[CELL_COUNT];

		#endregion

		#region Links set by Root.Initialize

		[JsonIgnore]
		public Theme theme;

		/// <summary>The next level of the same theme; null after the theme's last level.</summary>
		[JsonIgnore]
		public Level Next;

		/// <summary>Position within the theme, from 0.</summary>
		[JsonIgnore]
		public int Index { get; internal set; }

		/// <summary>Position across all themes, from 1 (the number the player sees).</summary>
		[JsonIgnore]
		public int GlobalIndex { get; internal set; }

		[JsonIgnore]
		public LevelRecord record = new LevelRecord();

		[JsonIgnore]
		internal string recordKey;

		#endregion

		#region Derived

		/// <summary>
		/// Playable: cleared already, or its theme is open (first level) or the level before it
		/// is cleared.
		/// </summary>
		[JsonIgnore]
		public bool Opened
		{
			get
			{
				if (record.Cleared)
				{
					return true;
				}

				if (theme == null)
				{
					return false;
				}

				if (Index == 0)
				{
					// A theme whose star or coin need is met opens without waiting for a restart.
					return theme.record.IsOpened || theme.IsReadyForOpen();
				}

				return theme.levels[Index - 1].record.Cleared;
			}
		}

		/// <summary>Shaded (cracker) cells on the board.</summary>
		[JsonIgnore]
		public int ShadeCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < shaded.Length; ++i)
				{
					if (shaded[i] > 0)
					{
						count++;
					}
				}
				return count;
			}
		}

		/// <summary>
		/// Failures in a row on this level; a clear sets it back to 0. Saved at once, because the
		/// callers change it without calling SaveContext.
		/// </summary>
		[JsonIgnore]
		public int StraightFailCount
		{
			get { return record.StraightFailCount; }
			set
			{
				record.StraightFailCount = value;
				SaveContext();
			}
		}

		#endregion

		#region Saving

		public void SaveContext()
		{
			RecordStore.Save(recordKey, record);
		}

		#endregion

		static int[] NoVine()
		{
			int[] vine = new int[CELL_COUNT];
			for (int i = 0; i < CELL_COUNT; ++i)
			{
				vine[i] = -1;
			}
			return vine;
		}
	}
}
