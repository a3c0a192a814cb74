/*
 * Runs the boss turn. If the level has no weapon-using boss, it only clears PlayMoved and moves on
 * to the end phase. Otherwise the boss becomes READY one move before it attacks and attacks on the
 * next call. While the attack runs the pump returns itself, until Boss's completion callback sets
 * the state back to IDLE. ResetPump sets the overlay's bossMoves counter back to zero.
 */
using System.Collections.Generic;
using System;

public class BossPump : GamePump
{
    public override PUMP_STATE State
    {
        get
        {
            return PUMP_STATE.BOSS;
        }
    }
    
    public BossPump()
    {
    }
    public override void ResetPump()
    {
        this.GM.playOverlayHandler.bossMoves = 0;
    }
    
    public override GamePump Next()
    {
        if (!this.GM.CurrentLevel.isBossGame || !this.GM.CurrentLevel.isBossUseWeapon)
        {
            if(this.GM.PlayMoved)
            {
                this.GM.PlayMoved = false;
                return GetNextPhaseOfEnd();
            }
            else
            {
                return GetNextPhaseOfEnd();
            }
        }
        
        
        // Example: with attackPerMove 3, the boss becomes ready when bossMoves is 2, and the
        // weapon sprite is set from the attack info.
        if (this.GM.playOverlayHandler.bossMoves == this.GM.CurrentLevel.attackPerMove - 1)
        {
            Boss.instance.bossState = BOSS_STATE.READY;
            this.GM.playOverlayHandler.SetBossReady();
            ReadyBoss();
            return GetNextPhaseOfEnd();
        }
        
        if (Boss.instance.bossState == BOSS_STATE.READY)
        {
            Boss.instance.bossState = BOSS_STATE.ATTACK;
            this.GM.playOverlayHandler.SetBossAttack();
            AttackBoss();
            // 보스 어택 중에는 Dead Lock 방지를 위해 GamePump.BossPump로 유지 한다.
            return this;
        }
        
        // Returning this repeats Next until the Attack callback sets the state to IDLE.
        if (Boss.instance.bossState == BOSS_STATE.ATTACK)
        {
            return this;
        }
        
        // 아무 분기도 타지 않으면 Board의 움직임이 있었는지 체크를 한다.
        if(this.GM.PlayMoved)
        {
            this.GM.PlayMoved = false;
            return GetNextPhaseOfEnd();
        }
        
        return GetNextPhaseOfEnd();
    }
    
    void ReadyBoss()
    {
        Dictionary<string, int> dic = GetBossAttackInfo();
        Boss.instance.SetWeaponSprite(dic);
        
    }
    
    void AttackBoss()
    {
        Dictionary<string, int> dic = GetBossAttackInfo();
        Boss.instance.Attack(dic, new Action(()=>
        {
            Boss.instance.bossState = BOSS_STATE.IDLE;
        }));
    }
    
    /// <summary>
    /// Reads only the first four entries of bossAttackInfo, as piece type, index, color and
    /// strength, because the loop breaks after one pass. With an empty array all four stay -1.
    /// </summary>
    Dictionary<string,int> GetBossAttackInfo()
    {
        Dictionary<string, int> dic = new Dictionary<string, int>();
        int pieceType = -1;
        int index = -1;
        int color = -1;
        int strength = -1;
        for (int i = 0; i < this.GM.CurrentLevel.bossAttackInfo.Length; i++)
        {
            pieceType = this.GM.CurrentLevel.bossAttackInfo[i];
            index = GM.CurrentLevel.bossAttackInfo[i + 1];
            color = GM.CurrentLevel.bossAttackInfo[i + 2];
            strength = GM.CurrentLevel.bossAttackInfo[i + 3];
            break;
        }
        
        dic.Add("pieceType", pieceType);
        dic.Add("index", index);
        dic.Add("color", color);
        dic.Add("strength", strength);
        
        
        return dic;
    }
    
}
