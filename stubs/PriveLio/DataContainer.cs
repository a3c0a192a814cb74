// Stand-in for the maker's DataContainer<T>: the game's data of type T, read from the text file
// {BasePath}/{postfix}/{T}.txt (JSON, through JsonFx) the first time it is asked for.
using System.IO;
using PriveLio.Diagnostics;

public static class DataContainer<T> where T : class
{
	#region Where the data is
	/// <summary>The folder holding the data sets, relative to the working folder unless rooted.</summary>
	public static string BasePath = "Assets/Data/text";

	static string postfix = string.Empty;
	static T data;

	/// <summary>Chooses the data set ("A", "B"); the loaded data stays until Reload.</summary>
	public static void SetPostfix( string value )
	{
		Debugger.Assert( value != null, "DataContainer.SetPostfix : value is null." );
		postfix = value ?? string.Empty;
	}

	/// <summary>The current data set's folder, where the game reads its per-level files too.</summary>
	public static string Folder
	{
		get { return BasePath + "/" + postfix; }
	}
	#endregion

	#region The data
	public static T Data
	{
		get
		{
			if( data == null ) data = Load();
			return data;
		}
	}

	/// <summary>Reads the data afresh from the current data set.</summary>
	public static void Reload()
	{
		data = Load();
	}

	static T Load()
	{
		string path = Folder + "/" + typeof( T ).Name + ".txt";
		return JsonFx.Json.JsonReader.Deserialize<T>( File.ReadAllText( path ) );
	}
	#endregion
}
