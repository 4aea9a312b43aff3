using UnityEngine;

/// <summary>
/// The town centre: the heart of the city. It stores some gold and food itself (curStoredGold,
/// curStoredFood), and its level gates every other building.
/// </summary>
public class TownCenter : EFBuilding
{
    protected int mStoredGold;
    protected int mStoredFood;

    [System.NonSerialized]
    public TownCenterRobComponent robComponent;

    public int curStoredGold
    {
        get { return mStoredGold; }
        set { mStoredGold = Mathf.Clamp(value, 0, storageCapacity); }
    }

    public int curStoredFood
    {
        get { return mStoredFood; }
        set { mStoredFood = Mathf.Clamp(value, 0, storageCapacity); }
    }

    /// <summary>
    /// How much of each resource the town centre holds at most.
    /// </summary>
    public int storageCapacity
    {
        get
        {
            BuildingUpgradePredefinedData up = GetUpgradeData();
            return up != null ? (int)up.capacity : 0;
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
