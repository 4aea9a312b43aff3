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

        HeroScreens();
    }

    // The heroes' screens: the heroes window (hidden) with its recovery panel (switched off, with its
    // potion button) and the model of its hero page, dressed; the army window's overview; the bag (the
    // enhancement window with a slot per hero) that the home screen opens; the PvP line-up window's
    // places and check area.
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
