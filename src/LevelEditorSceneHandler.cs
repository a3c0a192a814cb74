/*
 * Level editor scene handler for a 9-by-9 board, with piece, panel and other editing tools and
 * level and winning condition editors. The LevelIdx setter copies each new index into conditions.
 * DataMigration rewrites 200 numbered JSON level files in place.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.IO;
using Holoville.HOTween;


public class LevelEditorSceneHandler : SingletonMonoBehaviour<LevelEditorSceneHandler>, IHandlerBase, IGameScene
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private GameObject curtain;

	private const float CELL_GAP_DISTANCE = 66.6f;
	private const float KEYBOARD_INPUT_DELAY = 0.4f;

	public Transform cellContainer;
	public LECell cellMold;
	public Toggle[] defaultSpawnToggles;
	public LEItem[] pieces;
	public LEItem[] panels;
	public LEItem shade;
	public LEItem vine;
	public LEItem etc;

	public EditLevelConditions conditions;
	public EditWinningConditions winningConditions;
	public Text levelInfoLabel;
	public Text modifedLabel;
	Data.Level level;

	/// <summary>
	/// Setting the index also pushes it to conditions.levelIndex and logs it, so assign through
	/// this property rather than the backing field to keep the two in step.
	/// </summary>
	private int LevelIdx
	{
		set
		{
			levelIdx = value;
			conditions.levelIndex = levelIdx;
			Debug.Log("LevelIdx : " + value);
		}
		get
		{
			return levelIdx;
		}
	}
	private int levelIdx;

	private readonly Point boardSize = new Point(9, 9);
	private List<LECell> cells = new List<LECell>();
	private List<LEItem> tools = new List<LEItem>();

	private bool needContinuousKey = false;
	private float inputHoldSec = 0f;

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

	}

	/// <summary>
	///   Gets the callback when scene ends.
	/// </summary>
	public void OnLeaveScene()
	{
	}

	void DataMigration()
	{
		string dir = "Assets/Data/text/A/split";
		// Reads 1.txt to 200.txt from this folder; if any read throws, the loop stops partway, and
		// the files before it have already been rewritten.
		for (int i = 0; i < 200; i++)
		{
			string filePath = string.Format("{0}/{1}.txt", dir, i + 1);
			Debug.Log("LevelEditorScene : " + filePath);
			string jsonString = File.ReadAllText(filePath);
			Data.Level level = JsonFx.Json.JsonReader.Deserialize<Data.Level>(jsonString);
			level.vine = new int[81];
			// 81 is the 9-by-9 board flattened: every vine cell starts at -1, and any panel coded
			// 6 becomes 0.
			for (int j = 0; j < 81; j++)
			{
				level.vine[j] = -1;
				if (level.panels[j] == 6)
				{
					level.panels[j] = 0;
				}
			}

			string output = JsonFx.Json.JsonWriter.Serialize(level);
			System.IO.File.WriteAllText(filePath, output);
			Debug.Log("LevelEditorScene SaveLevel : " + filePath);
		}
	}
	#endregion
}
