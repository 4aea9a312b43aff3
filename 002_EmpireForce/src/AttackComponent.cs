using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attack of a unit or defence building: what it prefers and can hit, its range, interval and
/// damage, and the hit itself (Attack), sent to the target (or to everything around it for area
/// damage) through MessageRouter.
/// </summary>
public class AttackComponent : MonoBehaviour
{
    public enum AttackType
    {
        // Hits where it stands (melee).
        Fight,
        // Shoots from its attack point.
        Shoot
    }

    public FavoriteTarget favoriteTarget = FavoriteTarget.FT_None;
    public Targets targets = Targets.TGT_Ground;
    public DamageType damageType = DamageType.DAMAGE_Single;
    public float range;
    public float areaRange;
    public float interval = 1f;
    public int damage;
    public int damageMax;
    public int additionalEffect;
    public bool shakeCamera;

    public int skillValue;
    public int hitRate;
    public int dodgeRate;
    public int crtRate;
    // Percent of the damage a critical hit deals, e.g. 150.
    public int crtDamagePercent;

    [System.NonSerialized]
    public EFObject target;

    protected EFObject mOwner;
    protected AttackType mAttackType = AttackType.Fight;
    protected Transform mAttackPoint;

    public void Init(EFObject owner, AttackType type, Transform point)
    {
        mOwner = owner;
        mAttackType = type;
        mAttackPoint = point;
    }

    /// <summary>
    /// Whether this attack can hit a unit of that kind.
    /// </summary>
    public bool CanHit(EmpireForce.ArmyType armyType)
    {
        switch (targets)
        {
            case Targets.TGT_Air:
                return armyType == EmpireForce.ArmyType.AT_Air;
            case Targets.TGT_Ground:
                return armyType == EmpireForce.ArmyType.AT_Ground;
            default:
                return true;
        }
    }

    /// <summary>
    /// Hits the current target: area attacks hit every target within areaRange of it. A critical
    /// hit deals crtDamagePercent percent.
    /// </summary>
    public void Attack(bool isCritical)
    {
        if (target == null || target.State == EFStateID.STATE_Destroy)
        {
            return;
        }

        int value = damage;
        if (isCritical && crtDamagePercent > 0)
        {
            value = value * crtDamagePercent / 100;
        }

        bool hitFly = additionalEffect > 0;
        if (damageType == DamageType.DAMAGE_Area && areaRange > 0f)
        {
            List<EFObject> list = EFCamera.instance.activeSceneManager.GetAreaAttackTargetList(mOwner, target.transform.position, areaRange);
            foreach (EFObject obj in list)
            {
                MessageRouter.instance.SendAttackMessage(value, obj.uID, mOwner.uID, isCritical, mOwner.objectID, hitRate, 0, 0f, hitFly);
            }
        }
        else
        {
            MessageRouter.instance.SendAttackMessage(value, target.uID, mOwner.uID, isCritical, mOwner.objectID, hitRate, 0, 0f, hitFly);
        }

        if (isCritical && mOwner is Army)
        {
            (mOwner as Army).UpdataFightTips(HeroFightTips.FightTipType.crtical, value);
        }
    }
}
