/*
 * Drives the boss: a static instance set on enable, animator triggers with an automatic follow-up,
 * and attacks that throw pooled items at random board cells. Attack gathers candidate cells, picks
 * targets and starts one throw per target. Each landing converts its cell through ConvertBoard and
 * calls the caller's callback. GetAttackItem reads all four attackInfo keys (pieceType, index,
 * color and strength), so each must be present or the dictionary indexer throws.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BMCommon;
using PriveLio.Diagnostics;
using Object = UnityEngine.Object;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins.Core;

using DataBuilder;

public class Boss : MonoBehaviour
{
    // Singleton Instance
    public static Boss instance { get; private set; }

    public Animator boss;
    public SpriteRenderer weapon;
    public Transform attackPos;
    public Sprite[] sprites;

    public Camera cam { get; set; }

    public int BossPower { get; set; }

    public BOSS_STATE bossState { get; set; }

    IEnumerator coroutine;
    string nextAni = string.Empty;
    string prevAni = string.Empty;
    string nextAniName = string.Empty;

    void OnEnable()
    {
        // Each enable overwrites the static instance, so the most recently enabled Boss is the one
        // it holds, and BossPower restarts at 100.
        instance = this;

        BossPower = 100;
    }

    void OnDisable()
    {
    }

    #region Exposed Method - Animation

    /// <summary>
    /// The follow-up trigger comes from bossState, "ready" in READY and "idle" otherwise, so the
    /// next argument is always overwritten.
    /// </summary>
    public void PlayAnimation(string name, string next = "")
    {  
        boss.SetTrigger(name);

        if(bossState == BOSS_STATE.READY)
        {
            next = "ready";
        }else
        {
            next = "idle";
        }

        // Switching to a different animation stops every coroutine on this component, which drops
        // the follow-up still pending from the previous animation.
        if(prevAni != string.Empty && !prevAni.Equals(name))
        {
            StopAllCoroutines();
        }

        prevAni = name;
        nextAni = next;

        coroutine = coWaitAnimation(name, next);
        StartCoroutine(coroutine);
    }
    #endregion

    #region Exposed Method
    public void SetWeaponSprite(Dictionary<string, int> attackInfo)
    {
        weapon.sprite = GetAttackItem(attackInfo);
    }

    public void Attack(Dictionary<string, int> attackInfo, Action callback = null)
    {
        List<Board> targetList = new List<Board>();
        List<Board> candidates = new List<Board>();

        int attackCount = JMFUtils.GM.CurrentLevel.bossAttackCount;

        bool isVine = false;

        if (attackInfo["pieceType"] == 2 && attackInfo["index"] == 0)
        {
            isVine = true;
        }


        foreach (Board board in JMFUtils.GM.Boards)
        {
            if (!board.IsFilled)                        continue;
            if ( board.PND is BasicPanel == false )     continue;
            if (board.PD is NormalPiece == false)       continue;
            // For the vine attack (pieceType 2, index 0), only cells with a negative
            // ShadedDurability qualify.
            if (isVine && board.ShadedDurability >= 0)  continue;

            candidates.Add(board);
        }

        BMSoundHelper.Play("boss_attack");

        // The callback adds candidates in random index order and returns false once attackCount
        // reaches 0. With bossAttackCount 3, the third pick drops it to 0. A count of 0 or less
        // still takes one cell.
        BMTool.ExecuteForEachRandomIndex(0, candidates.Count - 1, (index) =>
        {
            targetList.Add(candidates[index]);
            attackCount--;

            return attackCount > 0 ? true : false;
        });

        // With no cell to throw at, no throw calls back, so the attack ends here.
        if (targetList.Count == 0 && callback != null)
        {
            callback();
        }

        for (int i = 0; i < targetList.Count; i++)
        {
            SpriteRenderer block = BMPool.GetItem<SpriteRenderer>("GainedMissionItem");
            block.sprite = GetAttackItem(attackInfo);

            // Each landing sets IsStable, converts its cell and calls callback, so callback runs
            // once per target, for example three times for three throws.
            AnimateThrow(block.gameObject, targetList[i], (target) => {

                JMFUtils.GM.IsStable = true;
                ConvertBoard(target, attackInfo);

                if (callback != null)
                {
                    callback();
                }
            });
        }
    }
    #endregion

    #region core method
    void AnimateThrow(GameObject block, Board target, Action<Board> onComplete)
    {
        Vector3 startPos = attackPos.position;
        // The piece's world position goes through the scene camera to screen space and back
        // through cam, so the item lands where the cell appears in the boss camera.
        // target.Piece.GO must not be null.
        Vector3 dest = Scene.SceneCamera.WorldToScreenPoint(target.Piece.GO.transform.position);
        dest = cam.ScreenToWorldPoint(dest);

        Vector3 scale = Vector3.one;

        startPos.z = -60;
        block.transform.position = startPos;
        Sequence sequence = new Sequence();

        float delay = UnityEngine.Random.Range(0, 0.2f);

        TweenParms parms = new TweenParms()
            .Prop("position", dest)
            .Ease(EaseType.EaseInOutSine)
            .OnComplete(new TweenDelegate.TweenCallback(() =>
            {
                BMPool.Abandon(block);
                JMFUtils.GM.playOverlayHandler.bossMoves = 0;
                if (onComplete != null)
                {
                    onComplete(target);
                }
            }));

        // The random 0 to 0.2 s start delay and the 0.9 to 1.1 s duration stagger the throws, so
        // several throws seldom land at the same moment.
        float speed = UnityEngine.Random.Range(0.9f, 1.1f);

        sequence.Insert(delay, HOTween.To(block.transform, speed, parms));
        sequence.Play();
    }

    /// <summary>
    /// pieceType 0 uses index 5 to 7 for sprites 1 to 3, pieceType 1 uses strength 0 to 2 for
    /// sprites 4 to 6, and pieceType 2 uses strength 0 to 2 for sprites 8 to 10 at index 0 and
    /// sprite 7 at index 1. For example, pieceType 2, index 0, strength 1 gives sprites[9], and any
    /// other combination returns null.
    /// </summary>
    Sprite GetAttackItem(Dictionary<string, int> info)
    {
        Sprite sprite = null;

        int pieceType = info["pieceType"];
        int index = info["index"];
        int color = info["color"];
        int strength = info["strength"];

        if (pieceType == 0)
        {
            if (index == 0)
            {
            }
            else if (index == 5)
            {
                sprite = sprites[1];
            }
            else if (index == 6)
            {
                sprite = sprites[2];
            }
            else if (index == 7)
            {
                sprite = sprites[3];
            }
        }
        else if (pieceType == 1)
        {
            if (strength == 0)
            {
                sprite = sprites[4];
            }
            else if (strength == 1)
            {
                sprite = sprites[5];
            }
            else if (strength == 2)
            {
                sprite = sprites[6];
            }
        }
        else if (pieceType == 2)
        {
            if (index == 0)
            {
                if (strength == 0)
                {
                    sprite = sprites[8];
                }

                else if (strength == 1)
                {
                    sprite = sprites[9];
                }
                else if (strength == 2)
                {
                    sprite = sprites[10];
                }
            }
            else if (index == 1)
            {
                sprite = sprites[7];
            }
        }

        return sprite;
    }

    void ConvertBoard(Board bd, Dictionary<string, int> attackInfo)
    {
        Debugger.Assert(bd != null, "Boss.ConvertBoard : Board is null.");

        // pieceType 0 replaces the piece with PieceTypes[index] unless index is 0, in which case
        // nothing changes.
        if (attackInfo["pieceType"] == 0)
        {
            if (attackInfo["index"] == 0)
            {
            }
            else
            {

                if (bd.Piece != null && bd.Piece.GO != null)
                    bd.RemovePiece();

                PieceDefinition pieceDef = JMFUtils.GM.PieceTypes[attackInfo["index"]];
                bd.ResetPiece(pieceDef, attackInfo["color"], attackInfo["strength"]);
            }


        }
        else if (attackInfo["pieceType"] == 1)
        {

            PanelDefinition panelDef = JMFUtils.GM.PanelTypes[attackInfo["index"]];

            // The existing piece is removed only when the new panel cannot hold one.
            if (panelDef.IsFillable(null) == false && bd.Piece != null && bd.Piece.GO != null)
                bd.RemovePiece();

            // ResetPanel takes strength before color, the reverse of the ResetPiece call above.
            bd.ResetPanel(panelDef, attackInfo["strength"], attackInfo["color"]);
        }
        else if (attackInfo["pieceType"] == 2)
        {
            if (bd.Piece != null && bd.Piece.GO != null)
            {
                // Index 0 adds strength + 1 to ShadedDurability, so strength 2 adds 3 and
                // strengths outside 0 to 2 add nothing. Any other index adds one to VineInfo.
                // Cells without a live piece are left unchanged.
                if (attackInfo["index"] == 0)
                {
                    if (attackInfo["strength"] == 0)
                    {
                        bd.ShadedDurability += 1;
                    }
                    else if (attackInfo["strength"] == 1)
                    {
                        bd.ShadedDurability += 2;
                    }
                    else if (attackInfo["strength"] == 2)
                    {
                        bd.ShadedDurability += 3;
                    }
                }
                else
                {
                    bd.VineInfo += 1;
                }
            }
        }
    }
    #endregion

    #region
    IEnumerator coWaitAnimation(string name, string next = "")
    {
        // The wait length is read from the state current when the coroutine starts, in the same
        // frame as the trigger.
        yield return new WaitForSeconds(boss.GetCurrentAnimatorStateInfo(0).length);

        if(next.Equals("idle"))
        {
            // Going to idle clears any pending ready trigger, so the animator does not also take
            // it later.
            boss.ResetTrigger("ready");
        }

        nextAniName = next;

        boss.SetTrigger(next);
    }

    bool IsAnimatePlaying(string name)
    {
        return boss.GetCurrentAnimatorStateInfo(0).length > boss.GetCurrentAnimatorStateInfo(0).normalizedTime;
    }
    #endregion

}
