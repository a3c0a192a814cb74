using System.Collections.Generic;
using System.IO;
using JsonFx.Json;
using PriveLio.Diagnostics;
using UnityEngine;

namespace Data
{
	/// <summary>
	/// A data set: the themes listed in Root.txt, their levels read from `split/N.txt`, and the
	/// player's records of them.
	/// </summary>
	public class Root
	{
		#region Stored data (Root.txt)

		public Theme[] themes = new Theme[0];

		#endregion

		#region Runtime

		/// <summary>The theme of the level being played (PlaySceneHandler sets it).</summary>
		[JsonIgnore]
		public Theme currentTheme;

		[JsonIgnore]
		public PlayerData gameData = new PlayerData();

		#endregion

		#region Totals

		/// <summary>Stars earned over all levels: the best grade of each.</summary>
		[JsonIgnore]
		public int TotalStarCount
		{
			get
			{
				int count = 0;
				ForEachLevel(level => count += level.record.Grade);
				return count;
			}
		}

		[JsonIgnore]
		public int TotalClearedLevelCount
		{
			get
			{
				int count = 0;
				ForEachLevel(level => count += level.record.Cleared ? 1 : 0);
				return count;
			}
		}

		[JsonIgnore]
		public int TotalLevelCount
		{
			get
			{
				int count = 0;
				for (int i = 0; i < themes.Length; ++i)
				{
					count += themes[i].LevelCount;
				}
				return count;
			}
		}

		/// <summary>
		/// Levels won in a row, whichever level; a failure or quit sets it back to 0. Saved at
		/// once, because the callers change it without calling SaveContext.
		/// </summary>
		[JsonIgnore]
		public int StraightWinCount
		{
			get { return gameData.record.StraightWinCount; }
			set
			{
				gameData.record.StraightWinCount = value;
				gameData.SaveContext();
			}
		}

		#endregion

		#region Initialize

		/// <summary>
		/// Reads the levels of the data set DataContainer loaded this root from, links them to
		/// their themes and episodes, and reads back the player's records.
		/// </summary>
		public void Initialize()
		{
			string folder = DataContainer<Root>.Folder;
			Debugger.Assert(folder != null, "Root.Initialize : DataContainer has no folder.");
			// The folder's name is the data set's postfix ("A", "B"); records are kept per set.
			string postfix = Path.GetFileName(folder.TrimEnd('/', '\\'));

			gameData = new PlayerData();
			gameData.Load();

			int globalIndex = 0;
			int episodeIndex = 0;
			for (int i = 0; i < themes.Length; ++i)
			{
				Theme theme = themes[i];
				theme.Index = i;
				theme.baseIndex = globalIndex;
				theme.Next = (i + 1 < themes.Length) ? themes[i + 1] : null;
				theme.recordKey = RecordStore.Key(postfix, "Theme", i);
				theme.record = RecordStore.Load<ThemeRecord>(theme.recordKey);

				theme.levels = LoadLevels(folder, postfix, theme, globalIndex);
				globalIndex += theme.levels.Length;

				int first = 0;
				foreach (Episode episode in theme.episodes)
				{
					episode.levels = new List<Level>(theme.levels).GetRange(first, episode.levelCount);
					first += episode.levelCount;
					episode.recordKey = RecordStore.Key(postfix, "Episode", episodeIndex++);
					episode.record = RecordStore.Load<EpisodeRecord>(episode.recordKey);
				}
			}

			OpenReadyGates();
		}

		/// <summary>
		/// Reads a theme's levels from `split/N.txt` the way the level editor reads them, N
		/// counting from 1 across themes.
		/// </summary>
		static Level[] LoadLevels(string folder, string postfix, Theme theme, int baseIndex)
		{
			int count = 0;
			foreach (Episode episode in theme.episodes)
			{
				count += episode.levelCount;
			}

			Level[] levels = new Level[count];
			for (int j = 0; j < count; ++j)
			{
				int globalIndex = baseIndex + j + 1;
				string path = Path.Combine(folder, "split", globalIndex + ".txt");
				Level level = JsonFx.Json.JsonReader.Deserialize<Level>(File.ReadAllText(path));
				level.theme = theme;
				level.Index = j;
				level.GlobalIndex = globalIndex;
				level.recordKey = RecordStore.Key(postfix, "Level", globalIndex);
				level.record = RecordStore.Load<LevelRecord>(level.recordKey);
				if (j > 0)
				{
					levels[j - 1].Next = level;
				}
				levels[j] = level;
			}
			return levels;
		}

		/// <summary>
		/// A new player starts in the first theme; a theme whose need is met (ThemeDataExt) opens
		/// and stays open, and so does an episode of an open theme once its stars are reached.
		/// </summary>
		void OpenReadyGates()
		{
			if (themes.Length > 0 && themes[0].record.IsOpened == false)
			{
				themes[0].record.IsOpened = true;
				themes[0].SaveContext();
			}

			int stars = TotalStarCount;
			foreach (Theme theme in themes)
			{
				if (theme.IsReadyForOpen())
				{
					theme.record.IsOpened = true;
					theme.SaveContext();
				}

				if (theme.record.IsOpened == false)
				{
					continue;
				}

				foreach (Episode episode in theme.episodes)
				{
					if (episode.record.IsOpened == false && stars >= episode.requireStarCount)
					{
						episode.record.IsOpened = true;
						episode.SaveContext();
					}
				}
			}
		}

		#endregion

		/// <summary>The theme holding the level numbered globalIndex (from 1), or null.</summary>
		public Theme GetThemeFromIndex(int globalIndex)
		{
			Debugger.Assert(globalIndex > 0, "Root.GetThemeFromIndex : index counts from 1.");

			foreach (Theme theme in themes)
			{
				if (globalIndex > theme.baseIndex && globalIndex <= theme.baseIndex + theme.LevelCount)
				{
					return theme;
				}
			}
			return null;
		}

		void ForEachLevel(System.Action<Level> action)
		{
			foreach (Theme theme in themes)
			{
				foreach (Level level in theme.levels)
				{
					action(level);
				}
			}
		}
	}
}
