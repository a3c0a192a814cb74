// Stand-in for JsonFx's JsonReader: reads JSON text into an object's public fields, through
// Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonReader
	{
		#region Reading
		public static T Deserialize<T>( string value )
		{
			return JsonConvert.DeserializeObject<T>( value, JsonSettings.Settings );
		}
		#endregion
	}
}
