namespace Data
{
	/// <summary>The player's progress on one level.</summary>
	public class LevelRecord
	{
		public bool Cleared;
		// Best stars reached, 0 to 3.
		public int Grade;
		public int Score;
		public bool GainedReward;
		public int StraightFailCount;
	}

	/// <summary>Whether the player may play a theme.</summary>
	public class ThemeRecord
	{
		public bool IsOpened;
	}

	/// <summary>Whether an episode's gate is passed and its reward taken.</summary>
	public class EpisodeRecord
	{
		public bool IsOpened;
		public bool GainedReward;
	}

	/// <summary>What the player owns and has seen, across levels.</summary>
	public class PlayerRecord
	{
		// Stars gathered towards the star-jam chest, and how many chests were opened.
		public int StarJamCount;
		public int AccumulateStarJam;
		public int TotalClearedLevelCount;
		public int StraightWinCount;

		public bool Liked;
		public bool Rated;
		public bool PurchaseAdfree;

		public bool SpoonUnlocked;
		public bool PlusMoveUnlocked;
		public bool RemoveColorUnlocked;
		public bool VerticalMarshUnlocked;
		public bool HorizontalMarshUnlocked;
		public bool MoveUnlocked;
	}
}
