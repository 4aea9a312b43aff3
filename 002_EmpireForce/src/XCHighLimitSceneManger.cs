using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base of the fighting scenes (battle, replay, PvP): the city shown is fought over. It
/// counts destroyed buildings into the damage percent and the stars (one for the town centre,
/// one for half the buildings, the third for all of them), spreads the defender's resources over
/// the storages, and casts spells.
/// </summary>
public class XCHighLimitSceneManger : XCSceneManager
{
    // Buildings that count for the damage percent (walls do not).
    protected int mBuildingNum;
    protected int mDestroyedNum;
    protected WorseInt mBattleStar = 0;
    protected int mDamagePercent;
    protected bool mTownCenterDestroyed;
    protected bool mBattleStart;
    protected bool mBattleEnd;
    // The allied castle dropped by the attacker, sending its troops out one by one.
    protected EmpireCastle mSmallCastle;

    /// <summary>
    /// The stars won so far (0 to 3).
    /// </summary>
    public int star
    {
        get { return mBattleStar; }
    }

    /// <summary>
    /// The share of the city destroyed, in percent.
    /// </summary>
    public int overallDamageRatio
    {
        get { return mDamagePercent; }
    }

    /// <summary>
    /// What the defender's shield is measured by (api.beAttackedShield): the destroyed percent.
    /// </summary>
    public int score
    {
        get { return mDamagePercent; }
    }

    public override void Enter()
    {
        base.Enter();
        ResetBattle();
    }

    public override void Clear()
    {
        base.Clear();
        ResetBattle();
    }

    protected void ResetBattle()
    {
        mBuildingNum = 0;
        mDestroyedNum = 0;
        mBattleStar = 0;
        mDamagePercent = 0;
        mTownCenterDestroyed = false;
        mBattleStart = false;
        mBattleEnd = false;
        mSmallCastle = null;
    }

    public override void OnCreate(List<ObjectData> initData)
    {
        base.OnCreate(initData);
        mBuildingNum = GetBattleBuildingList().Count - mDictWall.Count;
    }

    protected override void OnObjectCreated(EFObject obj)
    {
        base.OnObjectCreated(obj);
        // An allied castle that comes in as a unit is the attacker's.
        if (obj is EmpireCastle && obj.data is AvatarData && obj.friend)
        {
            mSmallCastle = obj as EmpireCastle;
        }
    }

    /// <summary>
    /// The buildings a battle is fought over, walls included.
    /// </summary>
    public List<EFBuilding> GetBattleBuildingList()
    {
        List<EFBuilding> list = new List<EFBuilding>();
        foreach (EFBuilding building in mDictBuilding.Values)
        {
            if (building != null && !(building.data is AvatarData))
            {
                list.Add(building);
            }
        }
        return list;
    }

    /// <summary>
    /// Spreads the city owner's total of a resource over the storages of that resource (each in
    /// proportion to its capacity, as far as it holds); what is left stays in the town centre.
    /// </summary>
    public void AssignResourceToStorages(Resource resource, int total)
    {
        List<ResourceGarage> garages = new List<ResourceGarage>();
        int totalCapacity = 0;
        foreach (EFBuilding building in mDictResource.Values)
        {
            ResourceGarage garage = building as ResourceGarage;
            if (garage != null && garage.resource == resource)
            {
                garages.Add(garage);
                totalCapacity += garage.totalStorageCapacity;
            }
        }
        garages.Sort(CompareUIDGarage);

        int left = total;
        if (totalCapacity > 0)
        {
            foreach (ResourceGarage garage in garages)
            {
                int share = (int)((long)total * garage.totalStorageCapacity / totalCapacity);
                if (share > left)
                {
                    share = left;
                }
                garage.curStorageCapacity = share;
                left -= garage.curStorageCapacity;
            }
            // Rounding leftovers go to the storages that still have room.
            foreach (ResourceGarage garage in garages)
            {
                if (left <= 0)
                {
                    break;
                }
                int add = Mathf.Min(left, garage.freeCapacity);
                garage.curStorageCapacity += add;
                left -= add;
            }
        }

        if (mTownCenter != null)
        {
            if (resource == Resource.RESOURCE_Gold)
            {
                mTownCenter.curStoredGold = left;
            }
            else if (resource == Resource.RESOURCE_Food)
            {
                mTownCenter.curStoredFood = left;
            }
        }
    }

    static int CompareUIDGarage(ResourceGarage a, ResourceGarage b)
    {
        return a.uID.CompareTo(b.uID);
    }

    /// <summary>
    /// The fight begins (the first unit or spell arrives).
    /// </summary>
    public virtual void StartBattle()
    {
        mBattleStart = true;
        mBattleEnd = false;
    }

    /// <summary>
    /// The fight is over: every unit stops where it is and nothing more is stepped.
    /// </summary>
    public virtual void EndBattle()
    {
        mBattleEnd = true;
        foreach (EFObject obj in SortedObjects())
        {
            if (obj != null && obj.State != EFStateID.STATE_Destroy && obj.GetStateMachine() != null)
            {
                obj.GetStateMachine().ChangeState(EFStateID.STATE_Idle);
            }
        }
    }

    public override void FixedUpdateLogic()
    {
        if (mBattleEnd)
        {
            return;
        }
        base.FixedUpdateLogic();
    }

    /// <summary>
    /// After new units arrived: every unit without a target looks for one.
    /// </summary>
    public void UpdateAI()
    {
        foreach (EFObject obj in SortedObjects())
        {
            Army army = obj as Army;
            if (army == null || army.State == EFStateID.STATE_Destroy)
            {
                continue;
            }
            if (army.State == EFStateID.STATE_Idle || army.State == EFStateID.STATE_None || army.target == null)
            {
                if (army.GetStateMachine() is ArmyStateMachine)
                {
                    army.GetStateMachine().ChangeState(EFStateID.STATE_Seek);
                }
            }
        }
    }

    /// <summary>
    /// Whether a spell may be cast there: inside the map.
    /// </summary>
    protected bool CanCastMagic(EFObjectID id, Vector3 hitPos, MapPos pos)
    {
        return XCMapManager.instance.CheckMapBorder(pos);
    }

    /// <summary>
    /// Casts a spell at a point: a copy of the spell's prefab at the caster's spell level, stepped
    /// by the scene until it ends.
    /// </summary>
    protected void CastMagic(EmpireForce.Magic prefab, Vector3 pos)
    {
        if (prefab == null)
        {
            return;
        }
        EmpireForce.Magic magic = Instantiate(prefab, pos, Quaternion.identity) as EmpireForce.Magic;
        magic.gameObject.SetActive(true);
        magic.level = mPlayerData != null ? mPlayerData.GetMagicLevel(magic.objectID) : 1;
        magic.Init();
        AddLogicObject(magic);
    }

    public override void OnObjectDestroyed(EFObject obj, int senderID)
    {
        base.OnObjectDestroyed(obj, senderID);

        EFBuilding building = obj as EFBuilding;
        if (building == null || building.isWall || building.data is AvatarData)
        {
            return;
        }

        mDestroyedNum++;
        if (building is TownCenter)
        {
            mTownCenterDestroyed = true;
        }

        int percent = mBuildingNum > 0 ? mDestroyedNum * 100 / mBuildingNum : 100;
        if (percent != mDamagePercent)
        {
            mDamagePercent = percent;
            UpdateDamagePercent(percent);
        }

        int star = (mTownCenterDestroyed ? 1 : 0) + (percent >= 50 ? 1 : 0) + (percent >= 100 ? 1 : 0);
        if (star != (int)mBattleStar)
        {
            mBattleStar = star;
            UpdateStarCount(star);
        }

        if (mDestroyedNum >= mBuildingNum)
        {
            TotalDestroyedEvent();
        }
    }

    /// <summary>
    /// Every building is destroyed: the fight ends.
    /// </summary>
    protected virtual void TotalDestroyedEvent()
    {
        EndBattle();
    }

    /// <summary>
    /// The stars changed; the fight's UI shows them.
    /// </summary>
    protected virtual void UpdateStarCount(int star)
    {
        mBattleStar = star;
    }

    /// <summary>
    /// The damage percent changed; the fight's UI shows it.
    /// </summary>
    protected virtual void UpdateDamagePercent(int percent)
    {
        mDamagePercent = percent;
    }

    /// <summary>
    /// The gem prompt confirmed an exchange of gemNum gems for resourceNum of a resource.
    /// </summary>
    protected virtual void EventGemExchangeRes(Resource resource, int gemNum, int resourceNum)
    {
        XCBuildSceneManager buildScene = EFCamera.instance.buildSceneManager;
        if (mPlayerData.GetGem() >= gemNum)
        {
            buildScene.ChangeResource(Resource.RESOURCE_Diamond, -gemNum, EFUtility.EXR(resource));
            buildScene.ChangeResource(resource, resourceNum, true);
        }
    }
}
