using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's own city (MODE_Build). Besides the city it keeps the player's resources
/// (ChangeResource, HasEnoughResource, which offers the gem exchange when short) and the army: the
/// trained troops stand in the camps, and GetMilitary lists what can go to battle.
/// </summary>
public class XCBuildSceneManager : XCLowLimitSceneManager
{
    protected override PlayerData CityOwner()
    {
        return XCPlayerManager.instance.Player;
    }

    protected override bool keepsCityOnExit
    {
        get { return true; }
    }

    public override void OnCreate(List<ObjectData> initData)
    {
        base.OnCreate(initData);
        AssignArmyToCamps();
        RefreshStorages();
        foreach (EFBuilding building in mDictBuilding.Values)
        {
            ShowUpgradeBar(building);
        }
    }

    /// <summary>
    /// A building whose upgrade is still running shows its bar, counting down to the end time; the
    /// bar completes the upgrade at 0.
    /// </summary>
    void ShowUpgradeBar(EFBuilding building)
    {
        BuildingData data = building.data as BuildingData;
        if (data == null || !IsUpgrading(building))
        {
            return;
        }
        // The time of the level being built: the next row of the table.
        BuildingBasePredefinedData pre = EFUtility.GetBuildingPredefinedData().GetData(building.objectID);
        int total = 0;
        if (pre != null && pre.upgradeData != null && building.level < pre.upgradeData.Length)
        {
            BuildingUpgradePredefinedData up = pre.upgradeData[building.level];
            total = (((int)up.m_UpgradeTimeDay * 24 + (int)up.m_UpgradeTimeHour) * 60 + (int)up.m_UpgradeTimeMinute) * 60;
        }
        int left = (int)(data.upgradeEndTime - EFGlobal.ServerTimeStamp);
        if (total < left)
        {
            total = left;
        }
        UpgradeBar bar = building.GetComponent<UpgradeBar>();
        if (bar == null)
        {
            bar = building.gameObject.AddComponent<UpgradeBar>();
        }
        bar.Init(pre != null ? pre.uiYOffset : 0f, data.upgradeEndTime, total);
    }

    static bool IsUpgrading(EFBuilding building)
    {
        BuildingData data = building.data as BuildingData;
        return data != null && data.upgradeEndTime > EFGlobal.ServerTimeStamp;
    }

    #region Army
    /// <summary>
    /// Queues one unit of a troop (spell ids 801 to 806 in the temple), paid with its training
    /// cost; no room left (queue or camps) or a short purse refuses it.
    /// </summary>
    public void Train(EFObjectID id)
    {
        bool magic = (int)id > (int)EFObjectID.BID_Temple_Barbarian && (int)id < (int)EFObjectID.BID_Temple_Count;
        Training train = magic ? EFGameManager.instance.magicTrain : EFGameManager.instance.armyTrain;
        Resource resource;
        int cost;
        if (!GetTrainingCost(id, out resource, out cost))
        {
            return;
        }

        if (train.GetLeftTrainCapacity() <= 0)
        {
            PopupTips.Push(COCLocalization.L.ITT_NOMORESPACE);
            return;
        }
        if (!HasEnoughResource(resource, -cost))
        {
            return;
        }
        if (train.Add(id, 1))
        {
            ChangeResource(resource, -cost, true);
        }
        else
        {
            PopupTips.Push(COCLocalization.L.ITT_NOMORESPACE);
        }
    }

    /// <summary>
    /// Spreads the trained troops over the camps (as many as each houses) and shows them there.
    /// </summary>
    public void AssignArmyToCamps()
    {
        foreach (MilitaryCamp camp in mMilitaryCampList)
        {
            camp.militaryList.Clear();
        }
        if (mMilitaryCampList.Count == 0)
        {
            return;
        }

        AvatarPredefinedData avatarData = EFUtility.GetAvatarPredefinedData();
        int campIndex = 0;
        foreach (ArmyData stored in XCPlayerManager.instance.mArmyData.storageList)
        {
            AvatarBasePredefinedData pre = avatarData.GetData((EFObjectID)stored.avatar_id);
            int space = pre != null && pre.housingSpace > 0 ? pre.housingSpace : 1;
            for (int i = 0; i < stored.num; i++)
            {
                // The next camp with room, or the last one when all are full.
                int tries = 0;
                while (tries < mMilitaryCampList.Count &&
                       mMilitaryCampList[campIndex].curHoursed + space > mMilitaryCampList[campIndex].housingSpace)
                {
                    campIndex = (campIndex + 1) % mMilitaryCampList.Count;
                    tries++;
                }
                AddToCamp(mMilitaryCampList[campIndex], stored.avatar_id, stored.level, 1);
            }
        }
        foreach (MilitaryCamp camp in mMilitaryCampList)
        {
            camp.Reset();
        }
    }

    /// <summary>
    /// Takes a queued unit out of the training queue again and gives its cost back.
    /// </summary>
    public void CancelTrain(TrainingSoldierCard card)
    {
        bool magic = (int)card.mId > (int)EFObjectID.BID_Temple_Barbarian && (int)card.mId < (int)EFObjectID.BID_Temple_Count;
        Training train = magic ? EFGameManager.instance.magicTrain : EFGameManager.instance.armyTrain;
        Resource resource;
        int cost;
        if (!GetTrainingCost(card.mId, out resource, out cost))
        {
            return;
        }
        if (train.Remove(card.mSlotID, 1))
        {
            ChangeResource(resource, cost, true);
        }
    }

    public bool GetTrainingCost(EFObjectID id, out Resource resource, out int cost)
    {
        resource = Resource.RESOURCE_Gold;
        cost = 0;
        if ((int)id > (int)EFObjectID.BID_Temple_Barbarian && (int)id < (int)EFObjectID.BID_Temple_Count)
        {
            TemplePre pre = EFUtility.GetTemplePreData().GetData(id);
            if (pre == null)
            {
                return false;
            }
            resource = pre.trainingResource;
            int level = Mathf.Clamp(XCPlayerManager.instance.Player.GetMagicLevel(id) - 1, 0, pre.upgradeData.Length - 1);
            cost = pre.upgradeData[level].trainingPrice;
            return true;
        }
        AvatarBasePredefinedData avatar = EFUtility.GetAvatarPredefinedData().GetData(id);
        if (avatar == null)
        {
            return false;
        }
        resource = avatar.trainingResource;
        int index = Mathf.Clamp(XCPlayerManager.instance.Player.GetSoldierLevel(id) - 1, 0, avatar.upgradeData.Length - 1);
        cost = avatar.upgradeData[index].trainingPrice;
        return true;
    }

    /// <summary>
    /// The barracks of the highest level (null without barracks).
    /// </summary>
    public Barracks GetHighestLevelBarrack()
    {
        Barracks best = null;
        foreach (EFObject obj in GetBuilding(EFObjectID.BID_Barracks))
        {
            Barracks barracks = obj as Barracks;
            if (barracks != null && (best == null || barracks.level > best.level))
            {
                best = barracks;
            }
        }
        return best;
    }

    protected Laboratory GetLaboratory()
    {
        foreach (EFObject obj in GetBuilding(EFObjectID.BID_Laboratory))
        {
            if (obj is Laboratory)
            {
                return obj as Laboratory;
            }
        }
        return null;
    }

    /// <summary>
    /// Starts the research of a troop's or spell's next level in the laboratory, paid with its
    /// upgrade cost. The row of the current level holds what the next one costs, how long it takes
    /// and the laboratory level it needs (the last row is the top level). A running research, the
    /// top level or too low a laboratory refuses it with its tip.
    /// </summary>
    public void Research(EFObjectID id)
    {
        Laboratory lab = GetLaboratory();
        if (lab == null)
        {
            return;
        }
        if (lab.isResearch)
        {
            PopupTips.Push(COCLocalization.L.MSG_InResearchNow);
            return;
        }

        Resource resource;
        int cost;
        int seconds;
        int labLevel;
        PlayerData player = XCPlayerManager.instance.Player;
        if ((int)id > (int)EFObjectID.BID_Temple_Barbarian && (int)id < (int)EFObjectID.BID_Temple_Count)
        {
            TemplePre pre = EFUtility.GetTemplePreData().GetData(id);
            int level = player.GetMagicLevel(id);
            if (pre == null || level < 1 || level >= pre.upgradeData.Length)
            {
                PopupTips.Push(COCLocalization.L.LAB_MAXLEVELWARING);
                return;
            }
            TempleUpgradeData up = pre.upgradeData[level - 1];
            resource = pre.upgradeResource;
            cost = up.upgradeCost;
            labLevel = up.laboratoryLevel;
            seconds = ((up.upgradeTimeDay * 24 + up.upgradeTimeHour) * 60 + up.upgradeTimeMinute) * 60;
        }
        else
        {
            AvatarBasePredefinedData pre = EFUtility.GetAvatarPredefinedData().GetData(id);
            int level = player.GetSoldierLevel(id);
            if (pre == null || level < 1 || level >= pre.upgradeData.Length)
            {
                PopupTips.Push(COCLocalization.L.LAB_MAXLEVELWARING);
                return;
            }
            AvatarUpgradePredefinedData up = pre.upgradeData[level - 1];
            resource = pre.upgradeResource;
            cost = up.upgradeCost;
            labLevel = up.laboratoryLevel;
            seconds = ((up.upgradeTimeDay * 24 + up.upgradeTimeHour) * 60 + up.upgradeTimeMinute) * 60;
        }
        if (lab.level < labLevel)
        {
            PopupTips.Push(string.Format(COCLocalization.L.LAB_REQUIREHIGHLEVELWARING, labLevel));
            return;
        }

        if (!HasEnoughResource(resource, -cost))
        {
            return;
        }
        ChangeResource(resource, -cost, true);
        lab.StartResearch(id, seconds);
    }

    /// <summary>
    /// Ends the running research at once for gems (by the time left).
    /// </summary>
    public void FinishNow_Research()
    {
        Laboratory lab = GetLaboratory();
        if (lab == null || !lab.isResearch)
        {
            return;
        }
        int gem = EFUtility.ConvertTimeToGem(lab.researchLeftTime);
        if (!HasEnoughResource(Resource.RESOURCE_Diamond, -gem))
        {
            return;
        }
        ChangeResource(Resource.RESOURCE_Diamond, -gem, 0);
        lab.FinishNow();
    }

    /// <summary>
    /// Ends both training queues at once for gems (by the time left): what they hold goes to the
    /// storages, and the next save has the server finish its queues too.
    /// </summary>
    public void FinishNow_Train()
    {
        EFGameManager game = EFGameManager.instance;
        int gem = EFUtility.ConvertTrainTimeToGem(Mathf.Max(game.armyTrain.GetLeftTrainTime(), game.magicTrain.GetLeftTrainTime()));
        if (!HasEnoughResource(Resource.RESOURCE_Diamond, -gem))
        {
            return;
        }
        // What was queued since the last save reaches the server before the finish does.
        game.BindAllSendData();
        ChangeResource(Resource.RESOURCE_Diamond, -gem, 0);
        game.mNeedUpdateFinishArmy = game.armyTrain.FinishAll();
        game.mNeedUpdateFinishMagic = game.magicTrain.FinishAll();
        AssignArmyToCamps();
        game.NeedSaveMapData();
    }

    static void AddToCamp(MilitaryCamp camp, int avatarID, int level, int num)
    {
        foreach (ArmyData army in camp.militaryList)
        {
            if (army.avatar_id == avatarID && army.level == level)
            {
                army.num += num;
                return;
            }
        }
        ArmyData data = new ArmyData();
        data.avatar_id = avatarID;
        data.level = level;
        data.num = num;
        camp.militaryList.Add(data);
    }

    /// <summary>
    /// What the player can send into a battle: each trained troop kind with its count, and each
    /// hero with HP left (one each).
    /// </summary>
    public Dictionary<EFObjectID, WorseInt> GetMilitary()
    {
        Dictionary<EFObjectID, WorseInt> military = new Dictionary<EFObjectID, WorseInt>();
        foreach (ArmyData stored in XCPlayerManager.instance.mArmyData.storageList)
        {
            if (stored.num <= 0)
            {
                continue;
            }
            EFObjectID id = (EFObjectID)stored.avatar_id;
            WorseInt num;
            if (military.TryGetValue(id, out num))
            {
                military[id] = (int)num + stored.num;
            }
            else
            {
                military.Add(id, stored.num);
            }
        }
        foreach (HeroData hero in XCPlayerManager.instance.Player.heroDict.Values)
        {
            EFObjectID id = (EFObjectID)hero.objectID;
            // Heroes in an attack slot (0: none), with hit points left.
            if (hero.slotAttackIndex != 0 && (int)hero.hp > 0 && !military.ContainsKey(id))
            {
                military.Add(id, 1);
            }
        }
        return military;
    }

    /// <summary>
    /// Whether the player has any troop or hero to attack with.
    /// </summary>
    public bool HasArmy
    {
        get { return GetMilitary().Count > 0; }
    }

    /// <summary>
    /// One troop of a kind went to battle: it leaves its camp.
    /// </summary>
    public void DestroyArmy(EFObjectID id)
    {
        foreach (MilitaryCamp camp in mMilitaryCampList)
        {
            for (int i = 0; i < camp.militaryList.Count; i++)
            {
                ArmyData army = camp.militaryList[i];
                if (army.avatar_id != (int)id)
                {
                    continue;
                }
                army.num--;
                if (army.num <= 0)
                {
                    camp.militaryList.RemoveAt(i);
                }
                if (mIsActive)
                {
                    camp.Reset();
                }
                return;
            }
        }
    }
    #endregion

    #region Selection
    protected EFBuilding mSelectedBuilding;

    /// <summary>
    /// A tap on a building selects it: the HUD shows its name and level and the buttons of what can
    /// be done with it. A tap on the ground (or on no building) unselects it.
    /// </summary>
    public override void OnPress(GameObject obj, Vector3 hitPos)
    {
        base.OnPress(obj, hitPos);
        EFBuilding building = mSelectedObject as EFBuilding;
        if (building == mSelectedBuilding)
        {
            return;
        }
        mSelectedBuilding = building;
        CommomUI hud = XCGameManager.instance.commomUI;
        if (building == null)
        {
            hud.OnUnSelect();
        }
        else
        {
            hud.OnSelect(GetOperates(building), building);
        }
    }

    /// <summary>
    /// A building's upgrade completed: if it is the one selected, its menu shows what it offers now.
    /// </summary>
    public void RefreshSelection(EFBuilding building)
    {
        if (building == mSelectedBuilding)
        {
            XCGameManager.instance.commomUI.OnSelect(GetOperates(building), building);
        }
    }

    /// <summary>
    /// The buttons a building gets (bits of BuildingOperate.Type): obstacles can only be removed;
    /// an upgrade under way can be sped up or cancelled, otherwise a building below its top level
    /// can be upgraded; collectors collect, barracks and the temple train, the laboratory researches.
    /// </summary>
    int GetOperates(EFBuilding building)
    {
        if (building is EFNatural)
        {
            return BuildingOperate.Type.OPERATE_Remove;
        }
        int operates = BuildingOperate.Type.OPERATE_Info;
        if (building is EFDecoration)
        {
            return operates;
        }
        if (IsUpgrading(building))
        {
            operates |= BuildingOperate.Type.OPERATE_SpeedUp | BuildingOperate.Type.OPERATE_Cancel;
        }
        else
        {
            BuildingBasePredefinedData pre = EFUtility.GetBuildingPredefinedData().GetData(building.objectID);
            if (pre != null && pre.upgradeData != null && building.level < pre.upgradeData.Length)
            {
                operates |= BuildingOperate.Type.OPERATE_Upgrade;
            }
        }
        if (building is ResourceCollector)
        {
            operates |= BuildingOperate.Type.OPERATE_Collect;
        }
        else if (building is Barracks || building.objectID == EFObjectID.BID_Temple)
        {
            operates |= BuildingOperate.Type.OPERATE_Train;
        }
        else if (building is Laboratory)
        {
            operates |= BuildingOperate.Type.OPERATE_Research;
        }
        return operates;
    }
    #endregion

    #region Resource
    static int GetResource(PlayerData player, Resource resource)
    {
        switch (resource)
        {
            case Resource.RESOURCE_Gold:
                return player.GetGold();
            case Resource.RESOURCE_Food:
                return player.GetFood();
            default:
                return player.GetGem();
        }
    }

    /// <summary>
    /// Whether the player can pay (delta negative) or receive the amount. Short of gold or food, the
    /// gem prompt offers the missing amount for gems; short of gems, a tip says so.
    /// </summary>
    public bool HasEnoughResource(Resource resource, int delta)
    {
        PlayerData player = XCPlayerManager.instance.Player;
        int have = GetResource(player, resource);
        if (have + delta >= 0)
        {
            return true;
        }

        if (resource == Resource.RESOURCE_Diamond)
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.SCM_NOTENOUGHDIOMAND);
        }
        else
        {
            XCGameManager.instance.gemPrompUI.ExchangeResource(resource, -(have + delta));
        }
        return false;
    }

    /// <summary>
    /// Adds (or takes) gold or food, as far as the storages hold it, and shows it in the
    /// storages.
    /// </summary>
    public void ChangeResource(Resource resource, int delta, bool updateUI)
    {
        PlayerData player = XCPlayerManager.instance.Player;
        switch (resource)
        {
            case Resource.RESOURCE_Gold:
                if (delta > 0)
                {
                    delta = Mathf.Min(delta, Mathf.Max(0, player.GetGoldMax() - player.GetGold()));
                }
                player.AddGold(delta);
                break;
            case Resource.RESOURCE_Food:
                if (delta > 0)
                {
                    delta = Mathf.Min(delta, Mathf.Max(0, player.GetFoodMax() - player.GetFood()));
                }
                player.AddFood(delta);
                break;
            default:
                player.AddGem(delta, 0);
                break;
        }
        if (updateUI)
        {
            RefreshStorages();
        }
    }

    /// <summary>
    /// Spends (or adds) gems for a reason (EFUtility.EXR), counted per reason for the server.
    /// </summary>
    public void ChangeResource(Resource resource, int delta, int reason)
    {
        if (resource != Resource.RESOURCE_Diamond)
        {
            ChangeResource(resource, delta, true);
            return;
        }
        XCPlayerManager.instance.Player.AddGem(delta, reason);
    }

    /// <summary>
    /// The storages of the city show the player's gold and food.
    /// </summary>
    public void RefreshStorages()
    {
        if (!mIsActive)
        {
            return;
        }
        PlayerData player = XCPlayerManager.instance.Player;
        // What the player can hold is what the town centre and the storages hold.
        int goldMax = StorageCapacity(Resource.RESOURCE_Gold);
        int foodMax = StorageCapacity(Resource.RESOURCE_Food);
        if (player.GetGoldMax() != goldMax)
        {
            player.InitGoldMax(goldMax);
        }
        if (player.GetFoodMax() != foodMax)
        {
            player.InitFoodMax(foodMax);
        }
        AssignStorages(Resource.RESOURCE_Gold, player.GetGold());
        AssignStorages(Resource.RESOURCE_Food, player.GetFood());
    }

    int StorageCapacity(Resource resource)
    {
        int capacity = mTownCenter != null ? mTownCenter.storageCapacity : 0;
        foreach (EFBuilding building in mDictResource.Values)
        {
            ResourceGarage garage = building as ResourceGarage;
            if (garage != null && garage.resource == resource)
            {
                capacity += garage.totalStorageCapacity;
            }
        }
        return capacity;
    }

    /// <summary>
    /// Takes what a mine or farm produced into the player's purse, as far as the storages have
    /// room (the rest waits in the building), and shows the amount over the building.
    /// </summary>
    public void Collect(ResourceCollector collector)
    {
        int amount = collector.curCapacity;
        if (amount <= 0)
        {
            return;
        }
        PlayerData player = XCPlayerManager.instance.Player;
        bool gold = collector.resource == Resource.RESOURCE_Gold;
        int room = gold ? player.GetGoldMax() - player.GetGold() : player.GetFoodMax() - player.GetFood();
        if (room <= 0)
        {
            EFGlobal.instance.popupTips.PushTip(gold ? COCLocalization.L.SCM_BUILDMOREGOLD : COCLocalization.L.SCM_BUILDMOREBARN);
            return;
        }
        BuildingData data = collector.data as BuildingData;
        long now = EFGlobal.ServerTimeStamp;
        if (amount > room)
        {
            // The production of the part left behind counts as not yet collected.
            int left = amount - room;
            amount = room;
            int perHour = collector.productionPerHour;
            data.collectTime = perHour > 0 ? now - (long)left * 3600 / perHour : now;
        }
        else
        {
            data.collectTime = now;
        }
        ChangeResource(collector.resource, amount, true);

        ResourceCount count = collector.GetComponent<ResourceCount>();
        if (count == null)
        {
            count = collector.gameObject.AddComponent<ResourceCount>();
        }
        BuildingBasePredefinedData pre = EFUtility.GetBuildingPredefinedData().GetData(collector.objectID);
        count.Init(pre != null ? pre.uiYOffset : 0f, collector.resource, amount, collector.transform.position);
    }

    void AssignStorages(Resource resource, int total)
    {
        int left = total;
        if (mTownCenter != null)
        {
            int inCenter = Mathf.Min(left, mTownCenter.storageCapacity);
            if (resource == Resource.RESOURCE_Gold)
            {
                mTownCenter.curStoredGold = inCenter;
            }
            else
            {
                mTownCenter.curStoredFood = inCenter;
            }
            left -= inCenter;
        }
        foreach (EFBuilding building in mDictResource.Values)
        {
            ResourceGarage garage = building as ResourceGarage;
            if (garage == null || garage.resource != resource)
            {
                continue;
            }
            int put = Mathf.Min(left, garage.totalStorageCapacity);
            garage.curStorageCapacity = put;
            left -= put;
        }
    }
    #endregion
}
