/*
 * Plain record of one jam: name, index, color index and a cleared flag that SetClear turns on.
 */
using UnityEngine;

public class JamInfo
{
	public string name;
	public int index;
	public int colorIndex;
	public bool isClear;

	public JamInfo(int _colorIndex, bool _isClear, int _index, string _name)
	{
		colorIndex = _colorIndex;
		isClear = _isClear;
		index = _index;
		name = _name;
	}

	public void SetClear()
	{
		isClear = true;
	}
}
