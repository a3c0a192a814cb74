/*
 * Waits at least MinWaitTime seconds of accumulated frame time, then until every board is STABLE.
 * It then clears the timer and returns to idle, and ResetPump also clears the timer.
 */
using UnityEngine;

public class WaitStablePump : GamePump {
    public float MinWaitTime { get; set; }

    public override PUMP_STATE State {
        get {
            return PUMP_STATE.WAIT;
        }
    }

    float elapsedTime = 0f;
    public override GamePump Next()
    {
        elapsedTime += Time.deltaTime;
        if (elapsedTime <= MinWaitTime)
        {
            return this;
        }

        foreach (var b in GM.Boards)
        {
            if (b.State != Board.STATE.STABLE) return this;
        }

        elapsedTime = 0f;

        return GM.idlePump;
    }

    public override void ResetPump()
    {
        elapsedTime = 0f;
    }
}
