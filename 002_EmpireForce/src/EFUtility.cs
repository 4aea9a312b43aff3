using System;
using System.Collections.Generic;
using UnityEngine;
using EZProtocol;
using EmpireForce;

/// <summary>
/// Conversions shared by the game: map grid and world positions, server and client object ids,
/// player level from experience, times as text and the predefined-data shortcuts.
/// </summary>
public static class EFUtility
{
    // World size of one building cell; the ground is the x/z plane and map cell (0,0) starts at the
    // world origin.
    public const float MacroCellSize = 1.0f;
    public const float MicroCellSize = MacroCellSize / MapPos.MICRO_PER_MACRO;

    // Experience a level-L player needs to reach level L+1 is LevelExpBase * L.
    public const int LevelExpBase = 100;
    public const int MaxPlayerLevel = 100;

    // Server troop ids: soldiers count from 0 (AID_Footman), spells from 0x80 (TMID_Metro).
    public const int ServerMagicBase = 0x80;

    static float CellSize(ObjectType type)
    {
        return type == ObjectType.OT_Building ? MacroCellSize : MicroCellSize;
    }

    static int GridSize(ObjectType type)
    {
        return type == ObjectType.OT_Building ? MapPos.MACRO_SIZE : MapPos.MICRO_SIZE;
    }

    /// <summary>
    /// The cell of the grid of type that holds the world position (positions off the map give
    /// cells outside 0..size-1).
    /// </summary>
    public static MapPos WorldPosToMapPos(Vector3 pos, ObjectType type)
    {
        float size = CellSize(type);
        return new MapPos(Mathf.FloorToInt(pos.x / size), Mathf.FloorToInt(pos.z / size));
    }

    /// <summary>
    /// The world position of the centre of the cell.
    /// </summary>
    public static Vector3 MapPosToWorldPos(MapPos pos, ObjectType type)
    {
        float size = CellSize(type);
        return new Vector3((pos.x + 0.5f) * size, 0f, (pos.y + 0.5f) * size);
    }

    /// <summary>
    /// Row-major index of a cell, as layouts and replays store it.
    /// </summary>
    public static int TwoDimenToOneDimen(MapPos pos, ObjectType type)
    {
        return pos.y * GridSize(type) + pos.x;
    }

    public static MapPos OneDimenToTwoDimen(int index, ObjectType type)
    {
        int size = GridSize(type);
        if (index < 0)
            return new MapPos(MapPos.Null);
        return new MapPos(index % size, index / size);
    }

    /// <summary>
    /// The building cell that holds an avatar cell.
    /// </summary>
    public static MapPos ConvertMicroToMacro(MapPos micro)
    {
        return new MapPos(micro.x / MapPos.MICRO_PER_MACRO, micro.y / MapPos.MICRO_PER_MACRO);
    }

    /// <summary>
    /// Whether target lies within range (in building cells) of from, measured on the ground.
    /// </summary>
    public static bool InAttackRange(Vector3 from, Vector3 target, float range)
    {
        float dx = target.x - from.x;
        float dz = target.z - from.z;
        float r = range * MacroCellSize;
        return dx * dx + dz * dz <= r * r;
    }

    /// <summary>
    /// Server troop id to client id: 0x80 and above are spells, below are soldiers.
    /// </summary>
    public static EFObjectID TID_S2C(int serverID)
    {
        if (serverID >= ServerMagicBase)
            return (EFObjectID)((int)EFObjectID.TMID_Metro + serverID - ServerMagicBase);
        return (EFObjectID)((int)EFObjectID.AID_Footman + serverID);
    }

    public static int TID_C2S(EFObjectID id)
    {
        int n = (int)id;
        if (n >= (int)EFObjectID.TMID_Metro)
            return ServerMagicBase + n - (int)EFObjectID.TMID_Metro;
        return n - (int)EFObjectID.AID_Footman;
    }

    /// <summary>
    /// Soldiers (202 to 211).
    /// </summary>
    public static bool IsAvatar(EFObjectID id)
    {
        return (int)id >= (int)EFObjectID.AID_Footman && (int)id <= (int)EFObjectID.AID_Titan;
    }

    /// <summary>
    /// Heroes: the ids strictly between the two hero markers.
    /// </summary>
    public static bool IsHero(EFObjectID id)
    {
        return (int)id > (int)EFObjectID.HID_Watchtower1 && (int)id < (int)EFObjectID.HID_Barbarian2;
    }

    /// <summary>
    /// The faction of the server's power id.
    /// </summary>
    public static EFObjectID ConvertServerForce(int power)
    {
        if (power <= 0)
            return EFObjectID.FCID_NONE;
        return (EFObjectID)((int)EFObjectID.FCID_NONE + power);
    }

    /// <summary>
    /// Sprite of a faction's flag; the neutral cities (FCID_NONE) have their own.
    /// </summary>
    public static string GetForceIcon(EFObjectID forceID)
    {
        switch (forceID)
        {
            case EFObjectID.FCID_ONE: return "Force1";
            case EFObjectID.FCID_TWO: return "Force2";
            case EFObjectID.FCID_THREE: return "Force3";
            default: return "ForceNpc";
        }
    }

    public static string GetForceName(EFObjectID forceID)
    {
        switch (forceID)
        {
            case EFObjectID.FCID_ONE: return COCLocalization.L.CW_FCID_ONE;
            case EFObjectID.FCID_TWO: return COCLocalization.L.CW_FCID_TWO;
            case EFObjectID.FCID_THREE: return COCLocalization.L.CW_FCID_THREE;
            default: return COCLocalization.L.CW_FCID_NPC;
        }
    }

    /// <summary>
    /// The player level of the experience, as shown on cards.
    /// </summary>
    public static string ConvertExp2LevelStr(int exp)
    {
        return PlayerExp2Level(exp).ToString();
    }

    /// <summary>
    /// Seconds since 1970 on the device clock.
    /// </summary>
    public static long UnixTimeStamp
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    public static int PlayerExp2Level(int exp)
    {
        float ratio;
        return PlayerExp2Level(exp, out ratio);
    }

    /// <summary>
    /// Level from total experience, starting at level 1 with 0; ratio is how far the player is
    /// into the current level (0 to 1). For example 250 exp: 100 takes level 1 to 2, 200 would
    /// take 2 to 3, so level 2 with ratio 0.75.
    /// </summary>
    public static int PlayerExp2Level(int exp, out float ratio)
    {
        int level = 1;
        int left = exp < 0 ? 0 : exp;
        while (level < MaxPlayerLevel && left >= LevelExpBase * level)
        {
            left -= LevelExpBase * level;
            level++;
        }
        ratio = level >= MaxPlayerLevel ? 1f : (float)left / (LevelExpBase * level);
        return level;
    }

    /// <summary>
    /// Gold a search for an opponent costs: 50 per town center level.
    /// </summary>
    public static int GetMatchCost(int townCenterLevel)
    {
        if (townCenterLevel < 1)
            townCenterLevel = 1;
        return 50 * townCenterLevel;
    }

    /// <summary>
    /// Whether spending gems on resource counts as a gem exchange for the records (gold and food
    /// bought with gems do; gems themselves do not).
    /// </summary>
    public static bool EXR(Resource resource)
    {
        return resource != Resource.RESOURCE_Diamond;
    }

    /// <summary>
    /// What a hero's stars add: every star above the first raises hit points and attack by 5
    /// percent of the base (as a fraction: 0.05 per star).
    /// </summary>
    public static List<Item.Benefit> GetHeroStarBenefit(int star)
    {
        List<Item.Benefit> list = new List<Item.Benefit>();
        int extra = star - 1;
        if (extra > 0)
        {
            list.Add(new Item.Benefit(EConfig.Attrs.hp, 0.05f * extra, 0f));
            list.Add(new Item.Benefit(EConfig.Attrs.hit, 0.05f * extra, 0f));
        }
        return list;
    }

    /// <summary>
    /// A duration as the two largest units, e.g. 93784 seconds as "1d 2h", 125 as "2m 5s".
    /// </summary>
    public static string ConvertToString(int seconds)
    {
        if (seconds < 0)
            seconds = 0;
        int d = seconds / 86400;
        int h = seconds % 86400 / 3600;
        int m = seconds % 3600 / 60;
        int s = seconds % 60;
        string D = COCLocalization.L.HM_DAY, H = COCLocalization.L.HM_HOUR, M = COCLocalization.L.HM_MINUTE, S = COCLocalization.L.HM_SECOND;
        if (d > 0)
            return h > 0 ? d + D + " " + h + H : d + D;
        if (h > 0)
            return m > 0 ? h + H + " " + m + M : h + H;
        if (m > 0)
            return s > 0 ? m + M + " " + s + S : m + M;
        return s + S;
    }

    public static string ConvertToString(int day, int hour, int minute, int second)
    {
        return ConvertToString(((day * 24 + hour) * 60 + minute) * 60 + second);
    }

    /// <summary>
    /// A short clock for countdowns: "h:mm:ss", or "mm:ss" under an hour.
    /// </summary>
    public static string ConvertToStringShort2(int seconds)
    {
        if (seconds < 0)
            seconds = 0;
        int h = seconds / 3600;
        int m = seconds % 3600 / 60;
        int s = seconds % 60;
        if (h > 0)
            return h + ":" + m.ToString("00") + ":" + s.ToString("00");
        return m.ToString("00") + ":" + s.ToString("00");
    }

    /// <summary>
    /// Gems that finish a wait of seconds at once: one per started minute.
    /// </summary>
    public static int ConvertTimeToGem(int seconds)
    {
        if (seconds <= 0)
            return 0;
        return (seconds + 59) / 60;
    }

    /// <summary>
    /// Gems (or recovery items) that end a training or recovery wait: one per started two
    /// minutes.
    /// </summary>
    public static int ConvertTrainTimeToGem(int seconds)
    {
        if (seconds <= 0)
            return 0;
        return (seconds + 119) / 120;
    }

    /// <summary>
    /// The frame sprite of a hero card by its stars ("HeroBG1" …, at most 5).
    /// </summary>
    public static string GetHeroColor(int star)
    {
        return "HeroBG" + Mathf.Clamp(star, 1, 5);
    }

    /// <summary>
    /// A server's display name ("label number") from the server list, or "S" and its id.
    /// </summary>
    public static string GetServerName(int serverID)
    {
        List<ServerData> servers = XCPlayerManager.instance.mServerDataList;
        for (int i = 0; i < servers.Count; i++)
        {
            if (servers[i].serverID == serverID)
                return servers[i].name + " " + servers[i].number;
        }
        return "S" + serverID;
    }

    /// <summary>
    /// A hero's fighting strength from its stats: hit points count once, armor and damage five
    /// times, critical damage, critical and dodge rates ten times.
    /// </summary>
    public static int GetGSValue(int hp, int armor, int damage, int critcalDamage, int critcalRate, int dodgeRate)
    {
        return hp + 5 * (armor + damage) + 10 * (critcalDamage + critcalRate + dodgeRate);
    }

    public static AvatarPredefinedData GetAvatarPredefinedData()
    {
        return GameDataLoader.GetAvatarPredefinedData();
    }

    public static HeroPredefinedData GetHeroPreData()
    {
        return GameDataLoader.GetHeroPreData();
    }

    public static TemplePreData GetTemplePreData()
    {
        return GameDataLoader.GetTemplePreData();
    }

    public static SkillPredefinedData GetSkillPreData()
    {
        return GameDataLoader.GetSkillPreData();
    }

    public static BuildingPredefinedData GetBuildingPredefinedData()
    {
        return GameDataLoader.GetBuildingPredefinedData();
    }

    public static NaturalPredefinedData GetNaturalPreData()
    {
        return GameDataLoader.GetNaturalPreData();
    }

    public static DecorationPreData GetDecorationPreData()
    {
        return GameDataLoader.GetDecorationPreData();
    }

    /// <summary>
    /// Older game versions whose battle logs this version still replays (null when none listed).
    /// </summary>
    public static ReplayVersionControl GetReplayVersonControlData()
    {
        return GameDataLoader.Load<ReplayVersionControl>("ReplayVersionControl");
    }
}
