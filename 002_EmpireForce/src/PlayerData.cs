/*
 * Holds the client-side state of one player, plus plain data records for ranks, guilds, battles,
 * mail, events and daily tasks. Most numeric resources (gems, gold, food, their caps, experience,
 * achievement points) are not kept in fields. SetMemCrypto and GetMemCrypto store them through
 * WorseAgent under keys made of the player's GUID followed by a resource name. Each change raises
 * public NeedUpdateX and NeedUpdateXUI flags for other code to act on: Init methods mostly raise
 * only the UI flag, while Set and Add methods raise both. MePlayerData adds a per-reason tally of
 * gem spending that can be drained into a compact string.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using System;
public class PlayerData
{
    /// <summary>
    /// Size of SoldierLevel. A soldier ID maps to a slot by its offset from AID_Footman, so only
    /// IDs within this many of it are stored.
    /// </summary>
    public const int SoliderTypeCount = 10;
    /// <summary>
    /// Size of MagicLevel. A magic ID maps to a slot by its offset from TMID_Metro.
    /// </summary>
    public const int MagicTypeCount = 2;

    public string DT_ID; //用户唯一的ID 设备
    public string SNS_ID; //用户唯一的ID 社交媒介
    public string GUID;
    public int SERVER_ID;
    public string SERVER_NAME;
    public WorseInt CurMedalNum;
    public WorseInt TotleMedalNum;

    public EFObjectID FORCE_ID = EFObjectID.FCID_NONE;

    //资源
    private string NickName;/// <昵称></昵称>
    public bool NeedUpdateNickName = false;
    public bool NeedUpdateNickNameUI = false;
    public bool NeedUpdateGem = false;
    public bool NeedUpdateGemUI = false;
    public bool NeedUpdateGold = false;
    public bool NeedUpdateGoldUI = false;


    public bool NeedUpdateFood = false;
    public bool NeedUpdateFoodUI = false;

    public bool NeedUpdateGoldMaxUI = false;
    public bool NeedUpdateFoodMaxUI = false;

    /// <summary>
    /// Sum of experience passed to AddExp since the last InitExp, which resets it to 0. It is kept
    /// apart from the stored Exp total.
    /// </summary>
    public float ExpBK = 0;
    /// <summary>
    /// Level and ExpRatio are cached values. Only AddExp and InitLevel recompute them; InitExp does
    /// not.
    /// </summary>
    int Level = 0;
    float ExpRatio = 0;
    public bool NeedUpdateExp = false;
    public bool NeedUpdateExpUI = false;
	 public bool NeedUpdateAcheivePoint = false;
	 public bool NeedUpdateAcheivePointUI = false;

    protected int BattleOrginAcheivePoint = 0;

    public bool NeedUpdateLogoUI = false;
    public bool NeedUpdateTourUI = false;
    bool CastleStatus = false;
    public bool NeedUpdateCastleStatus = false;

    WorseInt[] SoldierLevel = new WorseInt[SoliderTypeCount];
    public bool NeedUpdateSoldierLevel = false;

    WorseInt[] MagicLevel = new WorseInt[MagicTypeCount];
    public bool NeedUpdateMagicLevel = false;

    public bool NeedUpdateTownCenterLevel = false;
    public List<ArmyData> armyList = new List<ArmyData>();
    public GuildInfoData GuildInfo = new GuildInfoData();

    public Hashtable BuildData;
    public Hashtable BuildEditData;
    public List<int> deleteBuildingList = new List<int>();

    public int OnlineStatus;
    public int WorkNum;
    public Dictionary<EFObjectID, HeroData> heroDict = new Dictionary<EFObjectID, HeroData>();

    public bool WaitUpdateShieldEndTimeUI = false;
    int ShieldEndTime = -1;
    public bool NeedUpdateShieldEndTime = false;
    public int SITE_ID { get { return Config.IntSite; } }

    double NatureUpdateTime = 0;
    public bool NeedUpdateNatureUpdateTime = false;

    int Tutorial = 0;
    public bool NeedUpdateTutorial = false;

    // 道具
    public BagItemData itemData;


    // 战斗记录
    public string[] RecentBattle = new string[20];
    public SingleRecord[] SingleRecords = new SingleRecord[50];
    public int sRank;
    public int gRank;
    public int mCurMatchMapNo;
    public int mCurCityWarMapNo;
    // 大本营礼品
    public List<DecorationBinefitData> mGDecBinefit = new List<DecorationBinefitData>();

    // 战队章节图标  
    public List<EFObjectID> LogoUnlockFlag = new List<EFObjectID>();
    //战队旗帜
    public EFObjectID CurLogo = EFObjectID.AVT_Normal01;
    // Skill Avater 
    public SkillAvaterData mSkillAvaterData = new SkillAvaterData();

    public WorseInt mTournamentRank = 0;
    public WorseInt mTournamentOldRank = 0;

    public PlayerData()
    {
    }
    /// <summary>
    /// Returns an empty string rather than null when no name has been set, so callers can use the
    /// result directly.
    /// </summary>
    public string GetNickName()
    {
        if (NickName == null)
            return string.Empty;
        return NickName;
    }
    /// <summary>
    /// Raises both the data flag and the UI flag, whereas InitNickName raises only the UI flag.
    /// </summary>
    public void SetNickName(string name)
    {
        NickName = name;
        NeedUpdateNickName = true;
        NeedUpdateNickNameUI = true;
    }
    public void InitNickName(string name)
    {
        NickName = name;
        NeedUpdateNickNameUI = true;
    }
    /// <summary>
    /// "Gem" holds a base balance. Spending is counted separately under "AddGem", and GetGem
    /// returns the difference.
    /// </summary>
    public void InitGem(int gem)
    {
        SetMemCrypto("Gem", gem);
        NeedUpdateGemUI = true;
    }
    public int GetGem()
    {
        // Example: Gem 100 and AddGem 30 give 70.
        return GetMemCrypto("Gem") - GetMemCrypto("AddGem");
    }
    /// <summary>
    /// Only negative amounts have an effect: the spent amount is added to the AddGem counter.
    /// Positive values change nothing here, and r is not used in this base version.
    /// </summary>
    public virtual void AddGem(int gem, int r)
    {
        if (gem < 0) {
            SetMemCrypto("AddGem", GetMemCrypto("AddGem") + -gem);
            NeedUpdateGem = true;
            NeedUpdateGemUI = true;
        }
    }
    public int GetAddGem()
    {
        return GetMemCrypto("AddGem");
    }
    public int GetCheckGem()
    {
        return GetMemCrypto("Gem");
    }

    /// <summary>
    /// Folds accumulated spending into the base. With Gem 100 and AddGem 30, it re-initialises Gem
    /// to 70 and zeroes AddGem, so GetGem stays 70. GetGem has to be read before AddGem is cleared,
    /// which is why InitGem comes first.
    /// </summary>
    public void SetCheckGem()
    {
        InitGem(GetGem());
        SetMemCrypto("AddGem", 0);

    }

    public int GetGold()
    {
        return GetMemCrypto("Gold");
    }

    /// <summary>
    /// GoldBK accumulates the raw delta with no clamp, while Gold is clamped at zero. Example: Gold
    /// 50, GoldBK 0, AddGold(-80) leaves Gold 0 but GoldBK -80.
    /// </summary>
    public void AddGold(int gold)
    {
        SetMemCrypto("GoldBK", GetMemCrypto("GoldBK") + gold);
        int newGold = GetMemCrypto("Gold") + gold;
        if (newGold < 0) newGold = 0;
        SetMemCrypto("Gold", newGold);
        NeedUpdateGoldUI = true;
        NeedUpdateGold = true;
    }

    /// <summary>
    /// Leaves GoldBK unchanged and raises only NeedUpdateGold, not the UI flag.
    /// </summary>
    public void SetGold(int gold)
    {
        SetMemCrypto("Gold", gold);
        NeedUpdateGold = true;
    }

    /// <summary>
    /// Sets both the current value and the GoldBK counter to the same amount, so later AddGold
    /// deltas accumulate on top of it.
    /// </summary>
    public void InitGold(int gold)
    {
        SetMemCrypto("Gold", gold);
        SetMemCrypto("GoldBK", gold);
        NeedUpdateGoldUI = true;
    }

    public int GetOldGold()
    {
        return GetMemCrypto("GoldBK");
    }

    /// <summary>
    /// Zeroes only the GoldBK counter; Gold itself is unchanged.
    /// </summary>
    public void ClearOldGold()
    {
        SetMemCrypto("GoldBK", 0);
    }

    public int GetFood()
    {
        return GetMemCrypto("Food");
    }

    /// <summary>
    /// Uses the same scheme as AddGold: FoodBK takes the raw delta, while Food is clamped at zero.
    /// </summary>
    public void AddFood(int food)
    {
        SetMemCrypto("FoodBK", GetMemCrypto("FoodBK") + food);
        int newFood = GetMemCrypto("Food") + food;
        if (newFood < 0) newFood = 0;
        SetMemCrypto("Food", newFood);
        NeedUpdateFoodUI = true;
        NeedUpdateFood = true;
    }

    public void SetFood(int food)
    {
        SetMemCrypto("Food", food);
        NeedUpdateFood = true;
    }

    public void InitFood(int food)
    {
        SetMemCrypto("Food", food);
        SetMemCrypto("FoodBK", food);
        NeedUpdateFoodUI = true;
    }

    public int GetOldFood()
    {
        return GetMemCrypto("FoodBK");
    }

    public void ClearOldFood()
    {
        SetMemCrypto("FoodBK", 0);
    }

    public int GetGoldMax()
    {
        return GetMemCrypto("GoldMax");
    }

    /// <summary>
    /// Adds the value to the cap as a delta with no clamp. The cap is not checked against Gold
    /// here.
    /// </summary>
    public void AddGoldMax(int value)
    {
        SetMemCrypto("GoldMax", GetMemCrypto("GoldMax") + value);
        NeedUpdateGoldMaxUI = true;
    }

    public void InitGoldMax(int value)
    {
        SetMemCrypto("GoldMax", value);
        NeedUpdateGoldMaxUI = true;
    }

    public int GetFoodMax()
    {
        return GetMemCrypto("FoodMax");
    }

    /// <summary>
    /// Adds to the food cap as a delta, with no clamp and no check against Food.
    /// </summary>
    public void AddFoodMax(int value)
    {
        SetMemCrypto("FoodMax", GetMemCrypto("FoodMax") + value);
        NeedUpdateFoodMaxUI = true;
    }

    public void InitFoodMax(int value)
    {
        SetMemCrypto("FoodMax", value);
        NeedUpdateFoodMaxUI = true;
    }

    public void UpdateLogoIcon()
    {
        NeedUpdateLogoUI = true;
    }

    public void UpdateTourIcon()
    {
        NeedUpdateTourUI = true;
    }

    public int GetExp()
    {
        return GetMemCrypto("Exp");
    }

    /// <summary>
    /// Adds to the stored Exp, then recomputes Level from the new total through
    /// EFUtility.PlayerExp2Level. That call also writes ExpRatio through its out parameter.
    /// </summary>
    public void AddExp(int exp)
    {
        ExpBK += exp;
        SetMemCrypto("Exp", GetMemCrypto("Exp") + exp);
        int level = EFUtility.PlayerExp2Level(GetMemCrypto("Exp"), out ExpRatio);
        NeedUpdateExp = true;
        NeedUpdateExpUI = true;
        Level = level;
    }

    /// <summary>
    /// Does not touch Level or ExpRatio. Call InitLevel afterwards so that GetLevel and GetExpRatio
    /// reflect the new total.
    /// </summary>
    public void InitExp(int exp)
    {
        ExpBK = 0;
        SetMemCrypto("Exp", exp);
    }

    public void InitLevel()
    {
        Level = EFUtility.PlayerExp2Level(GetMemCrypto("Exp"), out ExpRatio);
        NeedUpdateExpUI = true;
    }

    public int GetLevel()
    {
        return Level;
    }

    public float GetExpRatio()
    {
        return ExpRatio;
    }

    public int GetAcheivePoint()
    {
        return GetMemCrypto("AcheivePoint");
    }

    /// <summary>
    /// Takes its snapshot under the stored key "BattleOrginAcheivePoint". The protected field of
    /// the same name is not changed.
    /// </summary>
    public void InitBattleOrginAcheivePoint()
    {
        SetMemCrypto("BattleOrginAcheivePoint", GetAcheivePoint());
    }

    public int GetBattleOrginAcheivePoint()
    {
        return GetMemCrypto("BattleOrginAcheivePoint");
    }

    /// <summary>
    /// Stores the baseline that SetBattleAcheivePoint adds to, so it has to run before that method.
    /// </summary>
    public void InitBattleAcheivePoint()
    {
        SetMemCrypto("BattleBackupAcheivePoint", GetAcheivePoint());
    }

    /// <summary>
    /// Sets the total relative to the baseline, so deltas do not compound. Example: baseline 500,
    /// SetBattleAcheivePoint(-30) gives 470, and a later call with -50 gives 450, not 420. Results
    /// below zero clamp to 0.
    /// </summary>
    public void SetBattleAcheivePoint(int acheivePoint)
    {
        int newAcheivePoint = GetMemCrypto("BattleBackupAcheivePoint") + acheivePoint;
        if (newAcheivePoint < 0)
            newAcheivePoint = 0;
        SetMemCrypto("AcheivePoint", newAcheivePoint);

        NeedUpdateAcheivePoint = true;
        NeedUpdateAcheivePointUI = true;
    }
    public void InitAcheivePoint(int acheivePoint)
    {
        SetMemCrypto("AcheivePoint", acheivePoint);
        NeedUpdateAcheivePointUI = true;
    }

    public bool GetCastleStatus()
    {
        return CastleStatus;
    }

    /// <summary>
    /// Sets the status without raising NeedUpdateCastleStatus, unlike SetCastleStatus.
    /// </summary>
    public void InitCastleStatus(bool status)
    {
        CastleStatus = status;
    }

    public void SetCastleStatus(bool status)
    {
        CastleStatus = status;
        NeedUpdateCastleStatus = true;
    }

    /// <summary>
    /// BID_SmallCastle always reports 0. IDs in slot range return the stored level, so
    /// AID_Footman+3 reads slot 3. Every other ID reports 1.
    /// </summary>
    public int GetSoldierLevel(EFObjectID soliderType)
    {
        if (soliderType == EFObjectID.BID_SmallCastle)
            return 0;

        int slot = (int)soliderType - (int)EFObjectID.AID_Footman;
        if (slot < SoliderTypeCount && slot >= 0)
            return SoldierLevel[slot];
        return 1;
    }

    /// <summary>
    /// Sets every soldier slot to level 1. InitSoldierLevel can then overwrite individual slots.
    /// </summary>
    public void PreInitSoldierLevel()
    {
        for (int i = 0; i < SoldierLevel.Length; i++)
        {
            SoldierLevel[i] = 1;
        }
    }

    /// <summary>
    /// IDs outside the slot range are ignored without any signal.
    /// </summary>
    public void InitSoldierLevel(EFObjectID soliderType, int level)
    {
        int slot = (int)soliderType - (int)EFObjectID.AID_Footman;
        if (slot < SoliderTypeCount && slot >= 0)
        {
            SoldierLevel[slot] = level;
        }
    }

    /// <summary>
    /// Both the change and NeedUpdateSoldierLevel happen only for IDs that map to a valid slot.
    /// </summary>
    public void AddSoldierLevel(EFObjectID soliderType, int level)
    {
        int slot = (int)soliderType - (int)EFObjectID.AID_Footman;
        if (slot < SoliderTypeCount && slot >= 0)
        {
            SoldierLevel[slot] += level;
            NeedUpdateSoldierLevel = true;
        }
    }

    /// <summary>
    /// Stored levels below 1 are reported as 1, and IDs outside the two slots also give 1.
    /// </summary>
    public int GetMagicLevel(EFObjectID magicID)
    {
        int slot = (int)magicID - (int)EFObjectID.TMID_Metro;
        if (slot < MagicTypeCount && slot >= 0)
        {
            if (MagicLevel[slot] < 1)
                return 1;
            else
                return MagicLevel[slot];
        }
        return 1;
    }

    public void InitMagicLevel(EFObjectID magicID, int level)
    {
        int slot = (int)magicID - (int)EFObjectID.TMID_Metro;
        if (slot < MagicTypeCount && slot >= 0)
            MagicLevel[slot] = level;
    }

    /// <summary>
    /// Sets both magic slots to level 1. InitMagicLevel can then overwrite them.
    /// </summary>
    public void PreInitMagicLevel()
    {
        for (int i = 0; i < MagicLevel.Length; i++)
        {
            MagicLevel[i] = 1;
        }
    }

    public void AddMagicLevel(EFObjectID magicID, int level)
    {
        int slot = (int)magicID - (int)EFObjectID.TMID_Metro;
        if (slot < MagicTypeCount && slot >= 0)
        {
            MagicLevel[slot] += level;
            NeedUpdateMagicLevel = true;
        }
    }

    /// <summary>
    /// Searches GuildInfo.TeckData in order, and the first entry of the matching type wins. It
    /// returns 0 when there is no entry, and GetEmpireTeckBonus relies on that.
    /// </summary>
    public int GetEmpireSkillLevel(EmpireTeckType type)
    {
        foreach (EmpireTeckServerData da in GuildInfo.TeckData)
        {
            if (da.teckType == type)
            {
                return da.teckLevel;
            }
        }
        return 0;
    }

    public int GetEmpireShopNum(EFObjectID shopID)
    {
        foreach (EmpireShopServerData da in GuildInfo.ShopData)
        {
            if (da.shopID == shopID)
            {
                return da.number;
            }
        }
        return 0;
    }

    /// <summary>
    /// Updates the first matching entry in place, or appends a new one. It never adds a second
    /// entry for a shop ID that is already present.
    /// </summary>
    public void SetEmpireShopNum(EFObjectID shopID, int num)
    {
        foreach (EmpireShopServerData da in GuildInfo.ShopData)
        {
            if (da.shopID == shopID)
            {
                da.number = num;
                return;
            }
        }
        EmpireShopServerData server = new EmpireShopServerData();
        server.number = num;
        server.shopID = shopID;
        GuildInfo.ShopData.Add(server);
        return;
    }

    /// <summary>
    /// A tech with no entry is looked up at level 0 in the asset table.
    /// </summary>
    public float GetEmpireTeckBonus(EmpireTeckType type)
    {
        int level = GetEmpireSkillLevel(type);
        return EmpireTeckAssets.Instance.GetEmpireTeckData(type).GetBonusPrecent(level);
    }

    public void SetEmpireSkillLevel(EmpireTeckType type, int level)
    {
        foreach (EmpireTeckServerData da in GuildInfo.TeckData)
        {
            if (da.teckType == type)
            {
                da.teckLevel = level;
                return;
            }
        }
        EmpireTeckServerData data = new EmpireTeckServerData();
        data.teckLevel = level;
        data.teckType = type;
        GuildInfo.TeckData.Add(data);
    }

    public int GetShieldTime()
    {
        return ShieldEndTime;
    }

    /// <summary>
    /// Stores the absolute value of time minus 60: 100 gives 40, 0 gives 60, 30 gives 30.
    /// </summary>
    public void InitShieldTime(int time)
    {
        ShieldEndTime = Mathf.Abs(time - 60);
    }

    /// <summary>
    /// Converts the time the same way as InitShieldTime, then raises both flags and asks
    /// EFGameManager to save map data. It also shows the shield-wait tip whenever time is non-zero.
    /// </summary>
    public void SetShieldTime(int time)
    {

        ShieldEndTime = Mathf.Abs(time - 60);
        WaitUpdateShieldEndTimeUI = true;
        NeedUpdateShieldEndTime = true;
        EFGameManager.instance.NeedSaveMapData();

        if (time != 0) {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IRT_CHK_SHIELD_WAIT);
        }

    }

    public double GetNatureTime()
    {
        return NatureUpdateTime;
    }

    public void InitNatureTime(double time)
    {
        NatureUpdateTime = time;
    }

    /// <summary>
    /// Unlike InitNatureTime, this also raises NeedUpdateNatureUpdateTime.
    /// </summary>
    public void SetNatureTime(double time)
    {

        NatureUpdateTime = time;
        NeedUpdateNatureUpdateTime = true;
    }



    /// <summary>
    /// Reads the level live from the town center in the camera's build scene rather than from
    /// stored data, so that scene manager and building must exist.
    /// </summary>
    public int GetTownCenterLevel()
    {
        return EFCamera.instance.buildSceneManager.townCenter.level;
    }

    public int GetTutorial()
    {
        return Tutorial;
    }

    public void InitTutorial(int tutorialLevel)
    {
        Tutorial = tutorialLevel;
    }

    /// <summary>
    /// Accepts only negative values or values above the current step. Example: at 5, SetTutorial(3)
    /// is ignored, 7 is accepted and flagged, and -1 is accepted.
    /// </summary>
    public void SetTutorial(int tutorialLevel)
    {
        if (tutorialLevel < 0 || tutorialLevel > Tutorial)
        {
            Tutorial = tutorialLevel;
            NeedUpdateTutorial = true;
        }
    }

    /// <summary>
    /// The key is GUID followed by name, so a value is read back only while GUID holds the same
    /// string it had when the value was written.
    /// </summary>
    public void SetMemCrypto(string name, int value)
    {
        string key = GUID + name;
        WorseAgent.SetMemoryInt(key, value);
    }

    public int GetMemCrypto(string name)
    {
        string key = GUID + name;
        return WorseAgent.GetMemoryInt(key);
    }


}

/// <summary>
/// Player data for the local player. It also counts gem spending per reason code.
/// </summary>
public class MePlayerData : PlayerData
{
    /// <summary>
    /// Spending per reason code, allocated on the first spend. It has 14 entries, though only
    /// indices 0 to 11 are written.
    /// </summary>
    int[] _diamondUsage;

    /// <summary>
    /// Runs the base bookkeeping first, then returns early for non-negative amounts. A reason
    /// outside 0 to 11 is counted under 0. Example: AddGem(-25, 4) adds 25 to slot 4.
    /// </summary>
    public override void AddGem(int gem, int r)
    {
        base.AddGem(gem, r);

        if (gem >= 0) {
            return;
        }

        if (r < 0 || r > 11)
            r = 0;

        if (_diamondUsage == null) {
            _diamondUsage = new int[14];
        }
        _diamondUsage[r] -= gem;
    }

    /// <summary>
    /// Builds "index x amount z" for each non-zero slot, then zeroes all slots. Example: slot 2 =
    /// 30 and slot 5 = 10 give "2x30z5x10". It returns an empty string when nothing was allocated
    /// or nothing was spent.
    /// </summary>
    internal string ResetDiamondUsage()
    {
        StringBuilder sb = new StringBuilder();

        if (_diamondUsage == null)
            return string.Empty;

        for (int i = 0; i < _diamondUsage.Length; i++) {
            int n = _diamondUsage[i];
            if (n > 0) {
                sb.Append(i);
                sb.Append('x');
                sb.Append(n);
                sb.Append('z');
            }
        }
        System.Array.Clear(_diamondUsage, 0, _diamondUsage.Length);
        if (sb.Length == 0)
            return string.Empty;
        // Drops the trailing 'z' separator.
        return sb.ToString(0, sb.Length - 1);
    }
}

public class SingleRecord
{
    public int Level;
    public int Star;
    public int LootGold;
    public int LootOil;
}


/// <summary>
/// BattleReplayData holds RecordData entries that XCReplayManager appends during recording and
/// replays in list order. RandSeed and BattleTime drive the replay.
/// </summary>
public class BattleData
{
    public string BattleID;
    public int BattleResulte;
    public int LootGold;
    public int LootOil;
    public string AttackGameID;
    public string DefenceGameID;
    public int[] AttackPoints;
    public int[] BeAttackPoints;
    public int BattleTime;
    public int RandSeed;
    public int InitTime;

    public ArrayList BattleReplayData = new ArrayList();
}


/// <summary>
/// ReleaseTime is the frame counter value at which replay re-issues this data.
/// </summary>
public class RecordData
{
    public AvatarData data;
    public int ReleaseTime;
}


public class PlayerRankData
{
    public int Rank;
    public int OldRank;
    public string UID;
    public string NickName;
    public string GuildID;
    public string GuildName;
    public EFObjectID LogoID;
    public int ReputationPoint;
    public int Exp;
    public int BannerId;
    public bool CanBeAttacked;
}

public class ChallengeRankData
{
    public int Rank;
    public int OldRank;
    public string UID;
    public string NickName;
    public string GuildID;
    public string GuildName;
    public EFObjectID LogoID;
    public int ReputationPoint;
    public int Exp;
    public int BannerId;
    public int ServerId;
    public bool CanBeAttacked;
}

public class ChallengeLogData
{
    public string attackID;
    public string attackName;
    public int attackServerID;
    public string attackUnionName;
    public int attackUnionFlag;

    public string defenceID;
    public string defenceName;
    public int defenceServerID;
    public string defenceUnionName;
    public int defenceUnionFlag;

    public int star;
    public int time;

}


public class GuildRankData
{
    public int Rank;
    public int OldRank;
    public string GuildID;
    public string GuildName;
    public int ReputationPoint;
    public int Level;
    public int MemberCount;
    public int MaxCount;
    public int BannerId;
}

public class GuildJoinData
{
    public string GuildID;
    public string GuildName;
    public int ReputationPoint;
    public int Level;
    public int MemberCount;
    public int MaxCount;
    public int BannerId;
    public int RequirementId;
}

public class SkillAvaterData
{
    public List<SkillAvaterExpData> mSkillAvaterList = new List<SkillAvaterExpData>();
    public List<string> mArrangedSkillList = new List<string>();

}

public class SkillAvaterExpData
{
    public string itemCode;
    public WorseInt exp;
}

public class DiscntEventData
{
    public DiscountEventType eventType;
    public WorseInt startTime;
    public WorseInt endTime;

    public int discountType;
    public WorseInt discountValue;

    public EFObjectID targetID = EFObjectID.ID_None;

    /// <summary>
    /// True when start &lt;= server time &lt; end, so the end second itself is already outside the
    /// event.
    /// </summary>
    public bool isCurEvent()
    {
        if ((int)endTime > EFGlobal.ServerTimeStamp && (int)startTime <= EFGlobal.ServerTimeStamp)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// True only while the start time is still in the future.
    /// </summary>
    public bool isNextEvent()
    {
        if ((int)startTime > EFGlobal.ServerTimeStamp)
            return true;
        else
            return false;
    }
}

public class GuildDetailData
{
    public string Description;
    public int RequirementId;
    public int ReputationPoint;

    public int PraetorCount;
    public int ElderCount;
    public int GoddessCount;
    public int MaxCount;
    public EFObjectID ForceID;
    public WorseInt ForceMedalNum;

    /// <summary>
    /// Stays -1 until a value is assigned.
    /// </summary>
    int stars = -1;
    public int Stars { get { return stars; } set { stars = value; } }

    public int Level;
    public List<GuildMemberDetailData> guildMemberDetail = new List<GuildMemberDetailData>();
}

public class GuildMemberDetailData : IComparable<GuildMemberDetailData>
{
    public int Rank;
    public string UID;
    public string UnionID;
    public string NickName;
    public int ReputationPoint;
    public int APc;
    public int Exp;
    public EFObjectID LogoID;

    public int TroopsDonated;
    public int TroopsReceived;
    public int Pep;
    public int Medal;

    public int Donate;
    public int Job;

    public int LastLeftTime;

    /// <summary>
    /// Sorts by ReputationPoint, highest first, and returns 0 on ties. When d belongs to the local
    /// player's guild, members with LastLeftTime == 1 sort ahead of those without. Only d's UnionID
    /// is checked for this.
    /// </summary>
    public int CompareTo(GuildMemberDetailData d)
    {
        if (d.UnionID == XCPlayerManager.Me.GuildInfo.GuildID) {
            if (LastLeftTime == 1) {
                if (d.LastLeftTime != 1)
                    return -1;
            } else if (d.LastLeftTime == 1 && LastLeftTime != 1)
                return 1;
        }
        return d.ReputationPoint.CompareTo(ReputationPoint);
    }
}

public class GuildInfoData
{
    public bool HasGuild;
    public string GuildID;
    public string GuildName;
    public string Description;
    public int Job;
    public int BannerId;
    public int RequirementId;
    public int Level;
    public long JoinTime;
    public long LeftTime;
    public CWorseInt myDonate;
    public long last_donate_time;
    public CWorseInt empireDonate;

    public List<EmpireTeckServerData> TeckData = new List<EmpireTeckServerData>();
    public List<EmpireShopServerData> ShopData = new List<EmpireShopServerData>();
}

public class EmpireTeckServerData
{
    public EmpireTeckType teckType;
    public CWorseInt teckLevel;
}

public class EmpireShopServerData
{
    public EFObjectID shopID;
    public CWorseInt number;
}

public class FastBattleLogData
{
    public string NickName;
    public int TimeStamp;
    public int ReputationPoint;
    public int Exp;
}

public class BattleLogData
{
    public string BattleId;
    public int TimeStamp;
    public int ReputationPointDelta;
    public bool IsRevenged;

    public string EnemyId;
    public string EnemyName;
    public EFObjectID EnemyLogoID;
    public int EnemyExp;
    public int EnemyReputationPoint;
    public int EnemyGotGold;
    public int EnemyGotFood;
    public string EnemyGuildId;
    public string EnemyGuildName;
    public int EnemyGuildBannerId;
    public List<ArmyData> EnemyArmy = new List<ArmyData>();

    public string Version;
    public int Star;
    public int DestroyPercent;

    public List<DebugInfo> DebugInfo = new List<DebugInfo>();
}

public class EFMailData
{
    public string MailId;
    public int TimeStamp;

    public class Invite : EFMailData
    {
        public string InviterId;
        public string InviterName;
        public int InviterExp;
        public string InviterGuildId;
        public string InviterGuildName;
        public int InviterGuildBannerId;
    }

    public class SystemGift : EFMailData
    {
        public EFObjectID[] GiftId;
        public WorseInt[] GiftCount;
        public EmpireForce.Item[] Items;
        public string Message;
        public int Time;
    }

}

public class Announcement
{
    public enum announceType
    {
        Normal = 0,
        Shop = 1
    }
    public string ID;
    public announceType Type;
    public string Title;
    public string Message;
    public int TimeStamp;
    public int DisplayWeight;
}

public class InvitePlayerData
{
    public string UID;
    public string NickName;
    public int ReputationPoint;
    public int Exp;
}

public class FeedbackData
{
    public string id;
    public int type;
    public string reason;
    public string dealResult;
    public int TimeStamp;
    public bool isDealed;
    public bool isRead;
}

public class DailyTaskConfigData
{
    public EFObjectID taskID;
    public List<DailyTaskRewardList> rewardList;
}

public class DailyTaskPreData
{
    public EFObjectID taskID;
    public int endTime;
    public WorseInt curScore;
    public WorseInt lastScore;
    public WorseInt status;
    public WorseInt rank;
    public DailyTaskRewardData rewardData = new DailyTaskRewardData();
    public List<DailyTaskRewardChest> rewardChest = new List<DailyTaskRewardChest>();
}

public class DailyTaskRewardList
{
    public int startRank;
    public int endRank;
    public DailyTaskRewardData rewardData = new DailyTaskRewardData();
}

public class DailyTaskRewardChest
{
    public WorseInt requireValue;
    public WorseInt boxNum;
}

public class DailyTaskRewardData
{
    public WorseInt gem;
    public WorseInt red;
    public List<RewardItem> mRewardItem = new List<RewardItem>();
}

public class RewardItem
{
    public string itemCode;
    public WorseInt level;
    public WorseInt num;
}

public class TournamentRankData
{
    public string uid;
    public string nickName;
    public EFObjectID headIcon;
    public int exp;

    public string unionID;
    public string unionName;
    public int unionFlag;

    public int curRank;
    public int lastRank;

    public int repution;
}
