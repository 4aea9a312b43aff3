using System;
using System.Collections;
using System.Collections.Generic;
using EZProtocol;
using UnityEngine;
using Xunit;

// Heroes from the Player's start (signed in, in the home base): the hero screens, heroes and their
// skills in battle, the PvP line-up, skills and hero positions kept at the server.
public class HeroTests
{
    static int sPhones;
    readonly GameServerPlayer me;
    const EFObjectID Hero1 = (EFObjectID)601;

    public HeroTests()
    {
        me = NewPlayer("Hero", ++sPhones, 2);
    }

    // A returning player past the tutorial whose base holds a shrine of that level (heroes need one), on a
    // phone of its own.
    internal static GameServerPlayer NewPlayer(string name, int phone, int shrine)
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
        Host.Reset(false);
        XCPlayerManager.instance.Reset();
        SystemInfo.deviceUniqueIdentifier = name.ToLower() + "-phone-" + phone;
        lock (GameServer.Sync)
        {
            GameServerPlayer p = new GameServerPlayer { Uid = name.ToLower() + "-" + phone, DeviceId = "sdk" + SystemInfo.deviceUniqueIdentifier, Tutorial = -1, Nickname = name + phone };
            p.AddStartingBase(GameServer.Now - 86400);
            p.Buildings.Add(new Dictionary<string, object>
            {
                { "build_id", 9 }, { "object_id", 16 }, { "pos", 28 * MapPos.MACRO_SIZE + 28 }, { "level", shrine }, { "upgrade_end", 0L }, { "collect_time", GameServer.Now },
            });
            GameServer.Players[p.Uid] = p;
            return p;
        }
    }

    static void Home()
    {
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
    }

    static MePlayerData Player { get { return XCPlayerManager.instance.Player; } }

    // The home screen's army button opens the army overview (the scene's ViewUI in the army window).
    static ViewUI ArmyOverview()
    {
        Touches.Press(XCGameManager.instance.buildUI, "ArmyButton");
        Assert.True(ArmyUI.instance.gameObject.activeSelf);
        return ArmyUI.instance.GetComponentInChildren<ViewUI>();
    }

    // The overview's hero button opens the heroes window (a shrine stands in the base).
    static void OpenHeroes()
    {
        ArmyOverview().SendMessage("OnHeroConfigClick");
        Assert.True(HeroUI.instance.gameObject.activeSelf);
    }

    // Soul items as a reply's loot brings them: at the server and in the bag.
    void GiveSouls(string guid, string code, int stack)
    {
        Hashtable loot = new Hashtable { { "item_guid", guid }, { "item_code", code }, { "stack", stack }, { "level", 1 }, { "position", -1 } };
        lock (GameServer.Sync)
        {
            me.Items.Add(new Dictionary<string, object> { { "item_guid", guid }, { "item_code", code }, { "stack", stack }, { "level", 1 }, { "position", -1 } });
        }
        XCItemDataManager.CollectLoots(new ArrayList { loot });
    }

    static HeroIcon Icon(EFObjectID id)
    {
        foreach (HeroIcon icon in HeroUI.instance.m_IconGrid.GetComponentsInChildren<HeroIcon>(true))
        {
            if ((EFObjectID)typeof(HeroIcon).GetField("mObjectID", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(icon) == id)
                return icon;
        }
        return null;
    }

    // A wounded hero's card counts its recovery down; a press offers the rest of it for gems, which heals it.
    [Fact]
    public void AWoundedHeroRecoversForGems()
    {
        lock (GameServer.Sync)
        {
            me.Gem = 100;
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 1 }, { "star", 1 }, { "hp", 450 }, { "recover_start_time", GameServer.Now } });
        }
        Home();
        OpenHeroes();
        HeroIcon icon = Icon(Hero1);
        Host.Frame();
        HeroState state = HeroUI.GetHeroState(Player.heroDict[Hero1]);
        Assert.False(state.isHealth);
        Assert.Equal(EFUtility.ConvertToString(state.recoverTime), icon.lblTime.text);
        Assert.Equal(1 - state.ratio, icon.mask.fillAmount, 2);

        icon.SendMessage("Press");
        GemPromptBox box = XCGameManager.instance.gemPrompUI;
        int gems = int.Parse(box.m_GemCount.text);
        Assert.True(gems > 0);
        box.SendMessage("OnClickConfirm");
        Assert.Equal(900, (int)Player.heroDict[Hero1].hp);
        Assert.Equal(100 - gems, Player.GetGem());
        Assert.True(HeroUI.GetHeroState(Player.heroDict[Hero1]).isHealth);
        Host.Frame();
        Assert.Equal("", Icon(Hero1).lblTime.text);
    }

    // With recovery potions in the bag (the server's, from the start) a wounded hero's card opens the recovery
    // panel: its button shows the potions the wound takes and those held, its time counts down; the gems button
    // goes on to the gem prompt. The potion button spends the potions the wound takes: the hero is healed, the
    // server takes them from the bag and keeps the healed hero.
    [Fact]
    public void AWoundedHeroWithPotionsOpensTheRecoveryPanelWhichCountsDownAndSpendsThem()
    {
        lock (GameServer.Sync)
        {
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 1 }, { "star", 1 }, { "hp", 450 }, { "recover_start_time", GameServer.Now } });
            me.Items.Add(new Dictionary<string, object> { { "item_guid", "potion" }, { "item_code", "5000001" }, { "stack", 20 }, { "level", 1 }, { "position", -1 } });
        }
        Home();
        OpenHeroes();
        HeroRecoverUI panel = HeroUI.instance.recoverUI;
        Assert.False(panel.gameObject.activeSelf);
        Icon(Hero1).SendMessage("Press");
        Assert.True(panel.gameObject.activeSelf);
        HeroRecoverButton button = Assert.Single(panel.btnSpeedUps);
        Assert.Equal("20", button.m_Have.text);
        Assert.Equal(EFUtility.ConvertTrainTimeToGem(HeroUI.GetHeroState(Player.heroDict[Hero1]).recoverTime).ToString(), button.m_Need.text);
        Host.RunSeconds(1.5f);
        string first = panel.mLeftTime.text;
        Host.RunSeconds(2f);
        // The states and the panel's time are refreshed once a second each: at most two seconds behind.
        int left = HeroUI.GetHeroState(Player.heroDict[Hero1]).recoverTime;
        Assert.Contains(panel.mLeftTime.text, new List<string> { EFUtility.ConvertToString(left), EFUtility.ConvertToString(left + 1), EFUtility.ConvertToString(left + 2) });
        Assert.NotEqual(first, panel.mLeftTime.text);
        panel.SendMessage("OnClickUseDiamond");
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(XCGameManager.instance.gemPrompUI.gameObject.activeSelf);

        Icon(Hero1).SendMessage("Press");
        int need = EFUtility.ConvertTrainTimeToGem(HeroUI.GetHeroState(Player.heroDict[Hero1]).recoverTime);
        button.SendMessage("OnClick");
        Assert.True(Host.RunUntil(() => !panel.gameObject.activeSelf, 3000));
        Assert.True(HeroUI.GetHeroState(Player.heroDict[Hero1]).isHealth);
        Assert.Equal(900, (int)Player.heroDict[Hero1].hp);
        Assert.Equal(20 - need, XCItemDataManager.Instance.GetBloodItemAllCount());
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return Convert.ToInt32(me.Heroes[0]["hp"]) == 900; }, 600));
        lock (GameServer.Sync)
            Assert.Equal(20 - need, Convert.ToInt32(me.Items[0]["stack"]));
    }

    // What a hero wears, as the server holds it from the start: the hero page (from the army overview) adds it to
    // the hero's values on a model dressed in it; the home screen's bag (the enhancement window) has a slot for the
    // hero, which lists its equipment; in battle the hero is dressed in it, and the battle ends into its result.
    [Fact]
    public void AHerosEquipmentShowsOnItsPageInTheBagAndOnItInBattle()
    {
        Dictionary<string, object> helmet = new Dictionary<string, object> { { "item_guid", "helmet" }, { "item_code", "1010001" }, { "stack", 1 }, { "level", 10 }, { "position", 0 } };
        lock (GameServer.Sync)
        {
            me.Items.Add(helmet);
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 1 }, { "star", 2 }, { "hp", 900 }, { "slot_attack_index", 1 }, { "equipment_list", new List<object> { helmet } } });
        }
        Home();
        OpenHeroes();
        Icon(Hero1).SendMessage("Press");
        Assert.Equal("+240", HeroUI.instance.m_InfoUI.hpAppend.text);
        Assert.True(HeroUI.instance.m_HeroModel.Find("c_head_IceHelmet").gameObject.activeSelf);
        Assert.False(HeroUI.instance.m_HeroModel.Find("c_head_default").gameObject.activeSelf);

        Touches.Press(XCGameManager.instance.buildUI, "BagButton");
        UIEnhancement window = UIEnhancement.sInstance;
        Assert.True(window.gameObject.activeInHierarchy);
        HeroEnhanceSlot slot = window.m_HeroSlots[0];
        Assert.Equal(Hero1, slot.mObjectID);
        Assert.Equal("601F", slot.icon.spriteName);
        Assert.Equal(EFUtility.GetHeroColor(2), slot.heroBG.spriteName);
        Assert.True(slot.fightRoot.activeSelf);
        Assert.Equal(EFObjectID.ID_None, window.m_HeroSlots[1].mObjectID);
        slot.SendMessage("OnHeroSelectClick");
        Assert.Equal(COCLocalization.L.GetString("ITEM_IceHelmet") + " +10", window.m_Equipment.text);

        Transform avatar = AttackWithHero().transform.Find("Root/Avatar");
        Assert.True(avatar.Find("c_head_IceHelmet").gameObject.activeSelf);
        Assert.False(avatar.Find("c_head_default").gameObject.activeSelf);
        Assert.True(avatar.Find("c_body_default").gameObject.activeSelf);
        Assert.False(avatar.Find("c_body_IceArmor").gameObject.activeSelf);
        XCGameManager.instance.battleUI.OnBattleEndClick();
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Assert.True(Host.RunUntil(() => ResultUI.instance.gameObject.activeSelf, 3000));
        ResultUI.instance.OnReturnHomeClick();
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && !EFGameManager.instance.isLock, 3000));

        // A level-5 helmet read from a mail is a stack of its own: it does not join the one the hero wears.
        lock (GameServer.Sync)
            me.Messages.Add(new Dictionary<string, object>
            {
                { "msg_type", 2 }, { "msg_guid", "m1" }, { "sent_ts", GameServer.Now }, { "content", "Helmet" },
                { "items", new List<object> { new Dictionary<string, object> { { "item_guid", "helmet-2" }, { "item_code", "1010001" }, { "stack", 1 }, { "level", 5 }, { "position", -1 } } } },
            });
        Touches.Press(XCGameManager.instance.buildUI, "MailButton");
        MailCardUI card = null;
        Assert.True(Host.RunUntil(() => (card = EmpireAndRankUI.instance.m_InboxGrid.GetComponentInChildren<MailCardUI>()) != null, 3000));
        card.SendMessage("OnReadClick");
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.mails.Count == 0, 3000));
        Assert.Equal(new[] { "helmet 1 10", "helmet-2 1 5" }, XCItemDataManager.Instance.SelfData.items.ConvertAll(i => i.item_guid + " " + i.stack + " " + i.level));
        lock (GameServer.Sync)
            Assert.Equal(1, Convert.ToInt32(me.Items[0]["stack"]));
    }

    // The souls come in two mails, read in the inbox: they join one stack, which the unlock spends.
    [Fact]
    public void HeroScreensUnlockAHeroWithSoulsAssignItAndShowItsPage()
    {
        lock (GameServer.Sync)
        {
            for (int i = 1; i <= 2; i++)
                me.Messages.Add(new Dictionary<string, object>
                {
                    { "msg_type", 2 }, { "msg_guid", "m" + i }, { "sent_ts", GameServer.Now - i }, { "content", "Souls" },
                    { "items", new List<object> { new Dictionary<string, object> { { "item_guid", "soul-" + i }, { "item_code", "4000601" }, { "stack", 6 }, { "level", 1 }, { "position", -1 } } } },
                });
        }
        Home();
        Touches.Press(XCGameManager.instance.buildUI, "MailButton");
        for (int left = 1; left >= 0; left--)
        {
            MailCardUI card = null;
            Assert.True(Host.RunUntil(() => (card = EmpireAndRankUI.instance.m_InboxGrid.GetComponentInChildren<MailCardUI>()) != null, 3000));
            card.SendMessage("OnReadClick");
            Assert.True(Host.RunUntil(() => XCPlayerManager.instance.mails.Count == left, 3000));
        }
        Assert.Equal(12, XCItemDataManager.Instance.GetItemCount("4000601"));
        OpenHeroes();
        HeroIcon icon = Icon(Hero1);
        Assert.True(icon.lblLevelRequireOk.gameObject.activeSelf);
        icon.SendMessage("Press");
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Assert.True(Host.RunUntil(() => Player.heroDict.ContainsKey(Hero1), 3000));
        Assert.Equal(2, XCItemDataManager.Instance.GetItemCount("4000601"));
        lock (GameServer.Sync)
        {
            Assert.Single(me.Heroes);
            Assert.Equal(2, Convert.ToInt32(me.Items[0]["stack"]));
        }
        icon = Icon(Hero1);
        icon.SendMessage("OnClickAttack");
        icon.SendMessage("OnClickDefence");
        Assert.Equal(1, Player.heroDict[Hero1].slotAttackIndex);
        Assert.Equal(1, Player.heroDict[Hero1].slotIndex);
        Assert.True(icon.goUnFight.activeSelf);

        // A healthy hero's card opens its page: base values of level 1, one star, and the GS score.
        icon.SendMessage("Press");
        HeroInfoUI info = HeroUI.instance.m_InfoUI;
        Assert.True(info.gameObject.activeSelf);
        Assert.False(HeroUI.instance.m_ListPanel.activeSelf);
        Assert.Equal("900", info.hp.text);
        Assert.Equal("70", info.damage.text);
        Assert.Equal("92", info.hit.text);
        Assert.NotEqual("", HeroUI.instance.m_GsValue.text);
    }

    static T Send<T>(T msg) where T : WWWMessage
    {
        WorseAgent.PushMessage(msg);
        Assert.True(Host.RunUntil(() => msg.RecvData != null, 3000));
        return msg;
    }

    // Skills set (api.setSkill) are kept at the server, a skill the player does not own is refused; the
    // formation editor's hero positions come from the server (api.getRoleVar hero_list, li) and go back to it.
    [Fact]
    public void SkillsAndFormationHeroPositionsRoundTripThroughTheServer()
    {
        lock (GameServer.Sync)
        {
            me.SkillExp["5000101"] = 30;
            me.SkillExp["5000102"] = 0;
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 602 }, { "level", 3 }, { "slot_index", 1 }, { "slot_attack_index", 0 } });
            me.HeroLayouts[2] = new Dictionary<string, int> { { "602", 1234 } };
            me.MatchMapNo = 2;
        }
        Home();
        Assert.Equal(2, Player.mSkillAvaterData.mSkillAvaterList.Count);
        Player.mSkillAvaterData.mArrangedSkillList.Add("5000102");
        EvtSetSkill set = new EvtSetSkill();
        Assert.True(set.setData());
        Assert.Equal(0, Send(set).getData());
        lock (GameServer.Sync)
            Assert.Equal(new List<string> { "5000102" }, me.SkillUse);

        Player.mSkillAvaterData.mArrangedSkillList.Add("5999999");
        set = new EvtSetSkill();
        set.setData();
        Assert.Equal(-1, Send(set).getData());

        // The line-up window's edit button opens the formation editor on the match layout the server names (2): it places the
        // defending hero where the server keeps it in that layout; with nothing to fight there its timed skill
        // (every 2 s) waits and the hero stands. A hero dragged by the finger past the map's right edge stays on
        // its last column and is saved there with the layout (api.setLayout) on leaving.
        ArmyOverview().SendMessage("OnTriConfigClick");
        Touches.Press(PvPArrangeUI.instance, "FormEditButton");
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_FORMEDIT && !EFGameManager.instance.isLock, 3000));
        Hero hero = Assert.Single(Heroes());
        Assert.Equal(1234, hero.data.leftTopPos);
        Host.RunSeconds(3f);
        Assert.Equal(EFStateID.STATE_Idle, hero.State);
        Touches.Drag(hero.transform.position, EFUtility.MapPosToWorldPos(new MapPos(140, 9), ObjectType.OT_Avatar));
        // The editor's screen holds its return button.
        Touches.Press(XCGameManager.instance.formEditUI.transform, "ReturnButton");
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && !EFGameManager.instance.isLock, 3000));
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return me.HeroLayouts[2]["602"] == 9 * 132 + 131; }, 3000));
    }

    static XCBattleSceneManager Battle()
    {
        return EFCamera.instance.activeSceneManager as XCBattleSceneManager;
    }

    // An attack on another stored player (the only one not shielded) with the hero in its attack slot.
    static Hero AttackWithHero()
    {
        lock (GameServer.Sync)
        {
            foreach (GameServerPlayer p in GameServer.Players.Values)
                p.ShieldEnd = GameServer.Now + 3600;
            GameServerPlayer other = new GameServerPlayer { Uid = "hero-foe-" + sPhones, Nickname = "Foe" + sPhones, ServerId = GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier).ServerId };
            other.AddStartingBase(GameServer.Now);
            other.Buildings.Add(new Dictionary<string, object>
            {
                { "build_id", 9 }, { "object_id", 14 }, { "pos", 21 * MapPos.MACRO_SIZE + 31 }, { "level", 1 }, { "upgrade_end", 0L }, { "collect_time", GameServer.Now },
            });
            GameServer.Players[other.Uid] = other;
        }
        Touches.Press(XCGameManager.instance.buildUI, "BattleButton");
        BattleChooseUI.instance.SendMessage("OnMatchClick");
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Battle && Battle() != null && !EFGameManager.instance.isLock, 3000));
        // The battle's seed is the server's clock: a fixed one makes the hits' chance rolls repeat.
        RandomManager.instance.seed = 7;
        BattleUI hud = XCGameManager.instance.battleUI;
        foreach (SoldierCard_Camp card in hud.m_TroopsGrid.GetComponentsInChildren<SoldierCard_Camp>(true))
        {
            if (card.Id == Hero1)
                hud.OnSoldierCardSelected(card);
        }
        Assert.Equal(Hero1, Battle().curArmyID);
        Touches.TapCell(29, 17);
        List<Hero> heroes = Heroes();
        return heroes.Count > 0 ? heroes[0] : null;
    }

    // The heroes standing in the active scene (units are numbered from AVATAR_UID_MIN).
    static List<Hero> Heroes()
    {
        List<Hero> heroes = new List<Hero>();
        for (int uid = XCSceneManager.AVATAR_UID_MIN; uid < XCSceneManager.AVATAR_UID_MIN + 50; uid++)
        {
            Hero hero = EFCamera.instance.activeSceneManager.GetObjectByUID(uid) as Hero;
            if (hero != null)
                heroes.Add(hero);
        }
        return heroes;
    }

    // The hero deployed in battle is the player's own hero (its HeroData), fights the buildings with critical hits shown as fight tips, and the hits
    // an archer tower lands on it are written back to its HeroData (hit points, recovery start): it is wounded.
    [Fact]
    public void AHeroDeployedInBattleFights()
    {
        lock (GameServer.Sync)
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 1 }, { "star", 1 }, { "hp", 900 }, { "slot_index", 0 }, { "slot_attack_index", 1 } });
        Home();
        Hero hero = AttackWithHero();
        Assert.NotNull(hero);
        Assert.Same(Player.heroDict[Hero1], hero.heroData);
        Assert.True(Host.RunUntil(() => Battle().overallDamageRatio > 0, 5000));
        Assert.True(Host.RunUntil(() => Player.heroDict[Hero1].hp < 900, 5000));
        // Its critical hits (rolled on its own random stream) show fight tips over it.
        Assert.True(Host.RunUntil(() => hero.GetComponent<HeroFightTips>() != null, 5000));
        Assert.True(Player.heroDict[Hero1].IsDirty);
        // Wounded: the hero screens count its recovery down.
        HeroState state = HeroUI.GetHeroState(Player.heroDict[Hero1]);
        Assert.False(state.isHealth);
        Assert.True(state.recoverTime > 0);
    }

    // The PvP line-up: heroes dropped on formation places, places swapped, the formation cycled with its bonus,
    // a place emptied on the check area; a hero already placed is refused another place; the PvP battle takes the line-up.
    [Fact]
    public void PvPLineUpPlacesSwapsCyclesTheFormationAndRemoves()
    {
        lock (GameServer.Sync)
        {
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 2 }, { "star", 1 }, { "hp", 900 } });
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 602 }, { "level", 1 }, { "star", 1 }, { "hp", 900 } });
        }
        Home();
        HeroData ann = Player.heroDict[Hero1], bob = Player.heroDict[(EFObjectID)602];
        // The army overview's line-up button opens the window: its places, and a card for each hero.
        ArmyOverview().SendMessage("OnTriConfigClick");
        PvPArrangeUI window = PvPArrangeUI.instance;
        Assert.True(window.gameObject.activeSelf);
        PvPHeroArrange panel = window.m_Arrange;
        HeroPvPArrange first = window.m_Places[0], second = window.m_Places[1];
        Assert.Equal("0", panel.m_PlacedCount.text);
        HeroPvPSlot annCard = null, bobCard = null;
        foreach (HeroPvPSlot card in window.m_CardGrid.GetComponentsInChildren<HeroPvPSlot>())
        {
            if (card.mHero == ann)
                annCard = card;
            else if (card.mHero == bob)
                bobCard = card;
        }

        first.SendMessage("OnDrop", annCard.gameObject);
        Assert.Equal(0, ann.PvPPos);
        Assert.Equal("1", panel.m_PlacedCount.text);
        Assert.True(panel.m_BtnFight.activeSelf);
        Assert.Equal("2", first.lblLevel.text);
        second.SendMessage("OnDrop", annCard.gameObject);
        Assert.Same(ann, first.mHero);
        AssertTip(COCLocalization.L.IBT_PVP_FightTips);
        second.SendMessage("OnDrop", bobCard.gameObject);

        second.SendMessage("OnDrop", first.gameObject);
        Assert.Equal(1, ann.PvPPos);
        Assert.Equal(0, bob.PvPPos);
        second.SendMessage("OnClick");
        Assert.Equal(1, ann.PvPFormID);
        Assert.Equal(COCLocalization.L.GetString("IBT_Circle"), second.lblForm.text);
        for (int i = 1; i < PvPPredefinedData.Instance.pvpForm.Length; i++)
            second.SendMessage("OnClick");
        Assert.Equal(0, ann.PvPFormID);
        Assert.Equal(COCLocalization.L.IBT_LifeUp + Mathf.RoundToInt((Shrine.GetPvpAddtionalEffect() + 0.1f) * 100f) + "%", second.lblFormDesp.text);

        window.GetComponentInChildren<HeroPvPCheckArea>().SendMessage("OnDrop", second.gameObject);
        Assert.Equal(-1, ann.PvPPos);
        Assert.Null(second.mHero);
        Assert.Equal("1", panel.m_PlacedCount.text);
        // The changed heroes are saved with the next command call.
        object annPos = null, bobPos = null;
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return me.Heroes[0].TryGetValue("pvp_pos", out annPos) & me.Heroes[1].TryGetValue("pvp_pos", out bobPos); }, 600));
        Assert.Equal(-1, Convert.ToInt32(annPos));
        Assert.Equal(0, Convert.ToInt32(bobPos));

        // The PvP battle takes the line-up: only the placed hero enters the hero fight, on its side.
        FightInArena();
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_PVP && !EFGameManager.instance.isLock, 3000));
        Assert.True(Host.RunUntil(() => Heroes().Count > 0, 3000));
        Hero fighter = Assert.Single(Heroes());
        Assert.Equal((EFObjectID)602, fighter.objectID);
        Assert.True(fighter.friend);
        Assert.Equal(0, fighter.PVPStartPos);
    }

    // A hero fight shows its cut-ins: a hero's skill stops time and shows the hero and the skill on its
    // side; the end of the banner's tween lets time run again and the screen closes after its wait. A
    // fallen foe shows on the other side.
    [Fact]
    public void AHeroFightShowsTheSkillAndFallCutIns()
    {
        lock (GameServer.Sync)
        {
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 602 }, { "level", 3 }, { "star", 1 }, { "hp", 2000 }, { "pvp_pos", 0 } });
        }
        Home();
        FightInArena(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 1 }, { "star", 1 }, { "hp", 900 }, { "pvp_pos", 0 } });
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_PVP && Heroes().Count == 2, 3000));
        CutScreenUI cut = XCGameManager.instance.cutScreenUI;
        Assert.True(Host.RunUntil(() => cut.inCutInEffect, 3000));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Host.RunUntil(() => cut.heroL.gameObject.activeSelf, 100));
        Assert.Equal("602F", cut.heroL.spriteName);
        Assert.Equal("CS_ShockWave", cut.skillL.spriteName);
        Assert.True(Host.RunUntil(() => Time.timeScale == 1f, 100));
        Assert.False(cut.heroL.gameObject.activeSelf);
        Assert.True(Host.RunUntil(() => !cut.gameObject.activeSelf && !cut.inCutInEffect, 100));

        // No more skills (each would show its own cut-in): a fall while one shows is dropped.
        Assert.Single(Heroes(), h => h.friend).GetComponent<TimeTrigger>().interval = 1000f;
        Assert.True(Host.RunUntil(() => cut.inCutInEffect, 3000));
        Assert.Equal("601F", cut.heroR.spriteName);
        Assert.Equal("CS_Defeat", cut.skillR.spriteName);
        Assert.True(Host.RunUntil(() => !cut.gameObject.activeSelf && Time.timeScale == 1f, 200));
    }

    // The fight against a foe with these heroes, started in the arena: the foe ranked next to the player
    // (the challenge finds the players ranked nearest), his row among the opponents pressed.
    void FightInArena(params Dictionary<string, object>[] heroes)
    {
        GameServerPlayer foe = new GameServerPlayer { Uid = "hero-foe-" + sPhones, Nickname = "Foe" + sPhones, ColosseoScore = 2 };
        lock (GameServer.Sync)
        {
            foe.AddStartingBase(GameServer.Now);
            foe.Heroes.AddRange(heroes);
            GameServer.Players[foe.Uid] = foe;
            me.ColosseoScore = 1;
        }
        UnionTests.OpenArena();
        UnionTests.PressOpponent(foe.Uid);
    }

    static void AssertTip(string text)
    {
        Assert.True(Host.RunUntil(() => EFGlobal.instance.popupTips.m_Label.text == text, 3000), "tip: " + EFGlobal.instance.popupTips.m_Label.text);
    }

    static int Unlock(EFObjectID id, string guid)
    {
        EmpireForce.EvtUnlockHero msg = new EmpireForce.EvtUnlockHero(id, guid, null);
        WorseAgent.PushMessage(msg);
        Assert.True(Host.RunUntil(() => msg.RecvData != null, 3000));
        return Convert.ToInt32(msg.RecvData["code"]);
    }

    // Unlock refusals at the server (too few souls, another hero's souls, a hero owned) and at the card (a
    // tip, nothing sent); the shrine's level caps the attack heroes.
    [Fact]
    public void UnlockIsRefusedWithoutTheSoulsAndTheShrineCapsTheAttackers()
    {
        lock (GameServer.Sync)
        {
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 602 }, { "level", 1 }, { "star", 1 }, { "hp", 900 }, { "slot_attack_index", 1 } });
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 603 }, { "level", 1 }, { "star", 1 }, { "hp", 900 }, { "slot_attack_index", 2 } });
        }
        Home();
        GiveSouls("few", "4000601", 9);
        GiveSouls("other", "4000604", 30);
        Assert.Equal(-2, Unlock(Hero1, "few"));
        Assert.Equal(-1, Unlock(Hero1, "other"));
        Assert.Equal(0, Unlock((EFObjectID)604, "other"));
        Assert.Equal(-3, Unlock((EFObjectID)604, "other"));
        Assert.False(Player.heroDict.ContainsKey(Hero1));
        lock (GameServer.Sync)
            Assert.Equal(3, me.Heroes.Count);

        OpenHeroes();
        Icon(Hero1).SendMessage("Press");
        AssertTip(string.Format(COCLocalization.L.HM_SoulLimit, 10));
        Icon((EFObjectID)604).SendMessage("OnClickAttack");
        Assert.Equal(0, Player.heroDict[(EFObjectID)604].slotAttackIndex);
        AssertTip(COCLocalization.L.HM_MaxHeros);
        Icon((EFObjectID)602).SendMessage("OnClickUnAttack");
        Icon((EFObjectID)604).SendMessage("OnClickAttack");
        Assert.Equal(1, Player.heroDict[(EFObjectID)604].slotAttackIndex);
    }
}
