using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves base layouts between their Hashtable form (server and battle log: {"map": [entry …]},
/// each entry {build_id, object_id, pos, level, upgrade_end, collect_time}) and the objects of
/// the active scene. SaveToString sends only what changed since the layout was last loaded or
/// saved, separately for the player and for the opponent.
/// </summary>
public class XCDataManager
{
    private static XCDataManager _instance;
    public static XCDataManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new XCDataManager();
            return _instance;
        }
    }

    // The formation editor's buildings: those placed in the layout being edited, and those of
    // the home city the layout leaves out.
    public List<BuildingData> mEditBuildingData = new List<BuildingData>();
    public List<BuildingData> mEditUnBuildingData = new List<BuildingData>();

    // Last known entry of each building by uniqueID, as last loaded or sent.
    private Dictionary<int, string> mSentPlayer = new Dictionary<int, string>();
    private Dictionary<int, string> mSentOpponent = new Dictionary<int, string>();

    /// <summary>
    /// Builds the layout in the active scene (the home city for the player's own base, the battle,
    /// replay or friend scene for another's).
    /// </summary>
    public void LoadFromString(Hashtable mapData)
    {
        List<ObjectData> list = ToObjectDataList(mapData);
        XCSceneManager scene = EFCamera.instance.activeSceneManager;
        Dictionary<int, string> sent = scene == EFCamera.instance.buildSceneManager ? mSentPlayer : mSentOpponent;
        sent.Clear();
        for (int i = 0; i < list.Count; i++)
            sent[list[i].uniqueID] = Signature(list[i]);
        scene.OnCreate(list);
    }

    /// <summary>
    /// The buildings of the player's home city (isPlayer) or of the opponent's base in the active
    /// scene, as {"map": [entry …]}: all of them when all is true, else only those changed since
    /// last time; null when there is nothing to send.
    /// </summary>
    public Hashtable SaveToString(bool all, bool isPlayer)
    {
        XCSceneManager scene = isPlayer ? (XCSceneManager)EFCamera.instance.buildSceneManager : EFCamera.instance.activeSceneManager;
        if (scene == null || (!isPlayer && scene == EFCamera.instance.buildSceneManager))
            return null;
        Dictionary<int, string> sent = isPlayer ? mSentPlayer : mSentOpponent;
        ArrayList map = new ArrayList();
        List<ObjectData> list = ObjectDataOf(scene);
        for (int i = 0; i < list.Count; i++)
        {
            ObjectData data = list[i];
            string sig = Signature(data);
            string last;
            if (!all && sent.TryGetValue(data.uniqueID, out last) && last == sig)
                continue;
            sent[data.uniqueID] = sig;
            map.Add(ToEntry(data));
        }
        if (map.Count == 0)
            return null;
        Hashtable ret = new Hashtable();
        ret["map"] = map;
        return ret;
    }

    /// <summary>
    /// The single-player base of a chapter and level (-1, -1: the PvP arena), from its JSON text.
    /// </summary>
    public void LoadSingleMap(int chapter, int level, string mapJson)
    {
        Hashtable mapData = CustomPlugins.Json.Decode(mapJson) as Hashtable;
        if (mapData == null)
        {
            Debug.LogError("XCDataManager: no single map " + chapter + "-" + level);
            mapData = new Hashtable();
            mapData["map"] = new ArrayList();
        }
        List<ObjectData> list = ToObjectDataList(mapData);
        mSentOpponent.Clear();
        EFCamera.instance.activeSceneManager.OnCreate(list);
    }

    /// <summary>
    /// The local battle's base (Resources/Data/LocalLevel.json): the opponent's data is reset to
    /// an empty player holding the level's fixed gold and food (the loot its storages offer) and
    /// the base is built in the battle scene.
    /// </summary>
    public void SetupLocalLevel()
    {
        TextAsset text = Resources.Load("Data/LocalLevel", typeof(TextAsset)) as TextAsset;
        Hashtable level = text != null ? CustomPlugins.Json.Decode(text.text) as Hashtable : null;
        PlayerData opponent = XCPlayerManager.instance.Opponent;
        opponent.GUID = "-1";
        opponent.InitNickName(string.Empty);
        opponent.InitGold(level != null && level.ContainsKey("gold") ? Convert.ToInt32(level["gold"]) : 0);
        opponent.InitFood(level != null && level.ContainsKey("food") ? Convert.ToInt32(level["food"]) : 0);
        LoadSingleMap(0, 0, text != null ? text.text : null);
    }

    /// <summary>
    /// The formation editor shows the layout fetched into Player.BuildEditData, with the defending
    /// heroes at their places in it (defenceEditPos); the home city's buildings it leaves out wait,
    /// unplaced, to be put in.
    /// </summary>
    public void InitEditBuildData()
    {
        List<ObjectData> placed = ToObjectDataList(XCPlayerManager.instance.Player.BuildEditData);
        List<ObjectData> home = ToObjectDataList(XCPlayerManager.instance.Player.BuildData);
        mEditBuildingData.Clear();
        mEditUnBuildingData.Clear();
        Dictionary<int, bool> inLayout = new Dictionary<int, bool>();
        for (int i = 0; i < placed.Count; i++)
        {
            mEditBuildingData.Add((BuildingData)placed[i]);
            inLayout[placed[i].uniqueID] = true;
        }
        for (int i = 0; i < home.Count; i++)
        {
            if (!inLayout.ContainsKey(home[i].uniqueID))
                mEditUnBuildingData.Add((BuildingData)home[i]);
        }
        EFCamera.instance.activeSceneManager.OnCreate(placed);
        foreach (HeroData hero in XCPlayerManager.instance.Player.heroDict.Values)
        {
            if (hero.slotIndex <= 0 || hero.defenceEditPos < 0)
                continue;
            // They stand as the layout's defenders, as in a fight on it.
            HeroData data = new HeroData(hero);
            data.friend = false;
            data.leftTopPos = hero.defenceEditPos;
            EFCamera.instance.activeSceneManager.OnCreate(data);
        }
    }

    /// <summary>
    /// The data of every building standing in the scene.
    /// </summary>
    public static List<ObjectData> ObjectDataOf(XCSceneManager scene)
    {
        List<ObjectData> list = new List<ObjectData>();
        foreach (EFBuilding building in scene.buildings.Values)
        {
            if (building != null && building.data != null && building.State != EFStateID.STATE_Destroy)
                list.Add(building.data);
        }
        return list;
    }

    static List<ObjectData> ToObjectDataList(Hashtable mapData)
    {
        List<ObjectData> list = new List<ObjectData>();
        if (mapData == null)
            return list;
        ArrayList map = mapData["map"] as ArrayList;
        if (map == null)
            return list;
        for (int i = 0; i < map.Count; i++)
        {
            Hashtable e = map[i] as Hashtable;
            if (e == null)
                continue;
            BuildingData data = new BuildingData();
            data.uniqueID = Convert.ToInt32(e["build_id"]);
            data.objectID = Convert.ToInt32(e["object_id"]);
            data.leftTopPos = Convert.ToInt32(e["pos"]);
            data.level = Convert.ToInt32(e["level"]);
            if (e.ContainsKey("upgrade_end"))
                data.upgradeEndTime = Convert.ToInt64(e["upgrade_end"]);
            if (e.ContainsKey("collect_time"))
                data.collectTime = Convert.ToInt64(e["collect_time"]);
            if (e.ContainsKey("research_id"))
            {
                data.researchID = Convert.ToInt32(e["research_id"]);
                data.researchEndTime = Convert.ToInt64(e["research_end"]);
                data.researchTime = Convert.ToInt32(e["research_time"]);
            }
            list.Add(data);
        }
        return list;
    }

    static Hashtable ToEntry(ObjectData data)
    {
        Hashtable e = new Hashtable();
        e["build_id"] = data.uniqueID;
        e["object_id"] = data.objectID;
        e["pos"] = data.leftTopPos;
        e["level"] = (int)data.level;
        BuildingData b = data as BuildingData;
        if (b != null)
        {
            e["upgrade_end"] = b.upgradeEndTime;
            e["collect_time"] = b.collectTime;
            e["research_id"] = b.researchID;
            e["research_end"] = b.researchEndTime;
            e["research_time"] = b.researchTime;
        }
        return e;
    }

    static string Signature(ObjectData data)
    {
        BuildingData b = data as BuildingData;
        return data.objectID + ":" + data.leftTopPos + ":" + (int)data.level
            + (b != null ? ":" + b.upgradeEndTime + ":" + b.collectTime + ":" + b.researchID + ":" + b.researchEndTime : "");
    }
}
