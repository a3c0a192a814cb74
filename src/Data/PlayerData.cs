using JsonFx.Json;

namespace Data
{
	/// <summary>
	/// The player's data that belongs to no level (Root.gameData). It is shared by the data sets,
	/// because purchases and unlocks belong to the player, not to a level list.
	/// </summary>
	public class PlayerData
	{
		internal const string KEY = "Data.GameData";

		[JsonIgnore]
		public PlayerRecord record = new PlayerRecord();

		internal void Load()
		{
			record = RecordStore.Load<PlayerRecord>(KEY);
		}

		public void SaveContext()
		{
			RecordStore.Save(KEY, record);
		}
	}
}
