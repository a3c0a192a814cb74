/*
 * Changes mysterious pieces once the board has settled. The pump returns itself until
 * IsAllBoardStable holds. Then every filled MisteriousPiece changes, except those just spawned:
 * their flag is cleared after the scan, so they change on the next pass. Control then goes to
 * antPump.
 */
using System.Collections.Generic;

public class MysteriousPump : GamePump
{
    public override PUMP_STATE State
    {
        get
        {
            return PUMP_STATE.MYSTERIOUS;
        }
    }
    
    public MysteriousPump()
    {
    }
    
    public override GamePump Next()
    {
        List<Board> change = new List<Board>();
        
        if (!this.GM.IsAllBoardStable)
        {
            return this;
        }
        
        foreach (Board board in this.GM.Boards)
        {
            if (board.IsFilled)
            {
                if (board.PD is MisteriousPiece)
                {
                    if (board.Piece.isJustSpawn)
                    {
                        change.Add(board);
                    }
                    else
                    {
                        (board.PD as MisteriousPiece).Change(board.Piece, delegate(Board _bd)
                                                             {
                                                             });
                    }
                }
            }
        }
        
        for (int i = 0; i < change.Count; i++)
        {
            change[i].Piece.isJustSpawn = false;
        }
        
        return this.GM.antPump;
    }
}
