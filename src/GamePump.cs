/*
 * A state machine whose Next is called again and again. Each call returns the pump to run next, or
 * returns itself to keep waiting.
 */
using PriveLio.Diagnostics;
using UnityEngine;

public abstract class GamePump {
    public abstract PUMP_STATE State { get; }
	/// <summary>
	/// Static, so it is shared by every pump; a set flag sends GetNextPhaseOfEnd back to dropping
	/// once.
	/// </summary>
	public static bool NeedReplayPump { get; protected set; }

    protected GameManager GM { get { return JMFUtils.GM; } }

    public abstract GamePump Next();

    public virtual void ResetPump() { }

    protected GamePump() { }

    /// <summary>
    /// Collected treasure or a pending replay goes back to dropping. Otherwise, during play, the
    /// combo finish is reported with ComboCount - 1 and the count is reset to 1. Then the pump
    /// checks for clear, then fail, then idle.
    /// </summary>
    protected GamePump GetNextPhaseOfEnd()
    {
        if(GM.CollectTreasure())
        {
            return GM.dropPump;
        }

		if (NeedReplayPump)
		{
			NeedReplayPump = false;
			return GM.dropPump;
		}
		
		if (GM.State == JMF_GAMESTATE.PLAY)
        {
            JMFRelay.FireOnBoardStable();
            JMFRelay.FireOnFinishCombo(GM.ComboCount - 1);
            GM.ComboCount = 1;
        }

        if (GM.IsClearedLevel(GM.CurrentLevel))
        {
            return GM.clearPump;
        }
        if (GM.IsFailLevel())
        {
            return GM.failPump;
        }

        return GM.idlePump;
    }
}
