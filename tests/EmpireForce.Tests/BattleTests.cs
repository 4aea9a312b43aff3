/*
 * Battle flows are driven through the running game against an in-process game server. The
 * constructor starts the server, signs in a new player on a fresh phone id, marks that stored
 * player past the tutorial, boots again and shields every other stored player, so only opponents
 * made by Other can be matched. Each test then stocks troops or spells on the server and signs in
 * again so the client reads them, opens the battle choice window, and steps frames with
 * Host.RunUntil until a condition holds before checking the HUD, result screen and server records.
 * Server data is read and changed under GameServer.Sync, and Dispose removes the opponents a test
 * made.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EZProtocol;
using UnityEngine;
using Xunit;

// Battles from the Player's start (signed in, home base loaded): an opponent found among the players
// the server stores, the fight in the fixed-step logic, its end and save, revenge, the local battle.
public class BattleTests : IDisposable
{
    /// <summary>
    /// Counts constructor runs, giving each test its own phone id "battle-phone-N", so Me()
    /// resolves to a different stored player in each test; the defender phone in
    /// FightDestroysBuildingsTakesLootAndIsSaved reuses N.
    /// </summary>
    static int sPhones;
    /// <summary>
    /// Numbers opponents across all tests; Dispose removes the players but the count keeps rising,
    /// so uids "battle-foe-N" and nicknames never repeat.
    /// </summary>
    static int sNames;

    public BattleTests()
    {
        // The server's address is published before the first boot, so each sign-in below finds it.
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        // Proxy results are set again for every test, so no test inherits another's values.
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
        // SignInOn makes this phone the device id, so from here on Me() finds the player stored
        // for it.
        SignInOn("battle-phone-" + (++sPhones));
        // A player past the tutorial (it allows no search), the game started again.
        lock (GameServer.Sync) { Me().Tutorial = -1; }
        // Booting on the same id again: Boot compares before replacing the id, so Host.Reset gets
        // true here.
        SignInOn(SystemInfo.deviceUniqueIdentifier);
        // The Tutorial of -1 written above took effect on this boot.
        Assert.False(EmpireForce.TutRoot.sTutorialMode);
        // Every stored player so far is signed off and fair game: shield the others' players away.
        lock (GameServer.Sync)
        {
            // An hour's shield on each other stored player, including those left by earlier tests;
            // opponents made later by Other carry no shield, so only they can be found.
            foreach (GameServerPlayer p in GameServer.Players.Values)
                if (p != Me()) p.ShieldEnd = GameServer.Now + 3600;
        }
    }

    // The opponents made for a test leave the server with it (other tests rank the players).
    readonly List<GameServerPlayer> mOthers = new List<GameServerPlayer>();
    /// <summary>
    /// Index into Host.Log from which AssertNoErrors reads; only the tower test moves it, elsewhere
    /// it stays 0 and the whole log is read.
    /// </summary>
    int mLogFrom;

    /// <summary>
    /// Only the opponents are removed; the test's own player stays stored.
    /// </summary>
    public void Dispose()
    {
        lock (GameServer.Sync)
            foreach (GameServerPlayer p in mOthers)
                GameServer.Players.Remove(p.Uid);
    }

    /// <summary>
    /// The home base counts as loaded when the game manager exists, has finished loading and is not
    /// resetting; SignInOn waits for this.
    /// </summary>
    static bool InHome()
    {
        return EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete && !EFGlobal.isInResetMode;
    }

    /// <summary>
    /// The server stores device ids with the "sdk" prefix, the same form WithPhone writes.
    /// </summary>
    static GameServerPlayer Me()
    {
        return GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// Builds and registers an opponent under the lock: 500 achieve points, equal gold and oil, the
    /// test player's server id, and a starting base stamped with the server's time. For example the
    /// second opponent made overall, named "Bob", gets uid "battle-foe-2" and nickname "Bob2".
    /// </summary>
    GameServerPlayer Other(string name, int gold)
    {
        lock (GameServer.Sync)
        {
            GameServerPlayer p = new GameServerPlayer();
            p.Uid = "battle-foe-" + (++sNames);
            p.Nickname = name + sNames;
            p.AchievePoint = 500;
            p.Gold = gold;
            p.Oil = gold;
            p.ServerId = Me().ServerId;
            p.AddStartingBase(GameServer.Now);
            GameServer.Players[p.Uid] = p;
            mOthers.Add(p);
            return p;
        }
    }

    /// <summary>
    /// Null while the home scene is the active one.
    /// </summary>
    static XCBattleSceneManager Battle()
    {
        return EFCamera.instance.activeSceneManager as XCBattleSceneManager;
    }

    /// <summary>
    /// All three together mark the moment the battle scene accepts taps: battle mode, battle scene
    /// active, game not locked.
    /// </summary>
    static bool BattleReady()
    {
        return XCGameManager.instance.currentMode == GameMode.MODE_Battle && Battle() != null && !EFGameManager.instance.isLock;
    }

    // Troops (or spells) the server keeps trained for the player; the game reads them at its start.
    static void Stock(EFObjectID id, int num)
    {
        // Ids from TMID_Metro on go to the spell line, the rest to the army line; the count
        // replaces any stored one. The client reads the stock only when it boots, so each test
        // signs in again after stocking.
        lock (GameServer.Sync)
        {
            GameServerTrainingLine line = id >= EFObjectID.TMID_Metro ? Me().Magic : Me().Army;
            line.Storage[EFUtility.TID_C2S(id)] = num;
        }
    }

    static BattleUI Hud()
    {
        return XCGameManager.instance.battleUI;
    }

    // The battle HUD's card of a troop or spell.
    static SoldierCard_Camp Card(EFObjectID id)
    {
        // Null when the HUD holds no card for that id.
        return Array.Find(XCGameManager.instance.battleUI.GetComponentsInChildren<SoldierCard_Camp>(), c => c.Id == id);
    }

    // The home HUD's battle button, then an entry of the battle choice window.
    static void Choose(string entry)
    {
        // The press opens the choice window, whose instance then gets the entry's handler name as
        // a message.
        Touches.Press(XCGameManager.instance.buildUI, "BattleButton");
        BattleChooseUI.instance.SendMessage(entry);
    }

    [Fact]
    public void OpponentIsFoundAndNextSearchesAgain()
    {
        // Either opponent may come first, so the test works out which one from the opponent's
        // GUID.
        GameServerPlayer ann = Other("Ann", 5000);
        GameServerPlayer bob = Other("Bob", 3000);
        Choose("OnMatchClick");
        Assert.True(Host.RunUntil(BattleReady, 3000));
        GameServerPlayer first = XCPlayerManager.instance.Opponent.GUID == ann.Uid ? ann : bob;
        Assert.Equal(first.Nickname, Hud().m_EnemyName.text);
        // The HUD's enemy gold shows what this battle can rob.
        Assert.Equal(Battle().canRobGoldCount.ToString(), Hud().m_EnemyGold.text);
        Assert.True(Battle().canRobGoldCount > 0);
        // The matched player is marked under attack until a time past now.
        Assert.True(first.UnderAttackUntil > GameServer.Now);

        // Taken before Next, which charges the match cost for the player's town centre level.
        int gold = XCPlayerManager.instance.Player.GetGold();
        Hud().OnFindNextClick();
        // With only two unshielded opponents, a different GUID means the other one.
        Assert.True(Host.RunUntil(() => BattleReady() && XCPlayerManager.instance.Opponent.GUID != first.Uid, 3000));
        Assert.Equal(gold - EFUtility.GetMatchCost(XCPlayerManager.instance.Player.GetTownCenterLevel()), XCPlayerManager.instance.Player.GetGold());
        // Leaving an opponent for the next search clears his under-attack mark.
        Assert.Equal(0, first.UnderAttackUntil);
    }

    // A stored player the client can also sign in as (his phone: "phone"), past the tutorial.
    static GameServerPlayer WithPhone(GameServerPlayer p, string phone)
    {
        lock (GameServer.Sync)
        {
            p.DeviceId = "sdk" + phone;
            p.Tutorial = -1;
        }
        // The same object is returned so the call can wrap Other.
        return p;
    }

    // The program started on a phone (a new process: no player data left in memory), up to the home base.
    static void SignInOn(string phone)
    {
        // Fails the test if the home base does not finish loading within the limit.
        Boot(phone);
        Assert.True(Host.RunUntil(InHome, 3000));
    }

    static void Boot(string phone)
    {
        // The comparison uses the id still in place, so it is true only when the same phone boots
        // again.
        Host.Reset(phone == SystemInfo.deviceUniqueIdentifier);
        SystemInfo.deviceUniqueIdentifier = phone;
        // Player data and the login event are cleared before the boot, as a fresh process would
        // have them.
        XCPlayerManager.instance.Reset();
        EvtDTLogin.Clear();
        Scenes.Boot();
    }

    // The selected card pressed num times on free ground east of the town centre.
    static void Fight(int num)
    {
        // Taps walk the cells x 29, 30, 31 on row 17 in turn; Fight(4) taps x 29, 30, 31, 29.
        for (int i = 0; i < num; i++)
            Touches.TapCell(29 + i % 3, 17);
    }

    [Fact]
    public void FightDestroysBuildingsTakesLootAndIsSaved()
    {
        // Ann can later sign in on "ann-phone-N", N this test's phone number.
        GameServerPlayer ann = WithPhone(Other("Ann", 5000), "ann-phone-" + sPhones);
        GameServerPlayer me = Me();
        Stock(EFObjectID.AID_Footman, 40);
        // Signing in again makes the client read the 40 footmen just stocked.
        SignInOn(SystemInfo.deviceUniqueIdentifier);
        Choose("OnMatchClick");
        Assert.True(Host.RunUntil(BattleReady, 3000));
        EFBuilding town = Battle().townCenter;
        // The footman is the only troop stocked, and it is the selected card.
        Assert.Equal(EFObjectID.AID_Footman, Battle().curArmyID);
        Fight(40);
        // Placing troops turns the battle into a real one and takes the army from the home scene.
        Assert.True(EFGameManager.instance.IsRealBattle);
        Assert.False(EFCamera.instance.buildSceneManager.HasArmy);
        // The server's army stock reaches zero once the placed footmen are reported.
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return me.Army.Stored(0) == 0; }, 3000));
        Assert.True(Host.RunUntil(() => Battle().overallDamageRatio > 0, 3000));
        Assert.True(Host.RunUntil(() => town.curHP < town.totalHP, 3000));
        Assert.True(Host.RunUntil(() => town.curHP <= 0 && Battle().star >= 1, 3000));
        // All buildings down: three stars shown one after another, then the result. Each star zooms in
        // unfaded, though the one before faded out at its end.
        BattleStarAnimation flying = Hud().m_BattleStarAnimation;
        // zooms counts checks where the star is shown below half scale; fadedZooms counts those
        // among them whose alpha is under 1.
        int zooms = 0, fadedZooms = 0;
        Assert.True(Host.RunUntil(() =>
        {
            if (flying.gameObject.activeSelf && flying.m_Star.transform.localScale.x < 0.5f)
            {
                zooms++;
                if (flying.m_Star.alpha < 1f)
                    fadedZooms++;
            }
            return ResultUI.instance.gameObject.activeSelf;
        }, 20000));
        Assert.True(zooms > 0);
        Assert.Equal(0, fadedZooms);
        Assert.Equal(3, Battle().star);
        Assert.Equal("100%", Hud().m_OverallDamagePercent.text);
        // Lit on the HUD (its grey cleared as each star's animation ends) and on the result screen.
        Assert.Equal(3, Hud().m_OverallDamageStars.Count(s => s.grayScale == 0f));
        Assert.Equal(3, ResultUI.instance.m_Stars.Count(s => s.activeSelf));
        Assert.Equal(COCLocalization.L.IRT_VICTORY, ResultUI.instance.m_Title.text);
        Assert.Equal(Battle().goldPlundered.ToString(), ResultUI.instance.m_Gold.text);
        // The HUD's enemy gold falls by what was plundered.
        Assert.Equal((Battle().canRobGoldCount - Battle().goldPlundered).ToString(), Hud().m_EnemyGold.text);
        Assert.True(Battle().goldPlundered > 0);
        // One troop type fought, so the result lists one row.
        Assert.Equal(1, ResultUI.instance.m_TroopGrid.childCount);

        // Saved: the defender's report, his shield, the map and the moves, and he is free again.
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return ann.Defences.Count == 1 && (int)ann.Defences[0]["star"] == 3 && ann.UnderAttackUntil == 0; }, 3000));
        Dictionary<string, object> log = ann.Defences[0];
        Assert.Equal(me.Uid, log["attack_uid"]);
        Assert.Equal(Battle().goldPlundered, log["loot_gold"]);
        Assert.Equal(100, log["destroy_percent"]);
        // A full shield from now, with a minute's slack for the time the save took.
        Assert.True(ann.ShieldEnd >= GameServer.Now + GameServer.ShieldHoursFull * 3600 - 60);
        GameServerBattle battle = GameServer.Battles[(string)log["battle_id"]];
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return battle.Saved.ContainsKey("log"); }, 3000));
        Dictionary<string, object> moves = (Dictionary<string, object>)battle.Saved["log"];
        // Each of the 40 taps is one recorded move.
        Assert.Equal(40, ((List<object>)moves["playdata"]).Count);
        Assert.True((long)moves["battle_end_time"] > 0);
        // Seed and start time match the client's battle data, which a replay reads back.
        Assert.Equal((long)XCPlayerManager.instance.battleData.RandSeed, moves["battle_rand_seed"]);
        Assert.Equal((long)XCPlayerManager.instance.battleData.InitTime, moves["battle_init_time"]);
        // The defender loses exactly the looted gold: 5000 minus loot_gold.
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return ann.Gold == 5000 - (int)log["loot_gold"]; }, 3000));
        // The saved map holds one entry per building Ann owns.
        Assert.Equal(ann.Buildings.Count, ((List<Dictionary<string, object>>)((Dictionary<string, object>)battle.Saved["map"])["map"]).Count);

        int gold = XCPlayerManager.instance.Player.GetGold();
        ResultUI.instance.OnReturnHomeClick();
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && !EFGameManager.instance.isLock, 3000));
        Assert.False(ResultUI.instance.gameObject.activeSelf);
        Assert.Same(EFCamera.instance.buildSceneManager, EFCamera.instance.activeSceneManager);
        // Returning home leaves the purse as it was at the result screen.
        Assert.Equal(gold, XCPlayerManager.instance.Player.GetGold());

        // The defender signs in and finds the attack in his reports.
        SignInOn("ann-phone-" + sPhones);
        // The report card shows the three stars Ann lost.
        Assert.Equal(3, ReportCard().stars.Count(s => s.activeSelf));
        Assert.Equal(me.Uid, XCPlayerManager.instance.battleLog[0].EnemyId);
        Assert.Equal(3, XCPlayerManager.instance.battleLog[0].Star);
        // What a replay of it reads back.
        EvtGetBattleLog replay = new EvtGetBattleLog();
        // A replay request for the saved battle id, sent through the client's own message queue.
        replay.setData(battle.Id);
        WorseAgent.PushMessage(replay);
        Assert.True(Host.RunUntil(() => replay.RecvData != null, 3000));
        Assert.True(replay.getData());
        // The replay holds the same 40 moves, and the opponent's map as many entries as Ann's
        // buildings.
        Assert.Equal(40, XCPlayerManager.instance.battleData.BattleReplayData.Count);
        Assert.Equal(ann.Buildings.Count, ((ArrayList)XCPlayerManager.instance.Opponent.BuildData["map"]).Count);
    }

    static string Tip()
    {
        // The text of the popup tip the game shows last.
        return EFGlobal.instance.popupTips.m_Label.text;
    }

    static void AssertTip(string text)
    {
        // On failure the message shows the tip actually on screen.
        Assert.True(Host.RunUntil(() => Tip() == text, 3000), "tip shown: " + Tip());
    }

    // The defence reports as the inbox shows them (its card prefab is dragged in the inbox's panel).
    static BattleLogCardUI ReportCard()
    {
        // Exactly one report is expected before the inbox is opened.
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.battleLog.Count == 1, 3000));
        // Opened, the inbox asks for the mails and reports and fills when they come.
        Touches.Press(XCGameManager.instance.buildUI, "MailButton");
        Assert.True(Host.RunUntil(() => EmpireAndRankUI.instance.m_InboxGrid.transform.childCount == 1, 3000));
        return EmpireAndRankUI.instance.m_InboxGrid.transform.GetChild(0).GetComponent<BattleLogCardUI>();
    }

    [Fact]
    public void RevengeAttacksTheAttackerUnlessOnlineUnderAttackOrShielded()
    {
        GameServerPlayer zed = Other("Zed", 4000);
        lock (GameServer.Sync)
        {
            // A defence record that Zed attacked the player ten minutes ago and has not been
            // revenged.
            Me().Defences.Add(new Dictionary<string, object> { { "battle_id", "b-zed" }, { "battle_time", GameServer.Now - 600 },
                { "achieve_point", -12 }, { "is_revenged", false }, { "attack_uid", zed.Uid }, { "nickname", zed.Nickname },
                { "attack_achieve_point", 500 }, { "exp", 0 }, { "loot_gold", 300 }, { "loot_oil", 200 }, { "union_id", "-1" },
                { "version", Config.Version }, { "star", 1 }, { "destroy_percent", 55 }, { "attack_spend", new List<object>() } });
        }
        SignInOn(SystemInfo.deviceUniqueIdentifier);
        // With no army stocked, revenge is refused with the no-army tip.
        ReportCard().SendMessage("OnRevengeClick");
        AssertTip(COCLocalization.L.SCM_NOARMY);
        Stock(EFObjectID.AID_Archer, 5);
        // Archers stocked, then a new boot so the client reads them.
        SignInOn(SystemInfo.deviceUniqueIdentifier);
        BattleLogCardUI card = ReportCard();
        // A press on the card opens its menu beside it.
        Touches.Press(EmpireAndRankUI.instance.m_InboxGrid, card.name);
        Assert.True(EmpireAndRankUI.instance.m_Popup.activeSelf);
        // The menu sits 0.1 to the right of the card.
        Assert.Equal(card.transform.position + new Vector3(0.1f, 0f, 0f), EmpireAndRankUI.instance.m_Popup.transform.position);
        lock (GameServer.Sync) zed.Online = true;
        card.SendMessage("OnRevengeClick");
        // Each refusal below is tried in turn: Zed online, then under attack, then shielded.
        AssertTip(COCLocalization.L.GetString("SCM_NOATTACKFORONLINE"));
        lock (GameServer.Sync) { zed.Online = false; zed.UnderAttackUntil = GameServer.Now + 100; }
        card.SendMessage("OnRevengeClick");
        AssertTip(COCLocalization.L.GetString("SCM_NOATTACKFORUNDERATTACK"));
        lock (GameServer.Sync) { zed.UnderAttackUntil = 0; zed.ShieldEnd = GameServer.Now + 7200; }
        card.SendMessage("OnRevengeClick");
        // The shield tip shows the 7200 seconds left in the game's time format.
        AssertTip(string.Format(COCLocalization.L.GetString("SCM_NOATTACKFORSHIELD"), EFUtility.ConvertToString(7200)));
        // No refusal left the home mode.
        Assert.Equal(GameMode.MODE_Build, XCGameManager.instance.currentMode);

        lock (GameServer.Sync) zed.ShieldEnd = 0;
        // With Zed free, revenge opens a battle aimed at him.
        card.SendMessage("OnRevengeClick");
        Assert.True(Host.RunUntil(BattleReady, 3000));
        Assert.Equal(EFGameManager.BattleType.AppointBattle, EFGameManager.instance.battleType);
        Assert.Equal(zed.Uid, XCPlayerManager.instance.Opponent.GUID);
        Assert.Equal(zed.Nickname, Hud().m_EnemyName.text);
        // The report is marked revenged on the client and on the server.
        Assert.True(XCPlayerManager.instance.battleLog[0].IsRevenged);
        Assert.True((bool)Me().Defences[0]["is_revenged"]);
        Assert.True(zed.UnderAttackUntil > GameServer.Now);

        // Home again, the match entry searches anew (Zed now shielded) and offers Next.
        Hud().OnBattleEndClick();
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && !EFGameManager.instance.isLock, 3000));
        GameServerPlayer ann = Other("Ann", 800);
        // Zed shielded and Ann new, so the match search must find Ann.
        lock (GameServer.Sync) zed.ShieldEnd = GameServer.Now + 600;
        Choose("OnMatchClick");
        Assert.True(Host.RunUntil(BattleReady, 3000));
        Assert.Equal(EFGameManager.BattleType.NormalBattle, EFGameManager.instance.battleType);
        Assert.Equal(ann.Uid, XCPlayerManager.instance.Opponent.GUID);
        // A searched battle, unlike revenge, offers Next.
        Assert.True(Hud().m_FindNextButton.activeSelf);
    }

    [Fact]
    public void SpellsStrikeAndFreezeBuildings()
    {
        Other("Ann", 5000);
        Stock(EFObjectID.TMID_Metro, 1);
        Stock(EFObjectID.TMID_Ice, 1);
        SignInOn(SystemInfo.deviceUniqueIdentifier);
        Choose("OnMatchClick");
        Assert.True(Host.RunUntil(BattleReady, 3000));
        EFBuilding town = Battle().townCenter;
        // The meteor card is chosen, then its target tapped on cell 21, 21.
        Card(EFObjectID.TMID_Metro).SendMessage("OnClick");
        Touches.TapCell(21, 21);
        // The strike hurts the town centre within a short limit.
        Assert.True(Host.RunUntil(() => town.curHP < town.totalHP, 300));
        Assert.True(EFGameManager.instance.IsRealBattle);
        // No meteor is left in the client's spell stock.
        Assert.Empty(XCPlayerManager.instance.mMagicData.storageList.FindAll(a => a.avatar_id == (int)EFObjectID.TMID_Metro && a.num > 0));

        Card(EFObjectID.TMID_Ice).SendMessage("OnClick");
        Touches.TapCell(21, 21);
        // The ice spell on the same cell puts a FrozenEffect on the town centre.
        Assert.True(Host.RunUntil(() => town.GetComponent<FrozenEffect>() != null, 600));
        // The freeze wears off; both spells are gone from the server's stock.
        Assert.True(Host.RunUntil(() => town.GetComponent<FrozenEffect>() == null, 3000));
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return Me().Magic.Storage.Count == 0; }, 3000));
    }

    [Fact]
    public void LocalBattlePaysTheLevelsLoot()
    {
        // 300 gold in the purse before the local battle.
        lock (GameServer.Sync) Me().Gold = 300;
        Stock(EFObjectID.AID_Footman, 40);
        SignInOn(SystemInfo.deviceUniqueIdentifier);
        Choose("OnLocalBattleClick");
        Assert.True(Host.RunUntil(BattleReady, 3000));
        // The local level offers 3000 gold and 2500 food.
        Assert.Equal("3000", Hud().m_EnemyGold.text);
        Assert.Equal("2500", Hud().m_EnemyFood.text);
        Fight(10);
        // More than the storages' room is taken.
        Assert.True(Host.RunUntil(() => Battle().goldPlundered == 3000, 6000));
        Hud().OnBattleEndClick();
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Assert.True(Host.RunUntil(() => ResultUI.instance.gameObject.activeSelf, 3000));
        // The loot went into the purse as it was taken, up to the storages' room; the result shows the purse.
        int gold = XCPlayerManager.instance.Player.GetGold();
        // Storage room caps the purse: 3000 was taken but the purse holds 1000.
        Assert.Equal(1000, gold);
        Assert.Equal(gold.ToString(), ResultUI.instance.m_Gold.text);
        // A local battle shows no points.
        Assert.Equal(string.Empty, ResultUI.instance.m_Points.text);
        int star = Battle().star;
        ResultUI.instance.OnReturnHomeClick();
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && !EFGameManager.instance.isLock, 3000));
        Assert.Equal(gold, XCPlayerManager.instance.Player.GetGold());
        // No battle with the player as attacker reaches the server.
        Assert.DoesNotContain(GameServer.Battles.Values, b => b.AttackUid == Me().Uid);
        // Saved with the level's stars: the purse is kept when the game starts again.
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return Me().Single == star; }, 3000));
        SignInOn(SystemInfo.deviceUniqueIdentifier);
        Assert.Equal(gold, XCPlayerManager.instance.Player.GetGold());
    }

    void AssertNoErrors()
    {
        string[] errors;
        // Copied under the log's lock, only lines from mLogFrom on that start with "[Exception]"
        // or "[Error]"; the failure message lists them.
        lock (Host.Log) errors = Host.Log.Skip(mLogFrom).Where(l => l.StartsWith("[Exception]") || l.StartsWith("[Error]")).ToArray();
        Assert.True(errors.Length == 0, string.Join("\n", errors));
    }

    [Fact]
    public void TowerAndMineAnimationsAndFireballsRunAtHomeAndInBattle()
    {
        // Home: the base with a ballista of its own.
        lock (GameServer.Sync)
        {
            // pos packs two cell coordinates as first times MapPos.MACRO_SIZE plus second, here 30
            // and 30.
            Me().Buildings.Add(new Dictionary<string, object> { { "build_id", 20 }, { "object_id", 15 }, { "pos", 30 * MapPos.MACRO_SIZE + 30 }, { "level", 1 }, { "upgrade_end", 0L }, { "collect_time", GameServer.Now } });
        }
        Stock(EFObjectID.AID_Footman, 40);
        // Marked before sign-in so only this test's log lines are checked.
        lock (Host.Log) mLogFrom = Host.Log.Count;
        SignInOn(SystemInfo.deviceUniqueIdentifier);
        // Five seconds at home let the mine and fireball animations run.
        Host.RunSeconds(5);
        Assert.Single(EFCamera.instance.buildSceneManager.GetComponentsInChildren<MineAnim>());
        FireballManager fire = EFCamera.instance.buildSceneManager.GetComponentInChildren<FireballManager>();
        // A fireball starts from one of the two fire points.
        Assert.True(fire.fireballs[0].transform.position == fire.firePoints[0].position || fire.fireballs[0].transform.position == fire.firePoints[1].position);
        AssertNoErrors();

        // Battle: the local level's towers and ballista shoot the troops, its mines fall.
        Choose("OnLocalBattleClick");
        Assert.True(Host.RunUntil(BattleReady, 3000));
        // The local level has one mine.
        Assert.Single(Battle().GetComponentsInChildren<MineAnim>());
        Fight(40);
        // Towers start attacking, then the ballista's attack animation plays.
        Assert.True(Host.RunUntil(() => Battle().GetComponentsInChildren<TowerAnim>().Any(t => t.attacking), 3000));
        Assert.True(Host.RunUntil(() => Battle().GetComponentsInChildren<BallistaAnim>().Any(t => t.attackAnimControl.ActType == EmpireForce.AnimationType.Attack), 3000));
        // Some of the 40 footmen fall.
        Assert.True(Host.RunUntil(() => Battle().aliveArmyCount < 40, 6000));
        Host.RunSeconds(5);
        AssertNoErrors();
    }

    [Fact]
    public void NextWithoutGoldOffersGemsAndWithNoOneLeftGoesHome()
    {
        // 20 gold and 30 gems before searching.
        lock (GameServer.Sync) { Me().Gold = 20; Me().Gem = 30; }
        SignInOn(SystemInfo.deviceUniqueIdentifier);
        GameServerPlayer ann = Other("Ann", 800);
        GameServerPlayer bob = Other("Bob", 800);
        Choose("OnMatchClick");
        Assert.True(Host.RunUntil(BattleReady, 3000));
        string first = XCPlayerManager.instance.Opponent.GUID;

        // 50 gold the search costs, 20 in the purse: the 30 missing are offered for a gem.
        GemPromptBox prompt = XCGameManager.instance.gemPrompUI;
        Hud().OnFindNextClick();
        Host.Frame();
        Assert.NotEqual(CocUIBase.State.Closed, prompt.UIState);
        Assert.Equal(COCLocalization.L.WM_BUYMISS + " 30", prompt.m_Message.text);
        // Nothing is charged and the opponent stays until the offer is confirmed.
        Assert.Equal(20, XCPlayerManager.instance.Player.GetGold());
        Assert.Equal(first, XCPlayerManager.instance.Opponent.GUID);
        prompt.SendMessage("OnClickConfirm");
        Assert.True(Host.RunUntil(() => BattleReady() && XCPlayerManager.instance.Opponent.GUID != first, 3000));
        // One gem buys the 30 missing: 20 plus 30 pays the 50, leaving 0 gold and 29 gems.
        Assert.Equal(0, XCPlayerManager.instance.Player.GetGold());
        Assert.Equal(29, XCPlayerManager.instance.Player.GetGem());

        // Nobody else free (the others shielded): the search says so and the player goes home.
        lock (GameServer.Sync) { ann.ShieldEnd = bob.ShieldEnd = GameServer.Now + 600; }
        prompt.SendMessage("OnClickClose");
        Host.Frame();
        int gold = XCPlayerManager.instance.Player.GetGold();
        Hud().OnFindNextClick();
        Host.Frame();
        // Confirming buys the missing gold with another gem.
        prompt.SendMessage("OnClickConfirm");
        Assert.True(Host.RunUntil(() => EFGlobal.instance.dialogUI.gameObject.activeSelf, 3000));
        // A GUID of "-1" means no opponent was found.
        Assert.Equal("-1", XCPlayerManager.instance.Opponent.GUID);
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && !EFGameManager.instance.isLock, 3000));
        // Neither opponent is left marked under attack.
        Assert.Equal(0, ann.UnderAttackUntil + bob.UnderAttackUntil);
        // The two gems spent reach the server with the next save.
        Assert.Equal(28, XCPlayerManager.instance.Player.GetGem());
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return Me().Gem == 28; }, 6000));
    }

    [Fact]
    public void BattleEndsWhenNoTroopsAreLeftOrTimeRunsOut()
    {
        // Ann's ballista stands over the landing place: one footman falls, none is left, defeat.
        GameServerPlayer ann = Other("Ann", 800);
        lock (GameServer.Sync)
            ann.Buildings.Add(new Dictionary<string, object> { { "build_id", 6 }, { "object_id", 15 }, { "pos", 12 * MapPos.MACRO_SIZE + 29 }, { "level", 1 }, { "upgrade_end", 0L }, { "collect_time", GameServer.Now } });
        // Two footmen stocked, one placed per battle.
        Stock(EFObjectID.AID_Footman, 2);
        SignInOn(SystemInfo.deviceUniqueIdentifier);
        Choose("OnMatchClick");
        Assert.True(Host.RunUntil(BattleReady, 3000));
        Fight(1);
        Assert.True(Host.RunUntil(() => ResultUI.instance.gameObject.activeSelf, 3000));
        Assert.Equal(0, Battle().aliveArmyCount);
        Assert.Equal(COCLocalization.L.IRT_DEFEAT, ResultUI.instance.m_Title.text);
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return ann.Defences.Count == 1 && ann.UnderAttackUntil == 0; }, 3000));
        // A defeat gives the defender a report with no stars and no shield.
        Assert.Equal(0, ann.Defences[0]["star"]);
        Assert.Equal(0, ann.ShieldEnd);
        ResultUI.instance.OnReturnHomeClick();
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && !EFGameManager.instance.isLock, 3000));

        // Against Bob the last footman fights on until the time is up.
        lock (GameServer.Sync) ann.ShieldEnd = GameServer.Now + 600;
        GameServerPlayer bob = Other("Bob", 800);
        Choose("OnMatchClick");
        Assert.True(Host.RunUntil(BattleReady, 3000));
        Assert.Equal(bob.Uid, XCPlayerManager.instance.Opponent.GUID);
        Fight(1);
        // The timer's prefix shows the battle-ends text.
        Assert.Equal(COCLocalization.L.IBT_BATTLEENDSIN + ":", Hud().m_BattleRemainPrefix.text);
        float start = Time.time;
        Assert.True(Host.RunUntil(() => ResultUI.instance.gameObject.activeSelf, 20000));
        // The result came no earlier than the battle's time limit in game time.
        Assert.True(Time.time - start >= EFGameManager.instance.BattleTime);
        Assert.Equal(1, Battle().aliveArmyCount);
        // The town centre survives, so the time limit ended the battle.
        Assert.True(Battle().townCenter.curHP > 0);
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return bob.Defences.Count == 1 && bob.UnderAttackUntil == 0; }, 3000));
    }
}
