// Stands in for the scenes of the Unity project (not written): creates what the boot scene, the
// "Game" scene and the "Reset" scene hold, as the Unity player would on loading them. The Player and
// the tests build the game through this same code.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
    // The managers and screens the "Game" scene holds, one root object each.
    static readonly Type[] sGameScene = new Type[]
    {
        typeof(EFGameManager), typeof(XCGameManager), typeof(EFCamera), typeof(XCMusicManager),
        typeof(XCEffectManager), typeof(XCBuildingAreaManager), typeof(XCReplayManager), typeof(ProcessingMask),
        typeof(CloudFadeUI), typeof(InputNameUI), typeof(EmpireAndRankUI), typeof(TutWidgetReference),
    };

    // Screens that wake with the "Game" scene (the game finds them by their instance) and are hidden
    // until the game opens them.
    static readonly Type[] sGameSceneHidden = new Type[]
    {
        typeof(AnnounceLog), typeof(DailyTaskUI), typeof(WelfareUI),
        typeof(TournamentUI), typeof(ResultUI), typeof(CityResultUI), typeof(BattleChooseUI),
        typeof(SendGiftUI), typeof(ArmyUI), typeof(PvPArrangeUI),
    };

    /// <summary>
    /// The boot scene: EFGlobal (kept for the whole run) with the shared screens, the splash that
    /// starts the phone SDK, and the processing mask. Later scene loads go through Loaded.
    /// </summary>
    public static void Boot()
    {
        Host.SceneLoaded = Loaded;
        // The dialog is held switched off until something asks.
        GameObject global = Host.CreateSceneObject("EFGlobal", false, typeof(EFGlobal));
        global.GetComponent<EFGlobal>().dialogUI.gameObject.SetActive(false);
        global.SetActive(true);
        Host.CreateSceneObject("ProcessingMask", typeof(ProcessingMask));
        Host.CreateSceneObject("SplashScreen", typeof(SplashScreen));
    }

    /// <summary>
    /// Signed in, the "Game" scene open and the home base's load chain done.
    /// </summary>
    public static bool InHomeBase()
    {
        return XCGameManager.instance != null && EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete;
    }

    public static void Loaded(string name)
    {
        Debug.Log("Scene " + name + " loaded");
        if (name == EFGlobal.GameSceneName)
            Game();
        else if (name == EFGlobal.ResetSceneName)
            Host.CreateSceneObject("SplashScreen", typeof(SplashScreen));
    }

    static void Game()
    {
        for (int i = 0; i < sGameScene.Length; i++)
        {
            if (sGameScene[i] == typeof(XCGameManager))
            {
                // Its battle and replay screens are children the scene holds switched off: their
                // OnEnable sets up a battle.
                GameObject go = Host.CreateSceneObject("XCGameManager", false, typeof(XCGameManager));
                XCGameManager gm = go.GetComponent<XCGameManager>();
                gm.battleUI.gameObject.SetActive(false);
                gm.cityBattleUI.gameObject.SetActive(false);
                // The city battle's defence bar, deeper than the blank parts reach, as the scene wires it.
                UISlider bar = gm.cityBattleUI.HPBar;
                bar.foreground = new GameObject("Foreground", typeof(UISprite)).GetComponent<UISprite>();
                bar.foreground.transform.parent = bar.transform;
                gm.ReplayUI.gameObject.SetActive(false);
                // The hero fight's cut-in: each side's banner slides in, and the end of its tween
                // tells the screen (NGUI's callWhenFinished).
                CutScreenUI cut = gm.cutScreenUI;
                cut.tweensL = new UITweener[] { CutInTween(cut, cut.bannerL) };
                cut.tweensR = new UITweener[] { CutInTween(cut, cut.bannerR) };
                cut.gameObject.SetActive(false);
                // The fast battle log screen, shown after sign-in, closed by the player.
                Object.Destroy(gm.FastLogUI);
                gm.FastLogUI = Host.CreateSceneObject("FastLogUI", false, typeof(CityBattleLog));
                gm.FastLogUI.transform.SetParent(go.transform, false);
                // Its rows are copies of a prefab holding FastLogInfo.
                gm.FastLogUI.GetComponent<CityBattleLog>().FastLogInfoPrefab.AddComponent<FastLogInfo>();
                go.SetActive(true);
                continue;
            }
            Host.CreateSceneObject(sGameScene[i].Name, sGameScene[i]);
        }
        // The chat overlay's camera is an NGUI camera (the city war map raises it).
        XCChatManager chat = Host.CreateSceneObject("XCChatManager", typeof(XCChatManager)).GetComponent<XCChatManager>();
        chat.m_ChatCamera.gameObject.AddComponent<UICamera>();

        for (int i = 0; i < sGameSceneHidden.Length; i++)
            Host.CreateSceneObject(sGameSceneHidden[i].Name, sGameSceneHidden[i]).SetActive(false);

        // The hero prefabs' parts, from the hero data.
        foreach (HeroBasePredefinedData hero in EFUtility.GetHeroPreData().heroes)
            HeroPrefab(hero);

        // The hero fight's result screen shows three stars, each coming up in half a second.
        CW2ResultUI result = (CW2ResultUI)Resources.Load("UI/CW2ResultUIRoot", typeof(CW2ResultUI));
        result.m_ArrSprStar = new UISprite[3];
        for (int i = 0; i < 3; i++)
            result.m_ArrSprStar[i] = Prefabs.AddPart(result.gameObject, "Star" + i, typeof(UISprite)).GetComponent<UISprite>();
        result.m_AnimationDuration = 0.5f;
        result.m_StarAnimation = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        // The faction window's card templates.
        CW2TaskMain tasks = ((CW2RankAndTaskUI)Resources.Load("UI/CW2RankAndTaskUIRoot", typeof(CW2RankAndTaskUI))).m_TaskMain;
        tasks.prefabForceTask = Prefabs.AddPart(tasks.gameObject, "ForceTaskCard", typeof(CW2ForceTaskCard));
        tasks.prefabForceRank = Prefabs.AddPart(tasks.gameObject, "ForceRankCard", typeof(ForceRankCard));

        // The city war map is a switched-off child of the battle choice window, with its own
        // cards and panels as the scene wires them.
        BattleChooseUI choose = BattleChooseUI.instance;
        GameObject cityWar = Host.CreateSceneObject("CW2CityManager", false, typeof(CW2CityManager));
        cityWar.transform.parent = choose.transform;
        Object.Destroy(choose.m_CityWar2Root.gameObject);
        choose.m_CityWar2Root = cityWar.GetComponent<CW2CityManager>();
        // Its map is a clipped panel that can be dragged.
        choose.m_CityWar2Root.m_CityWarPanel.gameObject.AddComponent<UIPanel>();
        choose.m_CityWar2Root.m_CityWarPanel.gameObject.AddComponent<UIDraggablePanel>();
        // Its list's arena entry.
        Button(choose.m_ChoosePanel.transform, "ArenaButton", choose, "OnArenaClick");

        BattleStars(XCGameManager.instance);
        BuildingAnimations();
        HomeBase(XCGameManager.instance);
        CityWarButtons(choose.m_CityWar2Root);
        BuildingMenu(XCGameManager.instance.commomUI);
        EventScreens();
        HeroScreens();
    }

    // The battle's stars, three on each screen that shows them: the damage stars of the battle HUD,
    // the replay's and the city battle's, with the star that zooms, shines and fades over each one
    // won; the result screen's, and those of the inbox's report card and the challenge-log card.
    static void BattleStars(XCGameManager gm)
    {
        foreach (BattleUI hud in new BattleUI[] { gm.battleUI, gm.ReplayUI, gm.cityBattleUI })
        {
            hud.m_OverallDamageStars = Stars(hud);
            BattleStarAnimation anim = hud.m_BattleStarAnimation;
            anim.mBattleUI = hud;
            anim.m_Star = Sprite(anim, "Star");
            anim.m_Shine = Sprite(anim, "Shine");
            anim.m_Shine2 = Sprite(anim, "Shine2");
            anim.m_ZoomCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            anim.m_ZoomDuration = 0.3f;
            anim.m_ShineCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.5f, 1f), new Keyframe(1f, 0f));
            anim.m_ShineOffset = 0.2f;
            anim.m_ShineDuration = 0.4f;
            anim.m_FadeCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
            anim.m_FadeOffset = 0.5f;
            anim.m_FadeDuration = 0.3f;
        }
        ResultUI.instance.m_Stars = Array.ConvertAll(Stars(ResultUI.instance), s => s.gameObject);
        EmpireAndRankUI inbox = EmpireAndRankUI.instance;
        inbox.m_BattleLogCardPrefab.stars = Array.ConvertAll(Stars(inbox.m_BattleLogCardPrefab), s => s.gameObject);
        // The report card drags its list.
        inbox.m_BattleLogCardPrefab.gameObject.AddComponent<UIDragPanelContents>();
        inbox.m_ChallengeLogCardPrefab.mStar = Stars(inbox.m_ChallengeLogCardPrefab);
    }

    static UISprite[] Stars(Component holder)
    {
        return new UISprite[] { Sprite(holder, "Star0"), Sprite(holder, "Star1"), Sprite(holder, "Star2") };
    }

    static UISprite Sprite(Component holder, string name)
    {
        GameObject part = new GameObject(name, typeof(UISprite));
        part.transform.SetParent(holder.transform, false);
        return part.GetComponent<UISprite>();
    }

    // The building prefabs' animation parts: the gold mine's work sprite, the archer tower's timing,
    // the ballista's animation control (its clips) and its fireballs (two points, two balls); the
    // spells' prefabs hold the falling stone ("M") and the frost overlay ("GEff").
    static void BuildingAnimations()
    {
        XCBattleSceneManager battle = EFCamera.instance.battleSceneManager;
        Prefabs.AddPart(battle.m_Meteor.gameObject, "M");
        Prefabs.AddPart(battle.m_Frozen.gameObject, "GEff", typeof(Renderer));
        Prefabs.AddPart(((Component)Resources.Load("Objects/BID_GoldMine", typeof(ResourceCollector))).gameObject, "Anim", typeof(MineAnim));
        Prefabs.AddPart(((Component)Resources.Load("Objects/14", typeof(EFBuilding))).gameObject, "Anim", typeof(TowerAnim));
        GameObject ballista = ((Component)Resources.Load("Objects/15", typeof(EFBuilding))).gameObject;
        GameObject anim = Prefabs.AddPart(ballista, "Anim", typeof(tk2dAnimatedSprite), typeof(AttackAnim), typeof(AnimControl), typeof(BallistaAnim));
        AnimControl control = anim.GetComponent<AnimControl>();
        control.animStatus = new AnimationStat[] { new AnimationStat { Idle = "idle", Walk = "idle", Attack1 = "attack", StandBy = "idle" } };
        BallistaAnim tower = anim.GetComponent<BallistaAnim>();
        if (tower.attackAnimControl != control)
        {
            // In place of the blank parts the fields had.
            Object.DestroyImmediate(tower.attackAnimControl.gameObject);
            Object.DestroyImmediate(control.attackAnim.gameObject);
            control.attackAnim = anim.GetComponent<AttackAnim>();
            tower.attackAnimControl = control;
        }
        FireballManager balls = Prefabs.AddPart(ballista, "Fire", typeof(FireballManager)).GetComponent<FireballManager>();
        balls.firePoints = new Transform[] { Prefabs.AddPart(balls.gameObject, "P1").transform, Prefabs.AddPart(balls.gameObject, "P2").transform };
        balls.fireballs = new Rigidbody[2];
        for (int i = 0; i < 2; i++)
        {
            balls.fireballs[i] = Prefabs.AddPart(balls.gameObject, "B" + (i + 1), typeof(Rigidbody)).GetComponent<Rigidbody>();
            Prefabs.AddPart(balls.fireballs[i].gameObject, "Trail", typeof(ParticleSystem));
        }
        balls.interval = 0.5f;
        balls.delayRange = new Vector2(0.1f, 0.2f);
        balls.force = 10f;
    }

    // The home base's view and HUD: the camera looks straight down on the middle of the map; the
    // HUD holds its buttons (army, battle, options, mail, welfare, daily events, bag) and the
    // resource bar with the gem count, the bars over buildings their parts; the tutorial's root (its
    // tips) and the windows the game opens itself wait hidden; the options window shows a flag per
    // language.
    static void HomeBase(XCGameManager gm)
    {
        // The worlds the camera shows are roots of the scene, not parts that move with the camera.
        EFCamera cam = EFCamera.instance;
        foreach (XCSceneManager world in new XCSceneManager[] { cam.buildSceneManager, cam.battleSceneManager, cam.replaySceneManager, cam.pvpSceneManager, cam.friendSceneManager })
            world.transform.SetParent(null, true);
        EFCamera.instance.transform.position = new Vector3(MapPos.MACRO_SIZE * 0.5f, 20f, MapPos.MACRO_SIZE * 0.5f);
        EFCamera.instance.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        Prefabs.AddPart(gm.commomUI.gameObject, "ResourceBar", typeof(UpdateResource));
        // The HUD's buttons that open the home screens.
        foreach (string name in new string[] { "Army", "Battle", "Option", "Mail", "Welfare", "DailyTask", "Bag" })
            Button(gm.buildUI, name + "Button", gm.buildUI, "On" + name + "Click");
        // The bars over buildings: an upgrade's progress and time, a store's count.
        Prefabs.AddPart("ObjectUI/UpgradeBar", "Progress Bar", typeof(UISlider));
        Prefabs.AddPart("ObjectUI/UpgradeBar", "Time", typeof(UILabel));
        Prefabs.AddPart("ObjectUI/ResourceCount", "Label", typeof(UILabel));
        gm.tutorialRoot.SetActive(false);
        Prefabs.AddPart(gm.tutorialRoot, "", typeof(EmpireForce.TutRoot));
        gm.gemPrompUI.gameObject.SetActive(false);
        EmpireAndRankUI.instance.gameObject.SetActive(false);
        ((OptionUI)Resources.Load("UI/Option", typeof(OptionUI))).spriteName = new string[] { "flag_en", "flag_cn", "flag_hk" };
    }

    // The city war map's faction choice holds a button for each faction; the leave button sends
    // its click to the map.
    static void CityWarButtons(CW2CityManager map)
    {
        for (int power = 1; power <= 3; power++)
        {
            CW2ForceButton button = Prefabs.AddPart(map.cityWarSelect, "Force" + power, typeof(CW2ForceButton)).GetComponent<CW2ForceButton>();
            button.m_ForceID = EFUtility.ConvertServerForce(power);
        }
        map.btnLeftBattle.m_Target = map.gameObject;
        map.btnLeftBattle.m_FunctionName = "OnLeftClick";
    }

    // The menu under a selected building: the HUD's buttons (children of its operate grid, sorted by
    // name) and the building's name fading in and out. The training window the train button opens
    // refreshes five times a second; a card held for half a second repeats every tenth of a second.
    static readonly string[] sOperates = new string[]
    {
        "OPERATE_Info", "OPERATE_Upgrade", "OPERATE_SpeedUp", "OPERATE_Cancel", "OPERATE_Collect",
        "OPERATE_Train", "OPERATE_Research", "OPERATE_Remove",
    };

    static void BuildingMenu(CommomUI hud)
    {
        for (int i = 0; i < sOperates.Length; i++)
        {
            GameObject button = new GameObject("Button" + i);
            button.transform.SetParent(hud.m_OperateGrid.transform, false);
            button.AddComponent<BuildingOperate>().type = sOperates[i];
            button.SetActive(false);
        }
        hud.m_BOFlyDeltaValue = 5f;
        hud.m_SelectionName.gameObject.AddComponent<CardFadeEffect>().enabled = false;
        hud.m_SelectionName.gameObject.AddComponent<UpdateObjectNameLabel>();

        TrainingUI training = (TrainingUI)Resources.Load("UI/TrainingUI", typeof(TrainingUI));
        training.m_UpdateInterval = 0.2f;
        training.m_ContinuesTapInterval = 0.1f;
        training.m_ContinuesTapStartInterval = 0.5f;
        // The training window's button that buys the training boost.
        Button(training, "SpeedUpButton", training, "OnSpeedUp");
        // The building speed-up window (the speed-up button opens it) holds one button, paying gems.
        BuildSpeedUpUI speedUp = (BuildSpeedUpUI)Resources.Load("UI/BuildSpeedUpUI", typeof(BuildSpeedUpUI));
        speedUp.btnSpeedUps = new BuildSpeedButton[] { Prefabs.AddPart(speedUp.gameObject, "GemButton", typeof(BuildSpeedButton)).GetComponent<BuildSpeedButton>() };
    }

    // The events screens' card templates (prefabs) and parts: the news card (with its collider),
    // the inbox's mail card and card menu, the achievement card with its three stars in a sorted
    // grid, the welfare reward card, the discount event card's two sub-cards, the welfare and daily
    // events windows' close buttons, the lantern riddle's four answer buttons, and the home
    // screen's online bonus.
    static void EventScreens()
    {
        AnnounceLog.instance.m_CardPrefab = (AnnounceCardUI)Resources.Load("UI/AnnounceCard", typeof(AnnounceCardUI));
        Prefabs.AddPart(AnnounceLog.instance.m_CardPrefab.gameObject, "", typeof(BoxCollider));
        EmpireAndRankUI inbox = EmpireAndRankUI.instance;
        inbox.m_MailCardPrefab = (MailCardUI)Resources.Load("UI/MailCard", typeof(MailCardUI));
        inbox.m_AchievementCardPrefab = (AchievementCardUI)Resources.Load("UI/AchievementCard", typeof(AchievementCardUI));
        inbox.m_AchievementCardPrefab.m_Stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
            inbox.m_AchievementCardPrefab.m_Stars[i] = Prefabs.AddPart(inbox.m_AchievementCardPrefab.gameObject, "Star" + i, typeof(UISprite), typeof(AchievementStarAnimation));
        inbox.m_AchievementGrid.sorted = true;
        Prefabs.AddPart(inbox.m_Popup, "", typeof(EmpirePopupUI));
        WelfareUI.instance.m_RewardCardPrefab = (WelfareItemCard)Resources.Load("UI/WelfareItemCard", typeof(WelfareItemCard));
        Button(WelfareUI.instance, "CloseButton", WelfareUI.instance, "OnCloseClick");
        Button(DailyTaskUI.instance, "CloseButton", DailyTaskUI.instance, "OnCloseClick");
        DailyEventCard discounts = DailyTaskUI.instance.m_DiscountEvents;
        discounts.PrefabCurrent = ((Component)Resources.Load("UI/DailyEventSubCard", typeof(DailyEventSubCard))).gameObject;
        discounts.PrefabNext = ((Component)Resources.Load("UI/DailyEventSubCardS", typeof(DailyEventSubCardS))).gameObject;
        LanternUI lantern = (LanternUI)Resources.Load("UI/LanternUI", typeof(LanternUI));
        lantern.objBtn = new GameObject[4];
        lantern.lblAnswer = new UILabelEx[4];
        for (int i = 0; i < 4; i++)
        {
            lantern.objBtn[i] = Prefabs.AddPart(lantern.gameObject, "Answer" + i, typeof(UILabelEx));
            lantern.lblAnswer[i] = lantern.objBtn[i].GetComponent<UILabelEx>();
        }
        Host.CreateSceneObject("OnlineBonus", typeof(OnlineBonusClick));
    }

    // The heroes' screens: the heroes window (hidden) with its recovery panel (switched off, with its
    // potion button) and the model of its hero page, dressed; the army window's overview; the bag (the
    // enhancement window with a slot per hero) that the home screen opens; the PvP line-up window's
    // places, check area and edit button; the formation editor's return button.
    static void HeroScreens()
    {
        HeroUI heroes = Host.CreateSceneObject("HeroUI", false, typeof(HeroUI)).GetComponent<HeroUI>();
        heroes.m_InfoUI.gameObject.SetActive(false);
        heroes.recoverUI.gameObject.SetActive(false);
        GameObject potion = Host.CreateSceneObject("Potion", typeof(HeroRecoverButton));
        potion.transform.SetParent(heroes.recoverUI.transform, false);
        heroes.recoverUI.btnSpeedUps = new HeroRecoverButton[] { potion.GetComponent<HeroRecoverButton>() };
        Object.Destroy(heroes.m_HeroModel.gameObject);
        heroes.m_HeroModel = Host.CreateSceneObject("HeroModel").transform;
        heroes.m_HeroModel.SetParent(heroes.transform, false);
        Dress(heroes.m_HeroModel.gameObject, "");
        heroes.gameObject.SetActive(true);
        heroes.gameObject.SetActive(false);

        GameObject view = Host.CreateSceneObject("ViewUI", false, typeof(ViewUI));
        view.transform.SetParent(ArmyUI.instance.transform, false);
        view.SetActive(true);

        BuildUI home = XCGameManager.instance.buildUI;
        Object.Destroy(home.bagWindow);
        UIEnhancement bag = Host.CreateSceneObject("UIEnhancement", false, typeof(UIEnhancement)).GetComponent<UIEnhancement>();
        bag.transform.SetParent(home.transform, false);
        home.bagWindow = bag.gameObject;
        bag.m_HeroSlots = new HeroEnhanceSlot[EFUtility.GetHeroPreData().heroes.Length];
        for (int i = 0; i < bag.m_HeroSlots.Length; i++)
        {
            bag.m_HeroSlots[i] = Host.CreateSceneObject("HeroSlot" + i, typeof(HeroEnhanceSlot)).GetComponent<HeroEnhanceSlot>();
            bag.m_HeroSlots[i].transform.SetParent(bag.transform, false);
        }

        PvPArrangeUI lineUp = PvPArrangeUI.instance;
        lineUp.m_Places = new HeroPvPArrange[3];
        for (int i = 0; i < lineUp.m_Places.Length; i++)
        {
            lineUp.m_Places[i] = Host.CreateSceneObject("Place" + i, typeof(HeroPvPArrange)).GetComponent<HeroPvPArrange>();
            lineUp.m_Places[i].transform.SetParent(lineUp.m_Arrange.transform, false);
        }
        Host.CreateSceneObject("CheckArea", typeof(HeroPvPCheckArea)).transform.SetParent(lineUp.transform, false);
        // Its hero card template holds the card alone (a drag is told from a place by its parts).
        Object.Destroy(lineUp.m_CardPrefab.gameObject);
        lineUp.m_CardPrefab = Host.CreateSceneObject("HeroCard", false, typeof(HeroPvPSlot)).GetComponent<HeroPvPSlot>();
        lineUp.m_CardPrefab.transform.SetParent(lineUp.transform, false);
        // The line-up's edit button opens the formation editor, whose screen's return button leaves it.
        Button(lineUp, "FormEditButton", lineUp, "OnFormEditClick");
        Button(XCGameManager.instance.formEditUI.transform, "ReturnButton", XCGameManager.instance, "BattleToBuild");
    }

    // A hero model's dress: its DressSystem, and under avatar a mesh for each piece of equipment the data
    // has, named c_<part>_<piece> as DressSystem finds them (body pieces dress the shoulders too, neck
    // pieces coded 2 are wings), and a default mesh for each part.
    static void Dress(GameObject model, string avatar)
    {
        Prefabs.AddPart(model, "", typeof(DressSystem));
        foreach (EquipmentConfig e in ItemConfigAssets.Instance.equipments)
        {
            string part = e.part == EConfig.Parts.neck && e.item_code[3] == '2' ? "wing" : e.part.ToString();
            foreach (string slot in e.part == EConfig.Parts.body ? new string[] { part, "shoulder" } : new string[] { part })
            {
                Prefabs.AddPart(model, avatar + "c_" + slot + "_" + e.equipName, typeof(Renderer));
                Prefabs.AddPart(model, avatar + "c_" + slot + "_default", typeof(Renderer));
            }
        }
    }

    // A button under holder (a HUD, a window or a card) whose click sends function to target.
    static GameObject Button(Component holder, string name, Component target, string function)
    {
        UIButtonMessage button = Prefabs.AddPart(holder.gameObject, name, typeof(UIButtonMessage)).GetComponent<UIButtonMessage>();
        button.target = target.gameObject;
        button.functionName = function;
        return button.gameObject;
    }

    static UITweener CutInTween(CutScreenUI cut, UISprite banner)
    {
        TweenPosition tween = banner.gameObject.AddComponent<TweenPosition>();
        tween.duration = 0.5f;
        tween.enabled = false;
        tween.eventReceiver = cut.gameObject;
        tween.callWhenFinished = "CutInFinish";
        return tween;
    }

    // A hero's prefab (Objects/<id>, loaded with the hero's class as the scene loads it: Panda's and
    // Spartacus's classes require their skills, Aurora and Tornado) holds its AnimControl (3D, with
    // its Animator) and its dress under Root/Avatar, and on its root, in place of the bare EFSkill,
    // the skill its data names (ShockWave; ChainLightning: ChainLighting; IceBall: ThunderBolt) with
    // the skill's trigger. Only Panda and Spartacus roll chance triggers (their attacks call
    // TriggerCheck): these prefabs would hold a timed trigger (every 2 s, as the skill tests chose).
    // Whirlwind has no skill data: its hero keeps the bare EFSkill.
    static void HeroPrefab(HeroBasePredefinedData data)
    {
        Type type = data.skillID == EFSkillID.Aurora ? typeof(Panda) : data.skillID == EFSkillID.FireStorm ? typeof(Spartacus) : typeof(Hero);
        Hero prefab = (Hero)Resources.Load(XCSceneManager.OBJECT_PREFAB_PATH + data.id, type);
        Prefabs.AddPart(prefab.gameObject, "Root/Avatar", typeof(Animator), typeof(AnimControl)).GetComponent<AnimControl>().Control3D = true;
        Dress(prefab.gameObject, "Root/Avatar/");
        Type skill = data.skillID == EFSkillID.ShockWave ? typeof(ShockWave) : data.skillID == EFSkillID.ChainLightning ? typeof(ChainLighting)
            : data.skillID == EFSkillID.IceBall ? typeof(ThunderBolt) : null;
        EFSkill bare = prefab.GetComponent<EFSkill>();
        if (skill == null || bare.GetType() != typeof(EFSkill))
            return;
        Object.DestroyImmediate(bare);
        Prefabs.AddPart(prefab.gameObject, "", typeof(TimeTrigger), skill);
        prefab.GetComponent<TimeTrigger>().interval = 2f;
        // ThunderBolt's fan sends copies of its ball part.
        ThunderBolt thunder = prefab.GetComponent<ThunderBolt>();
        if (thunder != null)
            thunder.effectMaker.ballPrefab = Prefabs.AddPart(prefab.gameObject, "Thunder", typeof(ThunderBall)).GetComponent<ThunderBall>();
    }
}
