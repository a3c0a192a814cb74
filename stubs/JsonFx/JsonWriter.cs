// Stand-in for JsonFx's JsonWriter: writes an object's public fields as compact JSON text, through
// Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	public class JsonWriter
	{
		#region Writing
		public static string Serialize( object value )
		{
			return JsonConvert.SerializeObject( value, JsonSettings.Settings );
		}
		#endregion
	}
}
