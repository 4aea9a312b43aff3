/*
 * Drives the game's troop and spell training, the training boost and laboratory research end to
 * end against the in-process game server. Each test signs a new device in and rewrites that
 * player's server record under GameServer.Sync. It then boots the game again so the game loads
 * that record, acts through taps and UI messages, and checks both the client and what the server
 * saved. Client changes reach the server only through a save, so Saved asks for one and polls the
 * record. A test that moves the server clock through GameServer.ClockOffset has it put back by
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using EZProtocol;
using Xunit;

// Training troops and spells, the training boost, and research in the laboratory, from the Player's start.
public class TrainingTests : IDisposable
{
    /// <summary>
    /// Counts sign-ins so each one gets its own device id, and with it a new account; being static,
    /// it keeps counting across the test instances xUnit creates.
    /// </summary>
    static int sPhones;
    /// <summary>
    /// The server's record of the signed-in player; the tests read and change it under
    /// GameServer.Sync.
    /// </summary>
    GameServerPlayer mServer;
    /// <summary>
    /// The training window opened last: SignIn sets it to the barracks' window, and tests replace
    /// it when they open another building's.
    /// </summary>
    TrainingUI mUI;

    /// <summary>
    /// Starts the game server and gives the game its URL through EF_SERVER_URL, and sets the
    /// Android stub's login error to 0 and pay error to 1 before any boot.
    /// </summary>
    public TrainingTests()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
    }

    /// <summary>
    /// Sets the clock offset back atomically, so a test that moved the server clock (the research
    /// test adds six hours) leaves the next test on real time.
    /// </summary>
    public void Dispose()
    {
        Interlocked.Exchange(ref GameServer.ClockOffset, 0);
    }

    /// <summary>
    /// Serves as the RunUntil condition after each boot: the home base counts as loaded once the
    /// game manager exists and reports its data complete.
    /// </summary>
    static bool InHome()
    {
        return EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete;
    }

    /// <summary>
    /// Appends a building record in the server's own format; build_id is one past the count, so
    /// with 3 records the new one gets 4.
    /// </summary>
    static void AddBuilding(GameServerPlayer p, int objectId, int level, int x, int y)
    {
        Dictionary<string, object> b = new Dictionary<string, object>();
        b["build_id"] = p.Buildings.Count + 1;
        b["object_id"] = objectId;
        // The cell is packed into one number, e.g. x 10, y 26 gives 26 * MACRO_SIZE + 10.
        b["pos"] = y * MapPos.MACRO_SIZE + x;
        b["level"] = level;
        b["upgrade_end"] = 0L;
        b["collect_time"] = GameServer.Now;
        p.Buildings.Add(b);
    }

    // A new account past the tutorial, whose base the server gives barracks, a rally point, a temple,
    // a laboratory and big storages; then the game is started again on it, and the barracks' menu
    // opens the training window.
    void SignIn(int gems, int gold = 20000)
    {
        Host.Reset(false);
        SystemInfo.deviceUniqueIdentifier = "train-phone-" + (++sPhones);
        Scenes.Boot();
        Assert.True(Host.RunUntil(InHome, 3000));
        mServer = GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier);
        // The record is changed after the first load, so the game sees none of it until Restart
        // boots again on the same device id.
        lock (GameServer.Sync)
        {
            mServer.Tutorial = -1;
            mServer.Nickname = "Trainer";
            mServer.Buildings[0]["level"] = 5;
            mServer.Town = 5;
            AddBuilding(mServer, (int)EFObjectID.BID_Barracks, 2, 10, 26);
            AddBuilding(mServer, (int)EFObjectID.BID_RallyPoint, 1, 20, 28);
            AddBuilding(mServer, (int)EFObjectID.BID_Temple, 1, 26, 26);
            AddBuilding(mServer, (int)EFObjectID.BID_Laboratory, 1, 26, 12);
            AddBuilding(mServer, (int)EFObjectID.BID_GoldStorage, 5, 8, 12);
            AddBuilding(mServer, (int)EFObjectID.BID_Barn, 5, 12, 12);
            mServer.Gold = gold;
            mServer.Oil = 20000;
            mServer.Gem = gems;
        }
        // Restart keeps deviceUniqueIdentifier as it is, so the boot signs into the account just
        // edited.
        Restart();
        mUI = OpenTraining(EFObjectID.BID_Barracks);
    }

    static void Restart()
    {
        Host.Reset(true);
        Scenes.Boot();
        Assert.True(Host.RunUntil(InHome, 3000));
    }

    // Taps a building of the home base and presses a button of the menu shown under it.
    static void Press(EFObjectID building, string operate)
    {
        // Takes the first building with that id; indexing fails if the scene holds none.
        XCBuildSceneManager scene = EFCamera.instance.buildSceneManager;
        EFObject b = scene.GetBuilding(building)[0];
        Touches.Tap(b.transform.position);
        // Waits a second for the building's menu to show before its buttons are looked up.
        Host.RunSeconds(1f);
        // Every operate button whose type matches gets the click; if none matches nothing happens,
        // and the callers' GameObject.Find then finds no window.
        foreach (BuildingOperate button in XCGameManager.instance.commomUI.m_OperateGrid.GetComponentsInChildren<BuildingOperate>())
        {
            if (button.type == operate)
                button.SendMessage("OnClick");
        }
    }

    static TrainingUI OpenTraining(EFObjectID building)
    {
        Press(building, "OPERATE_Train");
        // The window is found by the name of its instantiated clone.
        return GameObject.Find("TrainingUI(Clone)").GetComponent<TrainingUI>();
    }

    /// <summary>
    /// Returns null when the window shows no card for the id, which the tests use to assert a troop
    /// is not offered.
    /// </summary>
    static SoldierCard_Train Card(TrainingUI ui, EFObjectID id)
    {
        foreach (SoldierCard_Train card in ui.m_SoldierCardsRoot.GetComponentsInChildren<SoldierCard_Train>())
        {
            if (card.GetItemId() == id)
                return card;
        }
        return null;
    }

    // A short tap on a card (pressed for a frame).
    static void Tap(Component card)
    {
        card.SendMessage("OnPress", true);
        Host.Frame();
        card.SendMessage("OnPress", false);
    }

    /// <summary>
    /// Sums what every camp houses, so the count stays right however many camps the base has.
    /// </summary>
    static int InCamps()
    {
        int shown = 0;
        foreach (MilitaryCamp camp in EFCamera.instance.buildSceneManager.militaryCampList)
            shown += camp.curHoursed;
        return shown;
    }

    /// <summary>
    /// Asks the game to save, then polls serverState under the server lock; it returns false if the
    /// state never holds within RunUntil's limit.
    /// </summary>
    static bool Saved(Func<bool> serverState)
    {
        EFGameManager.instance.NeedSaveMapData();
        return Host.RunUntil(delegate { lock (GameServer.Sync) return serverState(); }, 600);
    }

    /// <summary>
    /// Returns 0 for an id missing from the storage list, so an absent troop and an empty one read
    /// alike.
    /// </summary>
    static int Stored(TrainingData data, EFObjectID id)
    {
        foreach (ArmyData a in data.storageList)
        {
            if (a.avatar_id == (int)id)
                return a.num;
        }
        return 0;
    }

    /// <summary>
    /// Only the label's current text is read, so a tip replaced by a later one is no longer seen.
    /// </summary>
    static string Tip()
    {
        return EFGlobal.instance.popupTips.m_Label.text;
    }

    [Fact]
    public void TroopsTrainIntoTheCampsAndACancelGivesTheCostBack()
    {
        SignIn(0);
        MePlayerData me = XCPlayerManager.instance.Player;
        int food = me.GetFood();
        // the level 2 barracks offers footmen and archers, each card with its price
        SoldierCard_Train footman = Card(mUI, EFObjectID.AID_Footman);
        Assert.Equal("25", footman.m_Cost.text);
        Assert.NotNull(Card(mUI, EFObjectID.AID_Archer));
        Assert.Null(Card(mUI, EFObjectID.AID_Thief));
        Tap(footman);
        Tap(footman);
        // Two taps at 25 each take 50 at once, before any server reply.
        Assert.Equal(food - 50, me.GetFood());
        // The queued card shows only after a short wait.
        Host.RunSeconds(0.3f);
        TrainingSoldierCard card = mUI.m_SoldierCardsRoot.GetComponentsInChildren<TrainingSoldierCard>()[0];
        Assert.Equal("x2", card.m_Count.text);
        Tap(card);
        // A short tap on the queued x2 card takes one footman back and returns its 25.
        Assert.Equal(food - 25, me.GetFood());

        // the trained footman stands in the camp at once
        Host.RunSeconds(21f);
        Assert.Equal(1, Stored(XCPlayerManager.instance.mArmyData, EFObjectID.AID_Footman));
        Assert.Equal(1, InCamps());
        Assert.Empty(mUI.m_SoldierCardsRoot.GetComponentsInChildren<TrainingSoldierCard>());
        Assert.True(Saved(() => mServer.Army.Stored(0) == 1 && mServer.Army.Queue.Count == 0 && mServer.Oil == food - 25));

        // holding the archers' card takes back the two archers, and not the footmen queued after them
        SoldierCard_Train archer = Card(mUI, EFObjectID.AID_Archer);
        foreach (SoldierCard_Train c in new SoldierCard_Train[] { footman, archer, archer, footman, footman })
            Tap(c);
        // Food is read after the five taps, so the check below measures only the refund.
        food = me.GetFood();
        Host.RunSeconds(0.3f);
        card = mUI.m_SoldierCardsRoot.GetComponentsInChildren<TrainingSoldierCard>()[1];
        Assert.Equal("x2", card.m_Count.text);
        card.SendMessage("OnPress", true);
        Host.RunSeconds(1f);
        card.SendMessage("OnPress", false);
        // The two archers come back as 100, 50 each; the footmen's cost stays spent.
        Assert.Equal(food + 100, me.GetFood());

        // the rally point houses 20 (one stored, three footmen queued): the 20th is refused with its
        // tip, and costs nothing
        for (int i = 0; i < 16; i++)
            Tap(footman);
        int left = me.GetFood();
        Tap(footman);
        Assert.Equal(left, me.GetFood());
        Assert.Equal(COCLocalization.L.ITT_NOMORESPACE, Tip());
        // After the refusal the footman card shows as disabled.
        Assert.True(footman.m_Disabled.activeSelf);
        Assert.True(Saved(() => mServer.Army.Queued(0) == 19));
    }

    [Fact]
    public void TroopsTheServerNeverQueuedStopTheGameAndTheRestartTakesTheServersArmy()
    {
        SignIn(0);
        Tap(Card(mUI, EFObjectID.AID_Footman));
        Assert.True(Saved(() => mServer.Army.Queued(0) == 1));
        // Clearing the server's queue leaves the server unaware of the footman the client goes on
        // to finish.
        lock (GameServer.Sync)
            mServer.Army.Queue.Clear();
        Host.RunSeconds(21f);
        Assert.Equal(1, Stored(XCPlayerManager.instance.mArmyData, EFObjectID.AID_Footman));
        EFGameManager.instance.NeedSaveMapData();
        // The save the server rejects with kTrainingError puts the game into reset mode.
        Assert.True(Host.RunUntil(() => EFGlobal.isInResetMode, 600));
        Assert.Contains(Host.Log, l => l.Contains("code " + GameServer.kTrainingError));
        lock (GameServer.Sync)
        {
            Assert.Equal(0, mServer.Army.Stored(0));
            mServer.Army.Storage[1] = 3;
            mServer.Army.Queue.Add(new int[] { 0, 2 });
        }

        // the restart loads the army the server keeps: its archers, not the footman, and its queue
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Assert.True(Host.RunUntil(() => !EFGlobal.isInResetMode && InHome(), 3000));
        Assert.Equal(0, Stored(XCPlayerManager.instance.mArmyData, EFObjectID.AID_Footman));
        Assert.Equal(3, Stored(XCPlayerManager.instance.mArmyData, EFObjectID.AID_Archer));
        Assert.Equal(2, EFGameManager.instance.armyTrain.trainList[0].num);
        // The highest barracks level the client reports is 2, the level SignIn gave the barracks.
        Assert.Equal(2, XCPlayerManager.instance.mArmyData.GetMaxBuildingLevel());
    }

    [Fact]
    public void SpellsTrainInTheTempleAsFarAsItHolds()
    {
        // With 31000 gold, two spells leave 1000, so one spell costs 15000; the third is refused
        // because the temple holds only two.
        SignIn(0, 31000);
        MePlayerData me = XCPlayerManager.instance.Player;
        // the level 1 temple's window offers its one spell
        mUI = OpenTraining(EFObjectID.BID_Temple);
        Assert.Single(mUI.m_SoldierCardsRoot.GetComponentsInChildren<SoldierCard_Train>());
        SoldierCard_Train metro = Card(mUI, EFObjectID.TMID_Metro);
        Tap(metro);
        Tap(metro);
        Assert.Equal(1000, me.GetGold());
        Tap(metro);
        Assert.Equal(COCLocalization.L.ITT_NOMORESPACE, Tip());
        Host.RunSeconds(0.3f);
        TrainingSoldierCard card = mUI.m_SoldierCardsRoot.GetComponentsInChildren<TrainingSoldierCard>()[0];
        Tap(card);
        // Cancelling one queued spell returns its 15000: 1000 + 15000 = 16000.
        Assert.Equal(16000, me.GetGold());

        // the player stays at it (a key held), or the game would sign off after 5 idle minutes
        Host.SetInput(0, true);
        Host.RunSeconds(601f);
        Host.SetInput(0, false);
        Assert.Equal(1, Stored(XCPlayerManager.instance.mMagicData, EFObjectID.TMID_Metro));
        Assert.True(Saved(() => mServer.Magic.Stored(EFUtility.ServerMagicBase) == 1 && mServer.Magic.Queue.Count == 0 && mServer.Gold == 16000));
    }

    [Fact]
    public void ABoughtBoostTrainsFourTimesFasterAndNeedsTheGems()
    {
        // 35 gems pay the troops' boost (35 - 20 = 15) and the spells' boost (15 - 10 = 5), and
        // then fall short of another 10.
        SignIn(35);
        MePlayerData me = XCPlayerManager.instance.Player;
        // the barracks' window's speed-up button buys the troops' boost
        Touches.Press(mUI, "SpeedUpButton");
        Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 600));
        Assert.Equal(15, me.GetGem());
        lock (GameServer.Sync)
            Assert.Equal(15, mServer.Gem);
        Tap(Card(mUI, EFObjectID.AID_Footman));
        // 5.5 s is enough only when boosted: a 20 s footman takes 20 / 4 = 5 s.
        Host.RunSeconds(5.5f);
        Assert.Equal(1, Stored(XCPlayerManager.instance.mArmyData, EFObjectID.AID_Footman));

        // the temple's buys the spells' boost for 10; short of gems for another the server refuses it
        mUI = OpenTraining(EFObjectID.BID_Temple);
        Touches.Press(mUI, "SpeedUpButton");
        Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 600));
        Assert.Equal(5, me.GetGem());
        // The boost's end is kept so the refused second purchase can be shown to leave it
        // unchanged.
        long end = EFGameManager.instance.magicTrain.speedUpEndTime;
        Assert.True(end > EFGlobal.ServerTimeStamp);
        Touches.Press(mUI, "SpeedUpButton");
        Assert.True(Host.RunUntil(() => Tip() == COCLocalization.L.ITT_SpeedUpFailure, 600));
        Assert.Equal(5, me.GetGem());
        Assert.Equal(end, EFGameManager.instance.magicTrain.speedUpEndTime);

        // after a restart the troops' boost runs on: a footman still trains in a quarter of its 20 s
        Restart();
        mUI = OpenTraining(EFObjectID.BID_Barracks);
        int footmen = Stored(XCPlayerManager.instance.mArmyData, EFObjectID.AID_Footman);
        Tap(Card(mUI, EFObjectID.AID_Footman));
        Host.RunSeconds(5.5f);
        Assert.Equal(footmen + 1, Stored(XCPlayerManager.instance.mArmyData, EFObjectID.AID_Footman));
    }

    [Fact]
    public void FinishNowTrainsTheQueueAtOnceForTheGemsOfItsTime()
    {
        SignIn(5);
        MePlayerData me = XCPlayerManager.instance.Player;
        for (int i = 0; i < 10; i++)
            Tap(Card(mUI, EFObjectID.AID_Footman));
        Host.Run(15);
        // ten footmen of 20 s: a gem per started two minutes
        Assert.Equal("2", mUI.m_FinishNowDiamondCount.text);
        mUI.SendMessage("OnFinishNow");
        Assert.Equal(10, Stored(XCPlayerManager.instance.mArmyData, EFObjectID.AID_Footman));
        Assert.Equal(10, InCamps());
        // 5 gems less the 2 paid leave 3.
        Assert.Equal(3, me.GetGem());
        Assert.True(Saved(() => mServer.Army.Stored(0) == 10 && mServer.Army.Queue.Count == 0 && mServer.Gem == 3));
    }

    // The laboratory's research window, opened by its menu's research button.
    static ResearchUI OpenResearch(out Laboratory lab)
    {
        lab = (Laboratory)EFCamera.instance.buildSceneManager.GetBuilding(EFObjectID.BID_Laboratory)[0];
        Press(EFObjectID.BID_Laboratory, "OPERATE_Research");
        return GameObject.Find("ResearchUI(Clone)").GetComponent<ResearchUI>();
    }

    static ResearchItemCard Card(ResearchUI ui, EFObjectID id)
    {
        foreach (ResearchItemCard card in ui.itemGrid.GetComponentsInChildren<ResearchItemCard>())
        {
            // Research cards are named after the enum name of their item.
            if (card.name == id.ToString())
                return card;
        }
        return null;
    }

    [Fact]
    public void ResearchRaisesTheLevelWhenItsTimeIsUp()
    {
        SignIn(0);
        MePlayerData me = XCPlayerManager.instance.Player;
        Laboratory lab;
        ResearchUI ui = OpenResearch(out lab);
        ResearchItemCard footman = Card(ui, EFObjectID.AID_Footman);
        Assert.Equal("1", footman.txtLevel.text);
        Assert.Equal("5000", footman.enableResNum.text);
        Assert.True(Card(ui, EFObjectID.TMID_Metro).enableRoot.activeSelf);
        // The thief's card shows in its disabled state.
        Assert.True(Card(ui, EFObjectID.AID_Thief).disableRoot.activeSelf);

        int food = me.GetFood();
        footman.SendMessage("OnClick");
        ui.SendMessage("OnClickResearch");
        Assert.Equal(food - 5000, me.GetFood());
        Assert.Equal(EFObjectID.AID_Footman, lab.researchID);
        // The laboratory's server record carries the research id only once a save has been made.
        Assert.True(Saved(() => ServerLab().ContainsKey("research_id") && Convert.ToInt32(ServerLab()["research_id"]) == (int)EFObjectID.AID_Footman));

        // a restart: the laboratory goes on with the research the save kept
        Restart();
        me = XCPlayerManager.instance.Player;
        lab = (Laboratory)EFCamera.instance.buildSceneManager.GetBuilding(EFObjectID.BID_Laboratory)[0];
        Assert.Equal(EFObjectID.AID_Footman, lab.researchID);
        Host.Run(2);
        ResearchBar bar = lab.GetComponent<ResearchBar>();
        Assert.Equal(EFUtility.ConvertToString(bar.leftTime), bar.timeText);
        // The restarted bar reads about six hours, allowing a minute either side for the time the
        // steps take.
        Assert.InRange(bar.leftTime, 6 * 3600 - 60, 6 * 3600 + 60);

        // six hours on: the game takes the server's clock (as at each sign-in), the bar runs out
        Interlocked.Add(ref GameServer.ClockOffset, 6 * 3600);
        // The game reads the moved server clock only when it asks for the timestamp, so the
        // request is pushed by hand.
        EvtGetServerTS ts = new EvtGetServerTS();
        ts.setData();
        WorseAgent.PushMessage(ts);
        Assert.True(Host.RunUntil(() => me.GetSoldierLevel(EFObjectID.AID_Footman) == 2, 600));
        Assert.False(lab.isResearch);
        // SoldierLevels lists footman first and archer second; once done, the research id is 0 and
        // the food paid stays spent.
        Assert.True(Saved(() => mServer.SoldierLevels.StartsWith("2;1;") && mServer.Oil == food - 5000 && Convert.ToInt32(ServerLab()["research_id"]) == 0));
    }

    /// <summary>
    /// Returns null when the base holds no laboratory; the tests call it only inside Saved, under
    /// the server lock.
    /// </summary>
    Dictionary<string, object> ServerLab()
    {
        foreach (Dictionary<string, object> b in mServer.Buildings)
        {
            if (Convert.ToInt32(b["object_id"]) == (int)EFObjectID.BID_Laboratory)
                return b;
        }
        return null;
    }

    [Fact]
    public void ResearchFinishesForGemsAndIsRefusedWhileOneRunsOrBelowTheLaboratoryLevel()
    {
        SignIn(400);
        MePlayerData me = XCPlayerManager.instance.Player;
        Laboratory lab;
        ResearchUI ui = OpenResearch(out lab);
        Card(ui, EFObjectID.AID_Archer).SendMessage("OnClick");
        ui.SendMessage("OnClickResearch");
        Assert.True(lab.isResearch);

        ui = OpenResearch(out lab);
        Assert.Equal("360", ui.genNeed.text);
        // a second research while one runs: only its tip (blank in English), no info view
        Card(ui, EFObjectID.AID_Footman).SendMessage("OnClick");
        Assert.Equal(COCLocalization.L.MSG_InResearchNow, Tip());
        Assert.False(ui.infoRoot.gameObject.activeSelf);

        ui.SendMessage("OnFinishNow");
        Assert.Equal(2, me.GetSoldierLevel(EFObjectID.AID_Archer));
        Assert.Equal(40, me.GetGem());
        Assert.True(Saved(() => mServer.Gem == 40 && mServer.SoldierLevels.StartsWith("1;2;")));

        // level 2 of the archer needs a level 2 laboratory
        Host.RunSeconds(3f);
        ui = OpenResearch(out lab);
        ResearchItemCard archer = Card(ui, EFObjectID.AID_Archer);
        // With the archer at level 2 its card shows disabled, and the tip names laboratory level 2
        // as the requirement while the laboratory is still level 1.
        Assert.True(archer.disableRoot.activeSelf);
        archer.SendMessage("OnClick");
        Assert.Equal(string.Format(COCLocalization.L.LAB_REQUIREHIGHLEVELWARING, 2), Tip());
        Assert.False(lab.isResearch);
    }
}
