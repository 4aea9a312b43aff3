using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base of the scenes (home city, friend's city, battle, replay, PvP). EFCamera holds one
/// per mode and makes one active (Enter; Exit when left). The active scene makes the city's
/// objects from their saved data (OnCreate), keeps them by uID, answers the queries of units and
/// skills (targets, area lists) and steps every object and logic object once per fixed step
/// (FixedUpdateLogic), together with the delayed messages of MessageRouter.
/// </summary>
public class XCSceneManager : MonoBehaviour
{
    // Units get uIDs from here up; buildings keep the unique id of their saved data.
    public const int AVATAR_UID_MIN = 100000;
    public const string OBJECT_PREFAB_PATH = "Objects/";

    public delegate void GemExchangeResDelegate(Resource resource, int gemNum, int resourceNum);
    // Set by a scene that waits for the gem prompt's exchange (GemPromptBox calls it on confirm).
    public GemExchangeResDelegate gemExchangeResDelegate;
    protected GemEventType mEventType = GemEventType.None;

    protected PlayerData mPlayerData;
    protected PlayerData mOpponentData;

    protected Dictionary<int, EFObject> mDictObject = new Dictionary<int, EFObject>();
    protected Dictionary<int, EFBuilding> mDictBuilding = new Dictionary<int, EFBuilding>();
    protected Dictionary<int, EFAvatar> mDictAvatar = new Dictionary<int, EFAvatar>();
    protected Dictionary<int, EFBuilding> mDictWall = new Dictionary<int, EFBuilding>();
    protected Dictionary<int, EFBuilding> mDictResource = new Dictionary<int, EFBuilding>();
    protected List<MilitaryCamp> mMilitaryCampList = new List<MilitaryCamp>();

    protected TownCenter mTownCenter;
    protected EmpireCastle mEmpireCastle;
    protected Shrine mShrine;

    protected List<ILogicObject> mLogicObjects = new List<ILogicObject>();
    protected int refUID_Avatar = AVATAR_UID_MIN;
    protected int refUID_Building = 1;
    protected bool mIsActive;

    // The home city's building menu placed the selected building (OperateHint shows its hint then).
    public bool createBuildingFromUI;

    static Dictionary<string, EFObjectID> sNamedIDs = new Dictionary<string, EFObjectID>();

    public TownCenter townCenter
    {
        get { return mTownCenter; }
    }

    public EmpireCastle empireCastle
    {
        get { return mEmpireCastle; }
    }

    public Shrine shrine
    {
        get { return mShrine; }
    }

    public List<MilitaryCamp> militaryCampList
    {
        get { return mMilitaryCampList; }
    }

    public Dictionary<int, EFBuilding> buildings
    {
        get { return mDictBuilding; }
    }

    /// <summary>
    /// An object id the protocol names only in later versions (looked up by name, ID_None when
    /// missing).
    /// </summary>
    public static EFObjectID NamedID(string name)
    {
        EFObjectID id;
        if (!sNamedIDs.TryGetValue(name, out id))
        {
            if (!Enum.TryParse<EFObjectID>(name, out id))
            {
                id = EFObjectID.ID_None;
            }
            sNamedIDs[name] = id;
        }
        return id;
    }

    /// <summary>
    /// The scene becomes the active one: the player is the one signed in, the city shown is the
    /// opponent's in a fight and the player's own otherwise.
    /// </summary>
    public virtual void Enter()
    {
        mIsActive = true;
        mPlayerData = XCPlayerManager.instance.Player;
        mOpponentData = CityOwner();
        // The signed-in player's heroes fight on the player's side wherever they are sent.
        foreach (HeroData hero in mPlayerData.heroDict.Values)
        {
            hero.friend = true;
        }
        gemExchangeResDelegate = null;
        mEventType = GemEventType.None;
    }

    /// <summary>
    /// Whose city the scene shows.
    /// </summary>
    protected virtual PlayerData CityOwner()
    {
        return XCPlayerManager.instance.Opponent;
    }

    public virtual void Exit()
    {
        if (!keepsCityOnExit)
        {
            Clear();
        }
        mIsActive = false;
        gemExchangeResDelegate = null;
    }

    /// <summary>
    /// Whether the city stays made while another scene is active (the home city does: it is made
    /// once and waits for the player's return).
    /// </summary>
    protected virtual bool keepsCityOnExit
    {
        get { return false; }
    }

    /// <summary>
    /// Removes every object of the scene.
    /// </summary>
    public virtual void Clear()
    {
        foreach (EFObject obj in mDictObject.Values)
        {
            if (obj != null)
            {
                obj.Clear();
                Destroy(obj.gameObject);
            }
        }
        // Messages still held for the objects removed never arrive.
        MessageRouter.instance.Clear();
        mDictObject.Clear();
        mDictBuilding.Clear();
        mDictAvatar.Clear();
        mDictWall.Clear();
        mDictResource.Clear();
        mMilitaryCampList.Clear();
        foreach (ILogicObject logic in mLogicObjects)
        {
            logic.MangerIndex = -1;
        }
        mLogicObjects.Clear();
        mTownCenter = null;
        mEmpireCastle = null;
        mShrine = null;
        refUID_Avatar = AVATAR_UID_MIN;
        refUID_Building = 1;
    }

    #region Create
    /// <summary>
    /// Makes the city from its saved objects.
    /// </summary>
    public virtual void OnCreate(List<ObjectData> initData)
    {
        foreach (ObjectData data in initData)
        {
            OnCreate(data);
        }
        CreateCityHeroes();
    }

    /// <summary>
    /// Places the city owner's heroes: those with a defence position stand there (the first one at
    /// the rally point), the others at the shrine. In a fight they defend the city.
    /// </summary>
    protected virtual void CreateCityHeroes()
    {
        if (mOpponentData == null)
        {
            return;
        }
        List<HeroData> heroes = new List<HeroData>(mOpponentData.heroDict.Values);
        heroes.Sort(CompareHeroID);
        RallyPoint rallyPoint = null;
        foreach (EFObject obj in GetBuilding(EFObjectID.BID_RallyPoint))
        {
            rallyPoint = obj as RallyPoint;
            break;
        }

        foreach (HeroData heroData in heroes)
        {
            int pos = heroData.defencePos;
            if (pos < 0)
            {
                if (mShrine == null || this is XCHighLimitSceneManger)
                {
                    continue;
                }
                MapPos cell = new MapPos(mShrine.mapPos.x * MapPos.MICRO_PER_MACRO + mShrine.heroDict.Count,
                                         mShrine.mapPos.y * MapPos.MICRO_PER_MACRO);
                pos = EFUtility.TwoDimenToOneDimen(cell, ObjectType.OT_Avatar);
            }
            HeroData data = new HeroData(heroData);
            // At home the heroes are the player's own; in a fight they defend against him.
            data.friend = !(this is XCHighLimitSceneManger);
            data.leftTopPos = pos;
            Hero hero = OnCreate(data) as Hero;
            if (hero == null)
            {
                continue;
            }
            if (heroData.defencePos >= 0 && rallyPoint != null && rallyPoint.hero == null)
            {
                rallyPoint.hero = hero;
            }
            else if (heroData.defencePos < 0 && mShrine != null)
            {
                mShrine.heroDict[(EFObjectID)heroData.objectID] = hero;
            }
        }
    }

    static int CompareHeroID(HeroData a, HeroData b)
    {
        return a.objectID.CompareTo(b.objectID);
    }

    /// <summary>
    /// Makes one object from its saved data: a copy of its prefab with the class for its id, placed
    /// and initialised, and registered under its uID.
    /// </summary>
    public virtual EFObject OnCreate(ObjectData data)
    {
        Type type = GetObjectClass(data);
        string path = OBJECT_PREFAB_PATH + ((EFObjectID)data.objectID).ToString();
        UnityEngine.Object prefab = Resources.Load(path, type);
        EFObject obj = null;
        if (prefab != null)
        {
            UnityEngine.Object copy = Instantiate(prefab);
            obj = copy as EFObject;
            if (obj == null && copy is GameObject)
            {
                obj = (copy as GameObject).GetComponent(type) as EFObject;
                if (obj == null)
                {
                    obj = (copy as GameObject).AddComponent(type) as EFObject;
                }
            }
        }
        if (obj == null)
        {
            GameObject go = new GameObject(path);
            obj = go.AddComponent(type) as EFObject;
        }
        obj.gameObject.name = ((EFObjectID)data.objectID).ToString();
        obj.transform.parent = transform;

        if (obj is EFAvatar || data is AvatarData && !(obj is EFBuilding))
        {
            obj.uID = refUID_Avatar++;
        }
        else
        {
            obj.uID = data.uniqueID > 0 ? data.uniqueID : refUID_Building++;
            if (obj.uID >= refUID_Building)
            {
                refUID_Building = obj.uID + 1;
            }
        }

        // Reachable by uID while it initialises (its first messages), sorted by kind once its id is
        // known.
        mDictObject[obj.uID] = obj;
        obj.Init(data);
        Register(obj);
        OnObjectCreated(obj);
        return obj;
    }

    protected void Register(EFObject obj)
    {
        mDictObject[obj.uID] = obj;
        if (obj is EFAvatar)
        {
            mDictAvatar[obj.uID] = obj as EFAvatar;
            return;
        }

        EFBuilding building = obj as EFBuilding;
        if (building == null)
        {
            return;
        }
        mDictBuilding[obj.uID] = building;
        if (building.objectID == EFObjectID.BID_Wall)
        {
            mDictWall[obj.uID] = building;
        }
        if (building is ResourceGarage || building is ResourceCollector)
        {
            mDictResource[obj.uID] = building;
        }
        if (building is TownCenter)
        {
            mTownCenter = building as TownCenter;
        }
        if (building is Shrine)
        {
            mShrine = building as Shrine;
        }
        if (building is EmpireCastle)
        {
            mEmpireCastle = building as EmpireCastle;
        }
        else if (building is MilitaryCamp)
        {
            mMilitaryCampList.Add(building as MilitaryCamp);
        }
    }

    /// <summary>
    /// After an object was made and initialised.
    /// </summary>
    protected virtual void OnObjectCreated(EFObject obj)
    {
    }

    /// <summary>
    /// The class of the object for its id: storages, producers, the town centre, castle and camps,
    /// other buildings; soldiers, heroes (by their skill) and workers.
    /// </summary>
    protected virtual Type GetObjectClass(ObjectData data)
    {
        EFObjectID id = (EFObjectID)data.objectID;
        int value = (int)id;

        if (value > (int)EFObjectID.HID_Watchtower1 && value < (int)EFObjectID.HID_Barbarian2)
        {
            HeroBasePredefinedData hero = EFUtility.GetHeroPreData().GetData(id);
            string className = "Hero";
            if (hero != null)
            {
                if (hero.skillID == EFSkillID.FireStorm)
                {
                    className = "Spartacus";
                }
                else if (hero.skillID == EFSkillID.Aurora)
                {
                    className = "Panda";
                }
            }
            Type heroType = Type.GetType(className);
            return heroType != null ? heroType : typeof(Hero);
        }
        if (id == EFObjectID.AID_Farmer || id == EFObjectID.AID_Worker)
        {
            return typeof(EFAvatar);
        }
        if (value >= (int)EFObjectID.AID_Footman && value <= (int)EFObjectID.AID_Titan)
        {
            return typeof(Army);
        }

        switch (id)
        {
            case EFObjectID.BID_GoldMine:
            case EFObjectID.BID_Farm:
                return typeof(ResourceCollector);
            case EFObjectID.BID_GoldStorage:
            case EFObjectID.BID_Barn:
            case EFObjectID.BID_GemBox:
                return typeof(ResourceGarage);
            case EFObjectID.BID_SmallCastle:
                return typeof(EmpireCastle);
            case EFObjectID.BID_RallyPoint:
                return typeof(RallyPoint);
            case EFObjectID.BID_Laboratory:
                return typeof(Laboratory);
            case EFObjectID.BID_Barracks:
                return typeof(Barracks);
        }
        if (value >= 100 && value <= 113)
        {
            return typeof(EFNatural);
        }
        if (EFUtility.GetDecorationPreData().GetData(id) != null)
        {
            return typeof(EFDecoration);
        }
        if (id == NamedID("BID_Shrine") || IsPredefinedAs(id, "BN_SHRINE"))
        {
            return typeof(Shrine);
        }
        if (id == NamedID("BID_TownCenter") || IsTownCenter(id))
        {
            return typeof(TownCenter);
        }
        if (id == NamedID("BID_MilitaryCamp"))
        {
            return typeof(MilitaryCamp);
        }
        return typeof(EFBuilding);
    }

    /// <summary>
    /// The town centre is the building the predefined data names BN_TOWNCENTER (the protocol's
    /// ids do not name it yet).
    /// </summary>
    static bool IsTownCenter(EFObjectID id)
    {
        return IsPredefinedAs(id, "BN_TOWNCENTER");
    }

    /// <summary>
    /// The building's predefined data bears this name (the shrine, BN_SHRINE, is found so too).
    /// </summary>
    static bool IsPredefinedAs(EFObjectID id, string name)
    {
        BuildingBasePredefinedData pre = EFUtility.GetBuildingPredefinedData().GetData(id);
        return pre != null && pre.name == name;
    }

    /// <summary>
    /// Places friend units around a point (a hero's recall): every empty or destroyed slot of
    /// callArmyList gets a new unit on a walkable cell near originPos.
    /// </summary>
    public virtual void OnSupportCall(EFObjectID armyId, int level, Vector3 originPos, bool friend, EFObject[] callArmyList, int formType)
    {
        for (int i = 0; i < callArmyList.Length; ++i)
        {
            if (callArmyList[i] != null && callArmyList[i].State != EFStateID.STATE_Destroy)
            {
                continue;
            }

            MapPos pos = EFUtility.WorldPosToMapPos(originPos, ObjectType.OT_Avatar);
            pos.x = Mathf.Clamp(pos.x + RandomManager.instance.Get().Rand(-3, 4), 0, MapPos.MICRO_SIZE - 1);
            pos.y = Mathf.Clamp(pos.y + RandomManager.instance.Get().Rand(-3, 4), 0, MapPos.MICRO_SIZE - 1);
            if (!AStarPath.instance.IsWalkable(pos))
            {
                pos = AStarPath.instance.GetWalkableSurround(pos);
            }

            AvatarData data = new AvatarData();
            data.objectID = (int)armyId;
            data.leftTopPos = EFUtility.TwoDimenToOneDimen(pos, ObjectType.OT_Avatar);
            data.friend = friend;
            data.level = level;
            callArmyList[i] = OnCreate(data);
        }
    }
    #endregion

    #region Logic
    void FixedUpdate()
    {
        if (mIsActive && EFCamera.instance != null && EFCamera.instance.activeSceneManager == this)
        {
            FixedUpdateLogic();
        }
    }

    /// <summary>
    /// One fixed step: delayed messages first, then every object in uID order, then the logic
    /// objects (skills' balls, spells), dropping those that are done.
    /// </summary>
    public virtual void FixedUpdateLogic()
    {
        MessageRouter.instance.UpdateLogic();

        List<EFObject> objects = new List<EFObject>(mDictObject.Values);
        objects.Sort(CompareUID);
        foreach (EFObject obj in objects)
        {
            if (obj != null && obj.State != EFStateID.STATE_Destroy)
            {
                obj.UpdateLogic();
            }
        }

        List<ILogicObject> logics = new List<ILogicObject>(mLogicObjects);
        foreach (ILogicObject logic in logics)
        {
            if (logic.MangerIndex == -1)
            {
                continue;
            }
            if (logic.LogicState == 0)
            {
                logic.UpdateLogic();
            }
            if (logic.MangerIndex != -1 && logic.LogicState != 0)
            {
                RemoveLogicObject(logic);
            }
        }
    }

    static int CompareUID(EFObject a, EFObject b)
    {
        return a.uID.CompareTo(b.uID);
    }

    public void AddLogicObject(ILogicObject logic)
    {
        if (logic.MangerIndex != -1)
        {
            return;
        }
        logic.MangerIndex = mLogicObjects.Count;
        mLogicObjects.Add(logic);
    }

    public void RemoveLogicObject(ILogicObject logic)
    {
        if (logic.MangerIndex == -1)
        {
            return;
        }
        mLogicObjects.Remove(logic);
        logic.MangerIndex = -1;
        for (int i = 0; i < mLogicObjects.Count; i++)
        {
            mLogicObjects[i].MangerIndex = i;
        }
    }
    #endregion

    #region Queries
    /// <summary>
    /// The object with that uID, or null (MessageRouter delivers through it).
    /// </summary>
    public EFObject GetObjectByUID(int uID)
    {
        EFObject obj;
        if (mDictObject.TryGetValue(uID, out obj) && obj != null)
        {
            return obj;
        }
        return null;
    }

    /// <summary>
    /// The buildings of one kind.
    /// </summary>
    public List<EFObject> GetBuilding(EFObjectID objectID)
    {
        List<EFObject> list = new List<EFObject>();
        foreach (EFBuilding building in mDictBuilding.Values)
        {
            if (building != null && building.objectID == objectID)
            {
                list.Add(building);
            }
        }
        return list;
    }

    /// <summary>
    /// Whether an object is on the other side of the attacker: the city's buildings and units
    /// are the attacking player's enemies (attacker null stands for the attacking player's spells).
    /// </summary>
    protected bool IsEnemy(EFObject attacker, EFObject obj)
    {
        bool attackerFriend = attacker == null || attacker.friend;
        bool objFriend = obj.friend;
        return attackerFriend != objFriend;
    }

    /// <summary>
    /// Every living enemy of the attacker within range of pos.
    /// </summary>
    public List<EFObject> GetAreaAttackTargetList(EFObject attacker, Vector3 pos, float range)
    {
        List<EFObject> list = new List<EFObject>();
        foreach (EFObject obj in SortedObjects())
        {
            if (obj == null || obj == attacker || obj.State == EFStateID.STATE_Destroy)
            {
                continue;
            }
            if (!IsEnemy(attacker, obj))
            {
                continue;
            }
            Vector3 point = obj.transform.position;
            if (obj is EFBuilding)
            {
                // A building is in the area when the nearest point of its footprint is.
                point = (obj as EFBuilding).NearestPoint(pos);
            }
            if (EFUtility.InAttackRange(pos, point, range))
            {
                list.Add(obj);
            }
        }
        return list;
    }

    /// <summary>
    /// The living units within range of pos: those against the player (enemy true) or the player's
    /// own (enemy false, whom a cure heals).
    /// </summary>
    public List<EFObject> GetAvaterSkillTargetList(Vector3 pos, float range, bool enemy)
    {
        List<EFObject> list = new List<EFObject>();
        foreach (EFObject obj in SortedObjects())
        {
            EFAvatar avatar = obj as EFAvatar;
            if (avatar == null || avatar.State == EFStateID.STATE_Destroy || avatar.friend == enemy)
            {
                continue;
            }
            if (EFUtility.InAttackRange(pos, avatar.transform.position, range))
            {
                list.Add(avatar);
            }
        }
        return list;
    }

    /// <summary>
    /// The next target of a unit: the nearest living enemy of its favourite kind, or the nearest
    /// living enemy (walls last) when none of that kind is left. Attacking units aim at buildings
    /// and defending units; defenders aim at the attacking units.
    /// </summary>
    public EFObject FindTarget(Army army)
    {
        FavoriteTarget favorite = army.attackComponent.favoriteTarget;
        EFObject best = null;
        float bestDistance = float.MaxValue;
        EFObject bestAny = null;
        float bestAnyDistance = float.MaxValue;
        EFObject bestWall = null;
        float bestWallDistance = float.MaxValue;
        Vector3 from = army.transform.position;

        foreach (EFObject obj in SortedObjects())
        {
            if (obj == null || obj == army || obj.State == EFStateID.STATE_Destroy || !IsEnemy(army, obj))
            {
                continue;
            }
            EFAvatar avatar = obj as EFAvatar;
            if (avatar != null)
            {
                Army enemy = avatar as Army;
                if (enemy == null || !army.attackComponent.CanHit(enemy.armyType))
                {
                    continue;
                }
            }

            float distance = (obj.GetAttackPosition(army, MapPos.Null) - from).sqrMagnitude;
            EFBuilding building = obj as EFBuilding;
            if (building != null && building.isWall)
            {
                if (distance < bestWallDistance)
                {
                    bestWall = obj;
                    bestWallDistance = distance;
                }
                if (favorite != FavoriteTarget.FT_Wall)
                {
                    continue;
                }
            }
            if (IsFavorite(favorite, obj) && distance < bestDistance)
            {
                best = obj;
                bestDistance = distance;
            }
            if (distance < bestAnyDistance && (building == null || !building.isWall))
            {
                bestAny = obj;
                bestAnyDistance = distance;
            }
        }

        if (best != null)
        {
            return best;
        }
        return bestAny != null ? bestAny : bestWall;
    }

    protected bool IsFavorite(FavoriteTarget favorite, EFObject obj)
    {
        switch (favorite)
        {
            case FavoriteTarget.FT_Resource:
                return obj is ResourceGarage || obj is ResourceCollector || obj is TownCenter;
            case FavoriteTarget.FT_Defense:
                return obj is EFBuilding && (obj as EFBuilding).isDefence;
            case FavoriteTarget.FT_Wall:
                return obj is EFBuilding && (obj as EFBuilding).isWall;
            default:
                return true;
        }
    }

    /// <summary>
    /// The nearest attacking unit a defence building can hit within range.
    /// </summary>
    public EFAvatar FindTargetInRange(EFBuilding building, float range)
    {
        EFAvatar best = null;
        float bestDistance = float.MaxValue;
        foreach (EFObject obj in SortedObjects())
        {
            Army army = obj as Army;
            if (army == null || army.State == EFStateID.STATE_Destroy || !army.friend)
            {
                continue;
            }
            if (!building.attackComponent.CanHit(army.armyType))
            {
                continue;
            }
            float distance = Vector3.Distance(building.transform.position, army.transform.position);
            if (distance <= range && distance < bestDistance)
            {
                best = army;
                bestDistance = distance;
            }
        }
        return best;
    }

    protected List<EFObject> SortedObjects()
    {
        List<EFObject> objects = new List<EFObject>(mDictObject.Values);
        objects.Sort(CompareUID);
        return objects;
    }
    #endregion

    #region Destroy
    /// <summary>
    /// An object was destroyed: every unit that aimed at it hears of it.
    /// </summary>
    public virtual void OnObjectDestroyed(EFObject obj, int senderID)
    {
        foreach (EFObject other in SortedObjects())
        {
            if (other != null && other != obj && other.State != EFStateID.STATE_Destroy)
            {
                other.OnMessage(EFMessageID.MSG_BoardcastDestroy, obj.uID, null);
            }
        }
    }

    /// <summary>
    /// Writes every object's id, uID, state and HP to the log (the end of a battle and of its
    /// replay, so both can be compared).
    /// </summary>
    public void DebugObjectState()
    {
        foreach (EFObject obj in SortedObjects())
        {
            if (obj != null)
            {
                EFFileLog.instance.Write("object " + obj.objectID + " uid " + obj.uID + " state " + obj.State + " hp " + obj.curHP);
            }
        }
    }
    #endregion

    /// <summary>
    /// Starts the search of another opponent (a battle scene charges for it first).
    /// </summary>
    public virtual void FindOpponent()
    {
        EFGameManager.instance.SearchNextOpponet();
    }

    #region Input
    protected EFObject mSelectedObject;
    protected bool mPressed;

    /// <summary>
    /// A tap on the scene (obj: the object hit, hitPos: the ground point).
    /// </summary>
    public virtual void OnPress(GameObject obj, Vector3 hitPos)
    {
        mSelectedObject = obj != null ? obj.GetComponent<EFObject>() : null;
        mPressed = true;
    }

    public virtual void OnContinuePress(GameObject obj, Vector3 hitPos)
    {
        OnPress(obj, hitPos);
    }

    public virtual void OnRelease()
    {
        mPressed = false;
    }

    /// <summary>
    /// True when the scene takes the drag (the camera does not move then).
    /// </summary>
    public virtual bool OnDrag(GameObject obj, Vector3 hitPos)
    {
        return false;
    }
    #endregion
}
