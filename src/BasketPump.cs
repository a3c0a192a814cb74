/*
 * Basket turn step that passes control straight on to mysteriousPump.
 */
using System.Collections.Generic;

public class BasketPump : GamePump
{
    public override PUMP_STATE State
    {
        get
        {
            return PUMP_STATE.BASKET;
        }
    }
    
    public BasketPump()
    {
    }
    
    public override GamePump Next()
    {
        return this.GM.mysteriousPump;
    }
    
    /// <summary>
    /// Returns the first board in list order whose PD is a JamPiece, or null if there is none.
    /// </summary>
    private Board FindJamPiece(List<Board> boards)
    {
        foreach (Board board in boards)
        {
            if (board.PD is JamPiece)
            {
                return board;
            }
        }
        return null;
    }
}
