/// <summary>
/// An attack (or, with a negative damage, a heal) on its way to a scene object through
/// MessageRouter: the nine arguments of SendAttackMessage in order.
/// </summary>
public class AttackMsg
{
    public int damage;
    public int receiverUID;
    public int senderUID;
    public bool isCritical;
    public EFObjectID senderObjectID;
    // 0 always hits; otherwise weighed against the target's dodge rate.
    public int hitRate;
    public int shockBack;
    public float shockBackDistance;
    public bool hitFly;

    public AttackMsg(int damage, int receiverUID, int senderUID, bool isCritical, EFObjectID senderObjectID,
                     int hitRate, int shockBack, float shockBackDistance, bool hitFly)
    {
        this.damage = damage;
        this.receiverUID = receiverUID;
        this.senderUID = senderUID;
        this.isCritical = isCritical;
        this.senderObjectID = senderObjectID;
        this.hitRate = hitRate;
        this.shockBack = shockBack;
        this.shockBackDistance = shockBackDistance;
        this.hitFly = hitFly;
    }
}
