// Stand-in for HOTween's enums: the eases, loop kinds and path kinds the game asks for.
namespace Holoville.HOTween
{
	#region Eases
	/// <summary>The ease curves the game uses; each is computed for real in Core.EaseCurve.</summary>
	public enum EaseType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuart,
		EaseInOutSine,
		EaseInCirc,
		EaseOutCirc,
		EaseInBack,
		EaseOutBack,
		EaseOutElastic
	}
	#endregion

	#region Loops and paths
	/// <summary>How a tween with more than one loop plays its next loop.</summary>
	public enum LoopType
	{
		/// <summary>Every loop starts again from the start values.</summary>
		Restart,
		/// <summary>Same as Restart here: a tweener always restarts from the values it started with.</summary>
		RestartFromBeginning,
		/// <summary>Odd loops play backwards, so two loops go there and back.</summary>
		Yoyo
	}

	/// <summary>How a PlugVector3Path joins its points: Curved runs a smooth curve through them.</summary>
	public enum PathType
	{
		Curved
	}
	#endregion
}
