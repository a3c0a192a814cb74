/*
 * Runs the drop phase one call at a time: it refills the top row, then stays in this phase until
 * every board is stable and no treasure is collected, and then hands over to matching.
 */
using UnityEngine;

public class DropPump : GamePump {
    public override PUMP_STATE State {
        get {
            return PUMP_STATE.DROP;
        }
    }

    public override GamePump Next()
    {
        for (int i = 0; i < 9; i++)
        {
            GM[i, 0].StealPiece();
        }

        for (int i = 0; i < GM.Boards.Count; i++)
        {
            GM.Boards[i].IsStealed = false;
        }

        if (!GM.IsAllBoardStable)
        {
            return this;
        }

        if (GM.CollectTreasure())
        {
            return this;
        }

        return GM.matchPump;
    }
}
