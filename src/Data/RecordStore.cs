using UnityEngine;

namespace Data
{
	/// <summary>
	/// Keeps records in PlayerPrefs as JSON, one key each, so progress outlives the process.
	/// </summary>
	internal static class RecordStore
	{
		/// <summary>Key of a record of the given data set, e.g. "Data.A.Level.1".</summary>
		public static string Key(string postfix, string kind, int index)
		{
			return string.Format("Data.{0}.{1}.{2}", postfix, kind, index);
		}

		/// <summary>The saved record, or a new one when nothing was saved under the key.</summary>
		public static T Load<T>(string key) where T : new()
		{
			string json = PlayerPrefs.GetString(key, string.Empty);
			if (string.IsNullOrEmpty(json))
			{
				return new T();
			}
			return JsonFx.Json.JsonReader.Deserialize<T>(json);
		}

		public static void Save(string key, object record)
		{
			// A record not linked by Root.Initialize has nowhere to go.
			if (key == null)
			{
				Debug.LogWarning("RecordStore.Save : record has no key.");
				return;
			}
			PlayerPrefs.SetString(key, JsonFx.Json.JsonWriter.Serialize(record));
			PlayerPrefs.Save();
		}
	}
}
