// Stand-in for JsonFx's JsonIgnoreAttribute: a member the reader and writer leave out.
using System;

namespace JsonFx.Json
{
	[AttributeUsage( AttributeTargets.Field | AttributeTargets.Property )]
	public sealed class JsonIgnoreAttribute : Attribute
	{
	}
}
