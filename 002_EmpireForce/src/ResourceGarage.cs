using UnityEngine;

/// <summary>
/// A storage (gold storage, barn, gem box): it holds curStorageCapacity of its resource, at most
/// totalStorageCapacity (the predefined capacity at its level). In a battle its rob component
/// hands the attacker a share of the loot as it takes damage.
/// </summary>
public class ResourceGarage : EFBuilding
{
    protected int mCurStorage;

    [System.NonSerialized]
    public GarageRobComponent robComponent;

    public Resource resource
    {
        get
        {
            switch (mObjectID)
            {
                case EFObjectID.BID_Barn:
                    return Resource.RESOURCE_Food;
                case EFObjectID.BID_GemBox:
                    return Resource.RESOURCE_Diamond;
                default:
                    return Resource.RESOURCE_Gold;
            }
        }
    }

    public int curStorageCapacity
    {
        get { return mCurStorage; }
        set
        {
            mCurStorage = Mathf.Clamp(value, 0, totalStorageCapacity);
            if (mStorageAnim != null)
            {
                mStorageAnim.SetStorage(totalStorageCapacity > 0 ? (float)mCurStorage / totalStorageCapacity : 0f);
            }
        }
    }

    public int totalStorageCapacity
    {
        get
        {
            BuildingUpgradePredefinedData up = GetUpgradeData();
            return up != null ? (int)up.capacity : 0;
        }
    }

    /// <summary>
    /// Room left before the storage is full.
    /// </summary>
    public int freeCapacity
    {
        get { return totalStorageCapacity - mCurStorage; }
    }

    public override void StateAttacked(AttackMsg msg)
    {
        int before = mCurHP;
        base.StateAttacked(msg);
        if (robComponent != null && (int)mTotalHP > 0 && before > (int)mCurHP)
        {
            robComponent.Rob((float)(before - (int)mCurHP) / (int)mTotalHP);
        }
    }
}
