/*
 * Runs the attack side of a battle scene: it loads the attacker's deployable units, decides how
 * much of each resource can be plundered from the opponent's base, turns taps and drags into
 * queued deployments, and spawns those units on the next fixed tick. Enter builds the unit counts
 * and subscribes to opponent search, OnCreate runs after the opponent's base exists and sets up
 * rob amounts, and Exit clears and unsubscribes. Input handlers only append to mCreateArmyList;
 * FixedUpdateLogic drains it, decrements stock, records each spawn for replay and starts the
 * battle on the first one. Alive and remaining unit counters decide when the battle ends for lack
 * of troops.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class XCBattleSceneManager : XCHighLimitSceneManger
{
    /// <summary>
    /// Minimum seconds between two deployments while a press is held or dragged; OnContinuePress
    /// compares Time.time against mLastCreateTime plus this value.
    /// </summary>
    private const float MIN_INERVAL = 0.1f;
    private const int RANGDOM_RANGE = 2;
    /// <summary>
    /// Time.time of the last deployment attempt made through OnContinuePress.
    /// </summary>
    private float mLastCreateTime;
    /// <summary>
    /// Unit type that a press deploys. ID_None means nothing is selected, and OnPress then only
    /// shows a tip.
    /// </summary>
    private EFObjectID mCurArmyID;
    private WorseInt mGoldPlundered = (WorseInt)0;
    private WorseInt mFoodPlundered = (WorseInt)0;
    private WorseInt mGemPlundered = (WorseInt)0;
    /// <summary>
    /// Remaining deployable count per unit type. Enter fills it and FixedUpdateLogic decrements it
    /// once per spawned unit.
    /// </summary>
    private WorseDictionary<EFObjectID, WorseInt> mDictMilitary;
    /// <summary>
    /// Count of each unit type deployed during this battle, incremented in FixedUpdateLogic.
    /// </summary>
    private WorseDictionary<EFObjectID, WorseInt> mDictConsume;
    /// <summary>
    /// Plunderable totals per resource, summed from the rob components in InitRobResource.
    /// </summary>
    private int mCanRobGoldCount;
    private int mCanRobFoodCount;
    private int mCanRobGemCount;
    /// <summary>
    /// Set by the opponent-search completion event. FindNext acts only while it is true and then
    /// clears it.
    /// </summary>
    private bool mFindOpponent;
    /// <summary>
    /// Units not yet deployed. Together with mAliveArmyCount it drives CheckAliveArmy, which ends
    /// the battle when both reach zero or below.
    /// </summary>
    private int mTotalArmyCount;
    private int mAliveArmyCount;
    /// <summary>
    /// True while the castle reinforcement entry is still undeployed. It lets OnPress proceed even
    /// when mTotalArmyCount is zero.
    /// </summary>
    private bool mHasFriendAlied;
    /// <summary>
    /// Opponent buildings grouped by resource and kind, rebuilt in InitRobResourceNum and read by
    /// GetRobResourceNum.
    /// </summary>
    private List<ResourceGarage> mGoldGarages;
    private List<ResourceGarage> mFoodGarages;
    private List<ResourceGarage> mGemGarages;
    private List<ResourceCollector> mGoldCollectors;
    private List<ResourceCollector> mFoodCollectors;
    /// <summary>
    /// Deployment requests queued by OnPress and consumed then cleared in the next
    /// FixedUpdateLogic.
    /// </summary>
    private List<CreateArmy> mCreateArmyList;
    /// <summary>
    /// Created in Enter only when the ambush toggles allow it for the current mode; otherwise it
    /// stays null.
    /// </summary>
    private AmbsysBattle _ambsysBattle;
    public MagicMeteor m_Meteor;
    public MagicFrozen m_Frozen;
    /// <summary>
    /// True while a press is held or dragged. OnPress then scatters units to a random nearby free
    /// cell instead of the exact tapped cell.
    /// </summary>
    private bool mConCraeteArmy;

    public EFObjectID curArmyID
    {
        get { return mCurArmyID; }
        set { mCurArmyID = value; }
    }

    public WorseDictionary<EFObjectID, WorseInt> military
    {
        get { return mDictMilitary; }
    }

    public WorseDictionary<EFObjectID, WorseInt> consume
    {
        get { return mDictConsume; }
    }

    public int canRobGoldCount
    {
        get { return mCanRobGoldCount; }
        set { mCanRobGoldCount = value; }
    }

    public int canRobFoodCount
    {
        get { return mCanRobFoodCount; }
        set { mCanRobFoodCount = value; }
    }

    public int canRobGemCount
    {
        get { return mCanRobGemCount; }
        set { mCanRobGemCount = value; }
    }

    public int goldPlundered
    {
        get { return (int)mGoldPlundered; }
        set { mGoldPlundered = (WorseInt)value; }
    }

    public int foodPlundered
    {
        get { return (int)mFoodPlundered; }
        set { mFoodPlundered = (WorseInt)value; }
    }

    public int gemPlundered
    {
        get { return (int)mGemPlundered; }
        set { mGemPlundered = (WorseInt)value; }
    }

    public int aliveArmyCount
    {
        get { return mAliveArmyCount; }
        set { mAliveArmyCount = value; }
    }

    /// <summary>
    /// Returns null when the ambush system was not created in Enter; otherwise calls Init on every
    /// read before returning the instance.
    /// </summary>
    public AmbsysBattle ambsysBattle
    {
        get
        {
            if (_ambsysBattle != null)
            {
                _ambsysBattle.Init();
                return _ambsysBattle;
            }

            return null;
        }
    }

    /// <summary>
    /// Resets all per-battle state. Base.Enter runs first, so the fields below are set on top of
    /// whatever the base scene prepares.
    /// </summary>
    public override void Enter()
    {
        base.Enter();
        mCurArmyID = EFObjectID.ID_None;

        // Unit counts come from the build scene's military data, then the castle and magic entries
        // are added below.
        mDictMilitary = (WorseDictionary<EFObjectID, WorseInt>)EFCamera.instance.buildSceneManager.GetMilitary();
        mDictConsume = (WorseDictionary<EFObjectID, WorseInt>)new Dictionary<EFObjectID, WorseInt>();

        mGoldGarages = new List<ResourceGarage>();
        mFoodGarages = new List<ResourceGarage>();
        mGemGarages = new List<ResourceGarage>();
        mGoldCollectors = new List<ResourceCollector>();
        mFoodCollectors = new List<ResourceCollector>();
        mCreateArmyList = new List<CreateArmy>();

        mCanRobGoldCount = 0;
        mCanRobFoodCount = 0;
        mGoldPlundered = (WorseInt)0;
        mFoodPlundered = (WorseInt)0;
        mGemPlundered = (WorseInt)0;
        mFindOpponent = false;
        mAliveArmyCount = 0;
        mTotalArmyCount = 0;
        mHasFriendAlied = false;

        // Sums regular troops only, before the castle entry is added, so the castle never counts
        // toward mTotalArmyCount.
        foreach (KeyValuePair<EFObjectID, WorseInt> pair in mDictMilitary)
        {
            mTotalArmyCount += (int)pair.Value;
        }
        // 本部城堡
        if (EFCamera.instance.buildSceneManager.empireCastle.militaryList.Count != 0)
        {
            mDictMilitary.Add(EFObjectID.BID_SmallCastle, (WorseInt)1);
            mHasFriendAlied = true;
        }

        // Stored magic items become deployable entries keyed by avatar_id, and their amounts join
        // the total.
        foreach (ArmyData armyData in XCPlayerManager.instance.mMagicData.storageList)
        {
            WorseInt num = (WorseInt)armyData.num;
            mDictMilitary.Add((EFObjectID)armyData.avatar_id, num);
            mTotalArmyCount += (int)num;
        }

        // Search completion sets mFindOpponent. Exit removes this handler.
        EFGameManager.instance.searchOpponentComplete += OnSearchOpponentComplete;

        _ambsysBattle = null;
        var gsa = GameSettingAssets.Instance;
        // The ambush system needs the Ambuse toggle. A normal battle needs only that toggle, a
        // city battle also needs CWAmbuse, and every other mode leaves it null.
        if (gsa.HasToggle(GameSettingAssets.ToggleConfig.TType.Ambuse))
        {
            switch (XCGameManager.instance.currentMode)
            {
                case GameMode.MODE_Battle:
                    _ambsysBattle = new AmbsysBattle(this);
                    break;
                case GameMode.MODE_CITY_Battle:
                    if (gsa.HasToggle(GameSettingAssets.ToggleConfig.TType.CWAmbuse))
                    {
                        _ambsysBattle = new AmbsysBattle(this);
                    }
                    
                    break;
            }
        }
    }

    /// <summary>
    /// Empties every per-battle collection and detaches the search handler, so a later Enter starts
    /// from a clean state.
    /// </summary>
    public override void Exit()
    {
        base.Exit();
        mDictMilitary.Clear();
        mDictConsume.Clear();
        mGoldGarages.Clear();
        mFoodGarages.Clear();
        mGemGarages.Clear();
        mGoldCollectors.Clear();
        mFoodCollectors.Clear();
        mCreateArmyList.Clear();
        if (EFGameManager.instance.searchOpponentComplete != null)
        {
            EFGameManager.instance.searchOpponentComplete -= OnSearchOpponentComplete;
        }

        XCBuildingAreaManager.instance.Clear();
        _ambsysBattle = null;
    }

    /// <summary>
    /// mBuildingNum counts battle buildings other than walls. Opponent levels are initialised
    /// before InitRobResource, which reads the opponent's resources and town center level.
    /// </summary>
    public override void OnCreate(List<ObjectData> initData)
    {
        base.OnCreate(initData);

        mBuildingNum = GetBattleBuildingList().Count - mDictWall.Count;

        mOpponentData.InitLevel();

        InitRobResource();

        XCBuildingAreaManager.instance.UpdateGraphBattle();
    }

    /// <summary>
    /// Order matters. Resources are first spread into the opponent's storages, then rob components
    /// are built from those stored amounts, and only then are the per-resource totals summed from
    /// the components.
    /// </summary>
    protected void InitRobResource()
    {
        AssignResourceToStorages(Resource.RESOURCE_Gold, mOpponentData.GetGold());
        AssignResourceToStorages(Resource.RESOURCE_Food, mOpponentData.GetFood());
        AssignResourceToStorages(Resource.RESOURCE_Diamond, mOpponentData.GetGem());
        InitRobResourceNum();

        mCanRobGoldCount = GetRobResourceNum(Resource.RESOURCE_Gold);
        mCanRobFoodCount = GetRobResourceNum(Resource.RESOURCE_Food);
        mCanRobGemCount = GetRobResourceNum(Resource.RESOURCE_Diamond);
    }

    /// <summary>
    /// Validates the selection, the stock and the position, then queues a deployment. Nothing
    /// spawns here, because FixedUpdateLogic re-checks the stock and creates the unit.
    /// </summary>
    public override void OnPress(GameObject obj, Vector3 hitPos)
    {
        if (mCurArmyID == EFObjectID.ID_None)
        {
            EFGlobal.instance.popupTips.PushTipDefault(COCLocalization.L.SCM_SELECTSOLDIER);
            return;
        }

        // Blocks deployment when no troops remain and the castle entry has already been used.
        if (mTotalArmyCount <= 0 && !mHasFriendAlied)
        {
            EFGlobal.instance.popupTips.PushTipDefaultAlone(COCLocalization.L.SCM_NOREADYARMY);
            return;
        }

        if ((int)mDictMilitary[mCurArmyID] <= 0)
        {
            EFGlobal.instance.popupTips.PushTipDefaultAlone(COCLocalization.L.SCM_DIFFERENTUNIT);
            return;
        }

        // First converted on the building grid so occupancy can be tested against buildings.
        MapPos pos = EFUtility.WorldPosToMapPos(hitPos, ObjectType.OT_Building);

        // IDs strictly between BID_Temple_Barbarian and BID_Temple_Count are magic. They are
        // checked with CanCastMagic and are exempt from the building-occupancy rule.
        if ((int)mCurArmyID > (int)EFObjectID.BID_Temple_Barbarian && (int)mCurArmyID < (int)EFObjectID.BID_Temple_Count)
        {
            if (!CanCastMagic(mCurArmyID, hitPos, pos))
            {
                EFGlobal.instance.popupTips.PushTipDefault(COCLocalization.L.SCM_INVALIDCAST);
                return;
            }
        }
        else if (XCBuildingAreaManager.instance.IsOccupancy(pos))
        {
            EFGlobal.instance.popupTips.PushTipDefault(COCLocalization.L.SCM_INVALIDLOCTION);
            XCBuildingAreaManager.instance.AnimGraphBattle();
            return;
        }

        // Re-converted on the avatar grid, then clamped to 0..131 on both axes.
        pos = EFUtility.WorldPosToMapPos(hitPos, ObjectType.OT_Avatar);
        pos.x = Mathf.Clamp(pos.x, 0, 131);
        pos.y = Mathf.Clamp(pos.y, 0, 131);

        // A blocked cell is replaced with a walkable cell nearby.
        if (!AStarPath.instance.IsWalkable(pos))
        {
            pos = AStarPath.instance.GetWalkableSurround(pos);
        }

        // During a hold or drag, the unit goes to a random cell in the 5x5 square around pos. A
        // cell qualifies if it is inside the map, outside any building on the macro grid, and
        // walkable. If no cell qualifies, pos is kept.
        if (mConCraeteArmy)
        {
            List<MapPos> list = new List<MapPos>();

            // i and j run from -2 to 2. For example, pos (10,10) gives candidates from (8,8) to
            // (12,12), up to 25 cells.
            for (int i = -2; i != 3; i++)
            {
                for (int j = -2; j != 3; j++)
                {
                    MapPos neighbor = new MapPos(pos);
                    neighbor.x += i;
                    neighbor.y += j;

                    if (neighbor.x < 0 || neighbor.y < 0 || neighbor.x > 131 || neighbor.y > 131)
                    {
                        continue;
                    }

                    MapPos neighborMacro = EFUtility.ConvertMicroToMacro(neighbor);

                    if (XCBuildingAreaManager.instance.IsOccupancy(neighborMacro))
                    {
                        continue;
                    }

                    if (AStarPath.instance.IsWalkable(neighbor))
                    {
                        list.Add(neighbor);
                    }
                }
            }

            int count = list.Count;
            if (count > 0)
            {
                pos = list[UnityEngine.Random.Range(0, count)];
            }
        }

        // hitPos is kept alongside the grid cell because magic is cast at the world position.
        mCreateArmyList.Add(new CreateArmy(mCurArmyID, pos, hitPos));
    }

    /// <summary>
    /// Throttles held or dragged input. With mLastCreateTime at 5.00, a call at 5.05 is ignored and
    /// a call at 5.10 deploys. The flag is set before OnPress so scattering applies, and the
    /// timestamp updates even if OnPress rejected the press.
    /// </summary>
    public override void OnContinuePress(GameObject obj, Vector3 hitPos)
    {
        if (Time.time < mLastCreateTime + MIN_INERVAL)
        {
            return;
        }

        mConCraeteArmy = true;
        OnPress(obj, hitPos);
        mLastCreateTime = Time.time;
    }

    /// <summary>
    /// Clearing the flag makes the next single tap place its unit on the exact tapped cell.
    /// </summary>
    public override void OnRelease()
    {
        mConCraeteArmy = false;
    }

    /// <summary>
    /// Drag deploys only after a held press has set the flag. Returning true tells the caller the
    /// drag was consumed.
    /// </summary>
    public override bool OnDrag(GameObject obj, Vector3 hitPos)
    {
        if (mConCraeteArmy)
        {
            OnContinuePress(obj, hitPos);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Respawns each null or destroyed slot of callArmyList near originPos. The new object is
    /// written back into the array, so the caller's list refers to the live units.
    /// </summary>
    public override void OnSupportCall(EFObjectID armyId, int level, Vector3 originPos, bool friend, EFObject[] callArmyList, int formType)
    {
        for (int i = 0; i < callArmyList.Length; ++i)
        {
            if (callArmyList[i] == null || ((EFAvatar)callArmyList[i]).State == EFStateID.STATE_Destroy)
            {
                MapPos pos = EFUtility.WorldPosToMapPos(originPos, ObjectType.OT_Avatar);

                pos.x = Mathf.Clamp(pos.x, 0, 131);
                pos.y = Mathf.Clamp(pos.y, 0, 131);

                if (!AStarPath.instance.IsWalkable(pos))
                {
                    pos = AStarPath.instance.GetWalkableSurround(pos);
                }

                // The search window runs from -4 to 5 on each axis, which is 10x10 cells and not
                // centred on pos, keeping in-bounds walkable cells only.
                List<MapPos> walkableNeighbour = new List<MapPos>();

                for (int j = -4; j != 6; j++)
                {
                    for (int k = -4; k != 6; k++)
                    {
                        MapPos neighbour = new MapPos(pos);
                        neighbour.x += j;
                        neighbour.y += k;

                        if (neighbour.x < 0 || neighbour.y < 0 || neighbour.x > 131 || neighbour.y > 131)
                        {
                            continue;
                        }

                        if (AStarPath.instance.IsWalkable(neighbour))
                        {
                            walkableNeighbour.Add(neighbour);
                        }
                    }
                }

                // The pick comes from RandomManager, which FindNext resets, not from
                // UnityEngine.Random as used in OnPress.
                int rand = RandomManager.instance.Get().Rand(0, walkableNeighbour.Count - 1);
                pos = walkableNeighbour[rand];

                // Create a new soldier.
                AvatarData data = new AvatarData()
                {
                    objectID = (int)armyId,
                    leftTopPos = EFUtility.TwoDimenToOneDimen(pos, ObjectType.OT_Avatar),
                    friend = friend,
                    level  = (WorseInt)level
                };
                // Only friendly units join the alive counter. The end check runs before the unit
                // is created.
                if (friend)
                {
                    mAliveArmyCount++;
                    CheckAliveArmy();
                }
                // Each respawn gets the recall effect and is recorded for replay like a normal
                // deployment.
                callArmyList[i] = OnCreate(data);
                XCEffectManager.instance.EffectRecall(callArmyList[i].gameObject.transform.position, callArmyList[i].gameObject.transform);
                RecordData(data);
            }
        }

        UpdateAI();
    }

    /// <summary>
    /// Drains the queued deployments once per fixed tick, then clears the queue. Stock is
    /// re-checked here because several requests queued in one tick can exceed it. With 1 archer
    /// left and two requests queued, the first takes it to 0 and the second is skipped.
    /// </summary>
    public override void FixedUpdateLogic()
    {
        base.FixedUpdateLogic();
        AvatarData data = null;
        int left = 0;

        foreach (CreateArmy army in mCreateArmyList)
        {
            if (mDictMilitary[army.id] == 0)
            {
                continue;
            }

            // left is the stock remaining after this deployment, passed to the battle UI.
            left = (int)(--mDictMilitary[army.id]);

            // Magic counts as alive and leaves the total, triggers its spell at hitPos and
            // consumes magic storage. It is recorded but not passed to OnCreate, and
            // CheckAliveArmy is not called here.
            if ((int)army.id > (int)EFObjectID.BID_Temple_Barbarian && (int)army.id < (int)EFObjectID.BID_Temple_Count)
            {
                mAliveArmyCount++;
                mTotalArmyCount--;

                switch (army.id)
                {
                    case EFObjectID.TMID_Metro:
                        CastMagic(m_Meteor, army.hitPos);
                        break;
                    case EFObjectID.TMID_Ice:
                        CastMagic(m_Frozen, army.hitPos);
                        break;
                }

                XCPlayerManager.instance.mMagicData.UseStorage(army.id);
                data = new AvatarData();
                data.objectID = (int)army.id;
                data.leftTopPos = EFUtility.TwoDimenToOneDimen(EFUtility.WorldPosToMapPos(army.hitPos, ObjectType.OT_Avatar), ObjectType.OT_Avatar);
                data.friend = true;
            }
            else
            {
                data = new AvatarData();
                data.objectID = (int)army.id;
                data.leftTopPos = EFUtility.TwoDimenToOneDimen(army.pos, ObjectType.OT_Avatar);
                data.friend = true;

                // The castle entry takes its level from the guild BannerId and clears
                // mHasFriendAlied. It does not change the alive or total counters.
                if (army.id == EFObjectID.BID_SmallCastle)
                {
                    data.level = mPlayerData.GuildInfo.BannerId;
                    mHasFriendAlied = false;
                }
                else if ((int)army.id > (int)EFObjectID.HID_Watchtower1 && (int)army.id < (int)EFObjectID.HID_Barbarian2)
                {
                    data = XCPlayerManager.instance.Player.heroDict[army.id];
                    data.leftTopPos = EFUtility.TwoDimenToOneDimen(army.pos, ObjectType.OT_Avatar);
                    mAliveArmyCount++;
                    mTotalArmyCount--;
                    CheckAliveArmy();
                }
                else
                {
                    data.level = mPlayerData.GetSoldierLevel(army.id);
                    EFCamera.instance.buildSceneManager.DestroyArmy(army.id);
                    XCPlayerManager.instance.mArmyData.UseStorage(army.id);
                    mAliveArmyCount++;
                    mTotalArmyCount--;
                    CheckAliveArmy();
                }

                OnCreate(data);
            }

            // Tallies deployments per type; the first deployment of a type adds an entry of 1.
            if (mDictConsume.ContainsKey(army.id))
            {
                mDictConsume[army.id]++;
            }
            else
            {
                mDictConsume.Add(army.id, (WorseInt)1);
            }

            if (EFGameManager.instance.battleType == EFGameManager.BattleType.CityBattle)
            {
                XCGameManager.instance.cityBattleUI.OnCreateSoldier(army.id, left);
            }
            else
            {
                XCGameManager.instance.battleUI.OnCreateSoldier(army.id, left);
            }

            RecordData(data);
            UpdateAI();

            // The first successful deployment starts the battle and plays the building-area
            // animation.
            if (!mBattleStart)
            {
                XCBuildingAreaManager.instance.AnimGraphBattle();
                StartBattle();
            }
        }

        mCreateArmyList.Clear();

        // When SendArmy returns false the castle reference is dropped, so it is not polled on
        // later ticks.
        if (mSmallCastle != null && !mSmallCastle.SendArmy())
        {
            mSmallCastle = null;
        }

        // Advances the replay frame after this tick's deployments have been recorded.
        XCReplayManager.instance.UpdateFrame();
    }

    /// <summary>
    /// Stores a spawn for replay, stamped with the current fixed-update count. A HeroData is stored
    /// as a new HeroData built from it, separate from the live hero object. In edit mode nothing is
    /// recorded or started.
    /// </summary>
    public void RecordData(AvatarData data)
    {
        RecordData recordData = new RecordData();

        if (data is HeroData)
        {
            recordData.data = new HeroData(data as HeroData);
        }
        else
        {
            recordData.data = data;
        }

        recordData.ReleaseTime = XCReplayManager.instance.fixedUpdateCount;

        if (!EFGlobal.instance.isEditMode)
        {
            XCReplayManager.instance.SetRecordData(recordData);
            EFGameManager.instance.StartRealyBattle();
        }
    }

    /// <summary>
    /// Returns 0 in tutorial mode, in local battles and when the battle is not real. Otherwise it
    /// indexes AttackPoints by the star count, so 2 stars reads AttackPoints[2].
    /// </summary>
    public int CalcAcheivementPoint()
    {
        if (TutRoot.sTutorialMode)
        {
            return 0;
        }

        if (EFGameManager.instance.battleType == EFGameManager.BattleType.LocalBattle)
        {
            return 0;
        }
        else if (EFGameManager.instance.IsRealBattle)
        {
            return XCPlayerManager.instance.battleData.AttackPoints[(int)mBattleStar];
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// Called when the cloud fade set up in FindOpponent ends. It acts only after a search-complete
    /// event: it clears the scene, restarts avatar UIDs at the minimum, requests the next opponent,
    /// disables the battle UI and resets RandomManager.
    /// </summary>
    public void FindNext()
    {
        if (mFindOpponent)
        {
            Clear();
            refUID_Avatar = AVATAR_UID_MIN;
            EFGameManager.instance.SearchNextOpponet();
            mFindOpponent = false;
            XCGameManager.instance.battleUI.enabled = false;
            RandomManager.instance.Reset();
        }
    }

    private void OnSearchOpponentComplete()
    {
        mFindOpponent = true;
    }

    /// <summary>
    /// Groups the opponent's resource buildings by objectID; gems have storages only, no
    /// collectors. Only gold and food storages are sorted. The town center is then set up, followed
    /// by each storage and collector using the rule for the current battle type.
    /// </summary>
    private void InitRobResourceNum()
    {
        mGoldGarages.Clear();
        mFoodGarages.Clear();
        mGemGarages.Clear();
        mGoldCollectors.Clear();
        mFoodCollectors.Clear();

        foreach (var obj in mDictResource.Values)
        {
            switch (obj.objectID)
            {
                case EFObjectID.BID_GoldMine:
                    mGoldCollectors.Add(obj as ResourceCollector);
                    break;
                case EFObjectID.BID_GoldStorage:
                    mGoldGarages.Add(obj as ResourceGarage);
                    break;
                case EFObjectID.BID_Farm:
                    mFoodCollectors.Add(obj as ResourceCollector);
                    break;
                case EFObjectID.BID_Barn:
                    mFoodGarages.Add(obj as ResourceGarage);
                    break;
                case EFObjectID.BID_GemBox:
                    mGemGarages.Add(obj as ResourceGarage);
                    break;
                default:
                    break;
            }
        }

        // Sorted by ascending level.
        mGoldGarages.Sort(SortLevelCompare);
        mFoodGarages.Sort(SortLevelCompare);

        switch (EFGameManager.instance.battleType)
        {
            case EFGameManager.BattleType.LocalBattle:
                InitTowncenter(1.0f);
                InitGaragesAndCollectors_Local(mGoldGarages, mGoldCollectors);
                InitGaragesAndCollectors_Local(mFoodGarages, mFoodCollectors);
                // Gem storages get rob components only in local battles. The other branches do not
                // assign them here.
                InitGaragesAndCollectors_Local(mGemGarages, new List<ResourceCollector>());
                break;
            case EFGameManager.BattleType.CityBattle:
                InitTowncenter(1.0f);
                InitGaragesAndCollectors_CityWar(mGoldGarages, mGoldCollectors);
                InitGaragesAndCollectors_CityWar(mFoodGarages, mFoodCollectors);
                break;
            default:
                InitTowncenter(1.0f);
                InitGaragesAndCollectors(mGoldGarages, mGoldCollectors);
                InitGaragesAndCollectors(mFoodGarages, mFoodCollectors);
                break;
        }
    }

    private int SortLevelCompare(ResourceGarage garage1, ResourceGarage garage2)
    {
        return garage1.level < garage2.level ? -1 : 1;
    }

    /// <summary>
    /// Reuses or adds the town center's rob component. The robbable amount is the stored amount
    /// times robRatio, rounded up. With a ratio of 0.5 and 101 stored, it is 51. Every caller
    /// passes 1.0, so the full stored amount can be robbed.
    /// </summary>
    private void InitTowncenter(float robRatio)
    {
        TownCenterRobComponent comp = townCenter.GetComponent<TownCenterRobComponent>();

        if (comp == null)
        {
            comp = townCenter.gameObject.AddComponent<TownCenterRobComponent>();
        }

        townCenter.robComponent = comp;

        int goldRobNum = Mathf.CeilToInt(townCenter.curStoredGold * robRatio);
        int foodRobNum = Mathf.CeilToInt(townCenter.curStoredFood * robRatio);

        comp.Init(goldRobNum, foodRobNum, townCenter.totalHP);
    }

    /// <summary>
    /// Local battles make each storage and collector robbable up to the amount it currently holds.
    /// </summary>
    private void InitGaragesAndCollectors_Local(List<ResourceGarage> garages, List<ResourceCollector> collectors)
    {
        foreach (var garage in garages)
        {
            GarageRobComponent comp = garage.GetComponent<GarageRobComponent>();

            if (comp == null)
            {
                comp = garage.gameObject.AddComponent<GarageRobComponent>();
            }

            garage.robComponent = comp;

            comp.Init(garage, garage.curStorageCapacity);
        }

        foreach (var collector in collectors)
        {
            CollectorRobComponent comp = collector.GetComponent<CollectorRobComponent>();

            if (comp == null)
            {
                comp = collector.gameObject.AddComponent<CollectorRobComponent>();
            }

            collector.robComponent = comp;

            comp.Init(collector, collector.curCapacity);
        }
    }

    /// <summary>
    /// In city battles a fixed reward from m_AttackReward, indexed by the opponent town center
    /// level minus 1 (0 if out of range), is split across buildings by their share of total
    /// capacity. With a reward of 1000 and capacities of 3000 and 1000, the buildings get 750 and
    /// 250. Rounding each share can make the sum differ slightly from the reward.
    /// </summary>
    private void InitGaragesAndCollectors_CityWar(List<ResourceGarage> garages, List<ResourceCollector> collectors)
    {
        int towncenterLevel = mOpponentData.GetTownCenterLevel() - 1;
        var table = CityWarPredefinedData.Instance.m_AttackReward;
        int robMaxNum = 0 <= towncenterLevel && towncenterLevel < table.Length ? (int)table[towncenterLevel] : 0;

        int totalStorage = 0;
        foreach (var garage in garages)
        {
            GarageRobComponent comp = garage.GetComponent<GarageRobComponent>();

            if (comp == null)
            {
                comp = garage.gameObject.AddComponent<GarageRobComponent>();
            }

            garage.robComponent = comp;

            totalStorage += garage.totalStorageCapacity;
        }

        foreach (var collector in collectors)
        {
            CollectorRobComponent comp = collector.GetComponent<CollectorRobComponent>();

            if (comp == null)
            {
                comp = collector.gameObject.AddComponent<CollectorRobComponent>();
            }

            collector.robComponent = comp;

            totalStorage += collector.totalCapacity;
        }

        // The second pass finds the components attached in the first pass, and can only compute
        // shares once totalStorage is fully summed.
        foreach (var garage in garages)
        {
            GarageRobComponent comp = garage.GetComponent<GarageRobComponent>();

            if (comp == null)
            {
                comp = garage.gameObject.AddComponent<GarageRobComponent>();
            }
            garage.robComponent = comp;
            int robNum = Mathf.RoundToInt((float)garage.totalStorageCapacity / (float)totalStorage * robMaxNum);
            comp.Init(garage, robNum);
        }

        foreach (var collector in collectors)
        {
            CollectorRobComponent comp = collector.GetComponent<CollectorRobComponent>();

            if (comp == null)
            {
                comp = collector.gameObject.AddComponent<CollectorRobComponent>();
            }
            collector.robComponent = comp;
            int robNum = Mathf.RoundToInt((float)collector.totalCapacity / (float)totalStorage * robMaxNum);
            comp.Init(collector, robNum);
        }
    }

    /// <summary>
    /// The default rule scales plunder by the town center level gap. A player 2 levels above the
    /// opponent gets growRatio 0.7, 4 or more levels above gets 0.05, and equal or lower gets 1.0.
    /// Opponent levels outside 1..14 give a limit and ratio of 0, so nothing can be taken from
    /// storages.
    /// </summary>
    private void InitGaragesAndCollectors(List<ResourceGarage> garages, List<ResourceCollector> collectors)
    {
        int playerTowncenterLevel = mPlayerData.GetTownCenterLevel();
        int opponentTowncenterLevel = mOpponentData.GetTownCenterLevel();
        int levelDifference = playerTowncenterLevel - opponentTowncenterLevel;
        int stolenStorage = 0;

        float growRatio;

        if (levelDifference <= 0)
        {
            growRatio = 1.0f;
        }
        else
        {
            switch (levelDifference)
            {
                case 1: growRatio = 0.9f; break;
                case 2: growRatio = 0.7f; break;
                case 3: growRatio = 0.4f; break;
                default: growRatio = 0.05f; break;
            }
        }

        float garageStealableNum = 0;
        float garageTotalCapacity = 0;
        float collectorStealableNum = 0;
        float collectorTotalCapacity = 0;

        float limit, ratio, capLimit, capRatio;

        switch (opponentTowncenterLevel)
        {
            case 1:
                limit = 200000.0f;
                ratio = 0.2f;
                break;
            case 2:
                limit = 200000.0f;
                ratio = 0.2f;
                break;
            case 3:
                limit = 200000.0f;
                ratio = 0.2f;
                break;
            case 4:
                limit = 200000.0f;
                ratio = 0.2f;
                break;
            case 5:
                limit = 200000.0f;
                ratio = 0.2f;
                break;
            case 6:
                limit = 200000.0f;
                ratio = 0.18f;
                break;
            case 7:
                limit = 250000.0f;
                ratio = 0.16f;
                break;
            case 8:
                limit = 300000.0f;
                ratio = 0.14f;
                break;
            case 9:
                limit = 350000.0f;
                ratio = 0.12f;
                break;
            case 10:
                limit = 400000.0f;
                ratio = 0.1f;
                break;
            case 11:
                limit = 400000.0f;
                ratio = 0.1f;
                break;
            case 12:
                limit = 400000.0f;
                ratio = 0.1f;
                break;
            case 13:
                limit = 400000.0f;
                ratio = 0.1f;
                break;
            case 14:
                limit = 400000.0f;
                ratio = 0.1f;
                break;
            default:
                limit = 0.0f;
                ratio = 0.0f;
                break;
        }

        // Collectors always give up half their current contents, capped at 200000 before growRatio
        // applies.
        capLimit = 200000.0f;
        capRatio = 0.5f;

        foreach (var garage in garages)
        {
            GarageRobComponent comp = garage.GetComponent<GarageRobComponent>();

            if (comp == null)
            {
                comp = garage.gameObject.AddComponent<GarageRobComponent>();
            }

            garage.robComponent = comp;

            garageStealableNum += garage.curStorageCapacity * ratio;
            garageTotalCapacity += garage.totalStorageCapacity;
        }

        foreach (var collector in collectors)
        {
            CollectorRobComponent comp = collector.GetComponent<CollectorRobComponent>();

            if (comp == null)
            {
                comp = collector.gameObject.AddComponent<CollectorRobComponent>();
            }

            collector.robComponent = comp;

            collectorStealableNum += collector.curCapacity * capRatio;
            collectorTotalCapacity += collector.totalCapacity;
        }

        // Caps apply to the summed pool before growRatio. Example: opponent level 9 (ratio 0.12,
        // limit 350000), two storages holding 1,000,000 each gives 240,000, under the cap; a gap
        // of 1 (0.9) gives 216,000.
        if (garageStealableNum > limit)
        {
            garageStealableNum = limit;
        }

        if (collectorStealableNum > capLimit)
        {
            collectorStealableNum = capLimit;
        }

        garageStealableNum *= growRatio;
        collectorStealableNum *= growRatio;

        // The pool is split by total capacity share and floored. Continuing the example,
        // capacities of 2,000,000 and 1,000,000 give 144,000 and 72,000.
        foreach (var garage in garages)
        {
            int robNum = Mathf.FloorToInt(garage.totalStorageCapacity / garageTotalCapacity * garageStealableNum);

            garage.robComponent.Init(garage, robNum);

            stolenStorage += robNum;
        }

        foreach (var collector in collectors)
        {
            int robNum = Mathf.FloorToInt(collector.totalCapacity / collectorTotalCapacity * collectorStealableNum);

            collector.robComponent.Init(collector, robNum);

            stolenStorage += robNum;
        }
    }

    /// <summary>
    /// Sums the rob components attached by the init methods, skipping buildings without one. The
    /// town center adds to gold and food. Any resource other than gold or food falls to the gem
    /// branch, which reads storages only.
    /// </summary>
    private int GetRobResourceNum(Resource resource)
    {
        int number = 0;

        if (resource == Resource.RESOURCE_Gold)
        {
            if (townCenter.robComponent != null)
            {
                number += townCenter.robComponent.goldRobCount;
            }

            foreach (var garage in mGoldGarages)
            {
                if (garage.robComponent == null)
                    continue;

                number += garage.robComponent.robCount;
            }

            foreach (var collector in mGoldCollectors)
            {
                if (collector.robComponent == null)
                    continue;

                number += collector.robComponent.robCount;
            }
        }
        else if (resource == Resource.RESOURCE_Food)
        {
            if (townCenter.robComponent != null)
            {
                number += townCenter.robComponent.foodRobCount;
            }

            foreach (var garage in mFoodGarages)
            {
                if (garage.robComponent == null)
                    continue;

                number += garage.robComponent.robCount;
            }

            foreach (var collector in mFoodCollectors)
            {
                if (collector.robComponent == null)
                    continue;

                number += collector.robComponent.robCount;
            }
        }
        else
        {
            foreach (var garage in mGemGarages)
            {
                if (garage.robComponent == null)
                    continue;

                number += garage.robComponent.robCount;
            }
        }

        return number;
    }

    /// <summary>
    /// When every building is destroyed, the battle ends through the UI for the current battle
    /// type.
    /// </summary>
    protected override void TotalDestroyedEvent()
    {
        if (EFGameManager.instance.battleType == EFGameManager.BattleType.CityBattle)
        {
            XCGameManager.instance.cityBattleUI.OnCityBattleEnd();
        }
        else
        {
            XCGameManager.instance.battleUI.OnBattleTimeout();
        }
    }

    /// <summary>
    /// City battles never set the upload flag. Challenge battles set it only above 1 star, and all
    /// other types set it on every star update.
    /// </summary>
    protected override void UpdateStarCount(int star)
    {
        if (EFGameManager.instance.battleType == EFGameManager.BattleType.CityBattle)
        {
            XCGameManager.instance.cityBattleUI.UpdateOverallDamageStars(star);
        }
        else if (EFGameManager.instance.battleType == EFGameManager.BattleType.ChallengeBattle)
        {
            if (star > 1) EFGameManager.instance.NeedUploadBattleData = true;
            XCGameManager.instance.battleUI.UpdateOverallDamageStars(star);
        }
        else
        {
            EFGameManager.instance.NeedUploadBattleData = true;
            XCGameManager.instance.battleUI.UpdateOverallDamageStars(star);
        }
    }

    /// <summary>
    /// The city battle HP bar takes a fraction, so 45 percent becomes 0.45; other battle types take
    /// the integer percent.
    /// </summary>
    protected override void UpdateDamagePercent(int percent)
    {
        if (EFGameManager.instance.battleType == EFGameManager.BattleType.CityBattle)
        {
            XCGameManager.instance.cityBattleUI.UpdateHPBar(percent / 100f);
        }
        else
        {
            XCGameManager.instance.battleUI.UpdateOverallDamagePercent(percent);
        }
    }

    /// <summary>
    /// Called for each dead soldier, so the alive counter can trigger the out-of-troops end.
    /// </summary>
    internal void SoldierDead(int id)
    {
        mAliveArmyCount--;
        CheckAliveArmy();
    }

    /// <summary>
    /// The battle ends only when no undeployed units remain and none are alive. The castle entry is
    /// not part of mTotalArmyCount.
    /// </summary>
    private void CheckAliveArmy()
    {
        if (mTotalArmyCount <= 0 && mAliveArmyCount <= 0)
        {
            if (EFGameManager.instance.battleType == EFGameManager.BattleType.CityBattle)
            {
                XCGameManager.instance.cityBattleUI.OnCityBattleEnd();
            }
            else
            {
                XCGameManager.instance.battleUI.OnBattleTimeout();
            }
        }
    }

    /// <summary>
    /// The search cost depends on the player's own town center level. When it is affordable, the
    /// gold is deducted and the cloud fade starts, with FindNext running at its end. Otherwise the
    /// gem-exchange delegate and FindOpponent event type are set, so a completed exchange retries
    /// this method.
    /// </summary>
    public override void FindOpponent()
    {
        int needGold = EFUtility.GetMatchCost(mPlayerData.GetTownCenterLevel());

        if (EFCamera.instance.buildSceneManager.HasEnoughResource(Resource.RESOURCE_Gold, -needGold))
        {
            EFCamera.instance.buildSceneManager.ChangeResource(Resource.RESOURCE_Gold, -needGold, true);
            CloudFadeUI.instance.FadeIn();
            CloudFadeUI.instance.animEndDelegate = FindNext;
        }
        else
        {
            gemExchangeResDelegate = EventGemExchangeRes;
            mEventType = GemEventType.FindOpponent;
        }
    }

    /// <summary>
    /// Spends gemNum gems for resourceNum of the requested resource, then replays the pending
    /// action recorded in mEventType. The prompt closes whether or not the exchange succeeded.
    /// </summary>
    protected override void EventGemExchangeRes(Resource resource, int gemNum, int resourceNum)
    {
        if (mPlayerData.GetGem() >= gemNum)
        {
            XCBuildSceneManager buildScene = EFCamera.instance.buildSceneManager;
            buildScene.ChangeResource(Resource.RESOURCE_Diamond, -gemNum, EFUtility.EXR(resource));
            buildScene.ChangeResource(resource, resourceNum, true);

            switch (mEventType)
            {
                case GemEventType.FindOpponent:
                    FindOpponent();
                    break;
            }
        }
        else
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.SCM_NOTENOUGHDIOMAND);
        }

        XCGameManager.instance.gemPrompUI.OnClickClose();
    }
}
