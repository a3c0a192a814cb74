using JsonFx.Json;

namespace Data
{
	/// <summary>
	/// A group of levels as listed in Root.txt; its levels come from the per-level files and are
	/// split into episodes in order.
	/// </summary>
	public class Theme
	{
		#region Stored data (Root.txt)

		// Also a wallet item: owning it opens the theme (ThemeDataExt).
		public string id;
		public string name;
		// What it takes to enter; coins are checked before stars.
		public int requireCoinCount;
		public int requireStarCount;
		public Episode[] episodes = new Episode[0];

		#endregion

		#region Links set by Root.Initialize

		/// <summary>Position in Root.themes, from 0.</summary>
		[JsonIgnore]
		public int Index { get; internal set; }

		/// <summary>Levels of the themes before this one; GlobalIndex = baseIndex + Index + 1.</summary>
		[JsonIgnore]
		public int baseIndex;

		[JsonIgnore]
		public Level[] levels = new Level[0];

		/// <summary>The following theme; null for the last one.</summary>
		[JsonIgnore]
		public Theme Next;

		[JsonIgnore]
		public ThemeRecord record = new ThemeRecord();

		[JsonIgnore]
		internal string recordKey;

		#endregion

		#region Derived

		[JsonIgnore]
		public int LevelCount
		{
			get { return levels.Length; }
		}

		[JsonIgnore]
		public int ClearedLevelCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < levels.Length; ++i)
				{
					if (levels[i].record.Cleared)
					{
						count++;
					}
				}
				return count;
			}
		}

		#endregion

		public void SaveContext()
		{
			RecordStore.Save(recordKey, record);
		}
	}
}
