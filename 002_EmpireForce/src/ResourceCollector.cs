using UnityEngine;

/// <summary>
/// A producing building (gold mine, farm): it produces productionPerHour of its resource since
/// its last collection, up to totalCapacity (the predefined capacity at its level); curCapacity is
/// what waits to be collected. In a battle its rob component hands out a share of it.
/// </summary>
public class ResourceCollector : EFBuilding
{
    [System.NonSerialized]
    public CollectorRobComponent robComponent;

    public Resource resource
    {
        get { return mObjectID == EFObjectID.BID_Farm ? Resource.RESOURCE_Food : Resource.RESOURCE_Gold; }
    }

    public int totalCapacity
    {
        get
        {
            BuildingUpgradePredefinedData up = GetUpgradeData();
            return up != null ? (int)up.capacity : 0;
        }
    }

    public int productionPerHour
    {
        get
        {
            BuildingUpgradePredefinedData up = GetUpgradeData();
            return up != null ? (int)up.productionPerHour : 0;
        }
    }

    /// <summary>
    /// What has been produced since the last collection (server time), at most totalCapacity.
    /// </summary>
    public int curCapacity
    {
        get
        {
            BuildingData buildingData = mData as BuildingData;
            if (buildingData == null || buildingData.collectTime <= 0)
            {
                return 0;
            }
            long seconds = EFGlobal.ServerTimeStamp - buildingData.collectTime;
            if (seconds <= 0)
            {
                return 0;
            }
            long produced = seconds * productionPerHour / 3600;
            return produced > totalCapacity ? totalCapacity : (int)produced;
        }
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
