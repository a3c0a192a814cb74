using System.Collections.Generic;
using JsonFx.Json;

namespace Data
{
	/// <summary>
	/// A run of consecutive levels within a theme, with a star gate and a reward at its end.
	/// </summary>
	public class Episode
	{
		#region Stored data (Root.txt)

		// How many of the theme's levels, in order, belong to this episode.
		public int levelCount;
		public int requireStarCount;

		#endregion

		#region Links set by Root.Initialize

		[JsonIgnore]
		public List<Level> levels = new List<Level>();

		[JsonIgnore]
		public EpisodeRecord record = new EpisodeRecord();

		[JsonIgnore]
		internal string recordKey;

		#endregion

		public void SaveContext()
		{
			RecordStore.Save(recordKey, record);
		}
	}
}
