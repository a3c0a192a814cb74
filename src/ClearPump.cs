/// <summary>
/// Decides what follows a level clear. During bonus it keeps dropping, and after game over it goes
/// idle. Otherwise it shows the clear effect, sets the state to FINAL, starts bonus time and drops.
/// </summary>
public class ClearPump : GamePump
{
    public override PUMP_STATE State
    {
        get
        {
            return PUMP_STATE.CLEAR;
        }
    }
    
    public ClearPump()
    {
    }
    
    public override GamePump Next()
    {
        if (this.GM.State == JMF_GAMESTATE.BONUS)
        {
            return this.GM.dropPump;
        }
        
        if (this.GM.State == JMF_GAMESTATE.OVER)
        {
            return this.GM.idlePump;
        }
        
        this.GM.playOverlayHandler.ShowClearEffect();
        
        this.GM.State = JMF_GAMESTATE.FINAL;
        this.GM.ExecuteBonusTime();
        return this.GM.dropPump;
    }
}
