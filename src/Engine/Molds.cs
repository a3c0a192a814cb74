using System;
using System.Collections.Generic;
using PriveLio.Diagnostics;

/// <summary>
/// A prefab by name: what PieceDefinition.GetMold / PanelDefinition.GetMold return.
/// </summary>
public class Mold
{
	public readonly string name;
	public readonly Type component;

	public Mold(string _name, Type _component)
	{
		name = _name;
		component = _component;
	}

	public override string ToString()
	{
		return name;
	}
}

public static class Molds
{
	static readonly Dictionary<string, Mold> molds = new Dictionary<string, Mold>();

	/// <summary>
	/// The mold called name carrying component; registered with the pool on first use.
	/// </summary>
	public static Mold Get(string name, Type component)
	{
		Debugger.Assert(!string.IsNullOrEmpty(name), "Molds.Get : name is empty.");
		Debugger.Assert(component != null, "Molds.Get : component is null.");
		Mold mold;
		if (!molds.TryGetValue(name, out mold))
		{
			mold = new Mold(name, component);
			molds.Add(name, mold);
			BMPool.Register(name, component);
		}
		return mold;
	}
}
