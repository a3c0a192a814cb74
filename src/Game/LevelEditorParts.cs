using UnityEngine;

/// <summary>A tool button of the editor's palette.</summary>
public class LEItem : MonoBehaviour
{
}

/// <summary>One cell of the edited board.</summary>
public class LECell : MonoBehaviour
{
}

/// <summary>The level settings panel; follows the editor's current level.</summary>
public class EditLevelConditions : MonoBehaviour
{
	public int levelIndex;
}

/// <summary>The goals panel.</summary>
public class EditWinningConditions : MonoBehaviour
{
}
