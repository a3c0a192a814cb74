// Stand-in for JsonFx's reading and writing rules, handed on to Newtonsoft.Json: an object's public
// fields are its data (properties are not, nor what is marked [JsonIgnore]), enums are written by
// name, read by name or number.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
	static class JsonSettings
	{
		#region Settings
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new PublicFieldsResolver(),
			Converters = { new StringEnumConverter() },
			// Read values replace what a new object starts with, lists included.
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			Formatting = Formatting.None,
		};
		#endregion

		#region Members
		/// <summary>Public instance fields that can be written back (readonly ones and [JsonIgnore] ones are left out).</summary>
		sealed class PublicFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers( Type objectType )
			{
				return objectType.GetFields( BindingFlags.Public | BindingFlags.Instance )
					.Where( f => !f.IsInitOnly && !f.IsDefined( typeof( JsonIgnoreAttribute ) ) )
					.Cast<MemberInfo>()
					.ToList();
			}
		}
		#endregion
	}
}
