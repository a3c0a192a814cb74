/*
 * Static game-progress state. SetClearInfo records the cleared level and saves its theme and level
 * indices in PlayerPrefs under keys tied to the current data set. GetLastClearedLevel reads those
 * indices back. Both methods set clearedLV, which GetNextLevel depends on, so one of them must run
 * first.
 */
using UnityEngine;
using Async;
using Data;

public static class GameData {
	public static int JamCompleteCount;

	public static int LevelIndex { get; private set; }
	public static int ThemeIndex { get; private set; }
	public static Level CurrentLV { get; set; }
	private static Level clearedLV;

	public static bool IsClearData { get; set; }

	/// <summary>
	/// 잼스틱을 완성시킨 잼 수
	/// </summary>
	public static void SetCompleteJamMission(int count) {
		JamCompleteCount = count;
	}
	
	public static void SetClearInfo(Level level) {
		clearedLV = level;
		LevelIndex = level.Index;
		ThemeIndex = level.theme.Index;
		PlayerPrefs.SetString("CLEARFIRSTLEVEL", "CLEAR");
		PlayerPrefs.SetInt(LatestKey("LATESTTHEME"), ThemeIndex);
		PlayerPrefs.SetInt(LatestKey("LATESTLEVEL"), LevelIndex);
		PlayerPrefs.Save();	
	}

	/// <summary>
	/// The key of a latest-cleared index of the data set in use ("DataSet"), e.g. "LATESTLEVEL.B":
	/// the sets differ in themes and levels, so like the level records each keeps its own.
	/// </summary>
	public static string LatestKey(string name) {
		return name + "." + PlayerPrefs.GetString("DataSet", string.Empty);
	}

	public static Level GetCurrentLevel() {
		return CurrentLV;
	}

    /// <summary>
    /// Returns the total number of levels across all themes: themes of 10 and 15 levels give 25.
    /// </summary>
    public static int GetLastLevelGlobalIndex()
    {
        int result = 0;

        for (int j = 0; j < DataContainer<Root>.Data.themes.Length; j++)
        {
            for (int k = 0; k < DataContainer<Root>.Data.themes[j].levels.Length; k++)
            {
                result++;
            }
        }

        return result;
    }

	public static Level GetLastClearedLevel() {
		int theme = PlayerPrefs.GetInt(LatestKey("LATESTTHEME"), -1);
		int level = PlayerPrefs.GetInt(LatestKey("LATESTLEVEL"), -1);
	
		// Falls back to the first level only when both keys are absent.
		if(theme == -1 && level == -1) {
			theme = 0;
			level = 0;
		}

		clearedLV = DataContainer<Root>.Data.themes[theme].levels[level];

		return clearedLV;
	}

	public static Level GetNextLevel() {
		Level next = clearedLV.Next;
		
		int themeIndex = clearedLV.theme.Index + 1;
		
		// At the end of a theme, moves to the first level of the next theme. Returns null after
		// the last theme.
		if(next == null) {
			if(themeIndex >= DataContainer<Root>.Data.themes.Length) {
				return null;
			} else {
				next = DataContainer<Root>.Data.themes[themeIndex].levels[0];
			}
		}
		
		return next;
	}

}
