/// <summary>
/// Handles level failure. It runs ExecuteFail once and sets the state to FINAL, then returns itself
/// for as long as FINAL holds. After game over it goes to idle.
/// </summary>
public class FailPump : GamePump
{
    public override PUMP_STATE State
    {
        get
        {
            return PUMP_STATE.FAIL;
        }
    }
    
    public FailPump()
    {
    }
    
    public override GamePump Next()
    {
        if (this.GM.State == JMF_GAMESTATE.FINAL)
        {
            return this;
        }

        if (this.GM.State == JMF_GAMESTATE.OVER)
        {
            return this.GM.idlePump;
        }
        
        this.GM.State = JMF_GAMESTATE.FINAL;
        this.GM.ExecuteFail();
        return this;
    }
}
