/*
 * Shuffles the board once, waits while the game reports the SHUFFLE state, and returns to idle on
 * the next call. ResetPump clears the flag so the next entry shuffles again.
 */
using UnityEngine;

public class ShufflePump : GamePump {
    public override PUMP_STATE State {
        get {
            return PUMP_STATE.SHUFFLE;
        }
    }

    bool shuffled = false;
    public override GamePump Next()
    {
        if (GM.State == JMF_GAMESTATE.SHUFFLE)
        {
            return this;
        }

        if (shuffled)
        {
            shuffled = false;
            return GM.idlePump;
        }

        GM.Shuffle();
        shuffled = true;
        return this;
    }

    public override void ResetPump()
    {
        shuffled = false;
    }
}
