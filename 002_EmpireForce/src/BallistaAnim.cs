/*
 * Animates a ballista tower by forwarding tower state changes to an AnimControl, which handles
 * facing and idle turning. SetAttack runs the attack as a repeating AnimControl cycle whose action
 * fires at once and whose length is the tower cooldown, and relays that cycle's callbacks to the
 * TowerAnim delegates. Idle, destroy and upgrade states return it to idle.
 */
using UnityEngine;

public class BallistaAnim : TowerAnim
{
    public AnimControl attackAnimControl;

    public void Start()
    {
        attackAnimControl.animControlType = AnimationControlType.RandomRound;
    }

    public override void UpdateLogic()
    {
        attackAnimControl.UpdateLogic();
    }

    public void SetDirect(Vector3 dir)
    {
        attackAnimControl.DirectChange(dir);
    }

    public override void SetAttack()
    {
        base.SetAttack();

        // anim
        attackAnimControl.AttackDelayTime = 0;
        // With a delay of 0 the shot fires on the first update of each cycle; for example, a
        // cooldown of 2 repeats the cycle about every 2 seconds.
        attackAnimControl.AttackActionCompleteTime = AttackCoolDownTime;

        attackAnimControl.ActionChange(AnimationType.Attack);

        attackAnimControl.attackActionDelegate = AnimationEventAttack;
        attackAnimControl.attackCompleteDelegate = AnimationEventComplete;
    }

    // animation callback
    void AnimationEventComplete()
    {
        if(attackCompleteDelegate != null)
        {
            attackCompleteDelegate();
        }
    }

    void AnimationEventAttack()
    {
        if (attackActionDelegate != null)
        {
            attackActionDelegate();
        }
    }

    public override void SetIdle()
    {
        base.SetIdle();
        attackAnimControl.ActionChange(AnimationType.Idle);
    }

    public override void SetDestory()
    {
        base.SetDestory();
        attackAnimControl.ActionChange(AnimationType.Idle);
    }

    public override void SetInUpdate()
    {
        base.SetInUpdate();
        attackAnimControl.ActionChange(AnimationType.Idle);
    }

    public override void SetLevel(int level)
    {
        base.SetLevel(level);

        // AnimControl treats level as one-based.
        attackAnimControl.LevelChange(level);
    }
}
