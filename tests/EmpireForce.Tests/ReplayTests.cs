using System;
using System.Collections.Generic;
using EZProtocol;
using UnityEngine;
using Xunit;

// Replays from the Player's start: a defence watched again from the defence reports.
public class ReplayTests : IDisposable
{
    static int sRuns;
    const int Troops = 20;
    readonly GameServerPlayer raider;
    readonly GameServerPlayer guard;
    // The raid's stars, damage and units dropped.
    int mStar, mDamage, mUnits;
    string mHP;
    // The frames at which the damage rose, and to what: the battle's, then the replay's.
    string mTimeline = "";
    readonly int mLogFrom = Host.Log.Count;

    // Exceptions the game logged during this test.
    List<string> Exceptions()
    {
        List<string> found = new List<string>();
        lock (Host.Log)
            for (int i = mLogFrom; i < Host.Log.Count; i++)
                if (Host.Log[i].StartsWith("[Exception]"))
                    found.Add(Host.Log[i]);
        return found;
    }

    bool Track(XCHighLimitSceneManger scene, bool done)
    {
        string step = XCReplayManager.instance.fixedUpdateCount + ":" + scene.overallDamageRatio + " ";
        if (scene.overallDamageRatio > 0 && !mTimeline.EndsWith(":" + scene.overallDamageRatio + " "))
            mTimeline += step;
        return done;
    }

    // Each building's hit points left, in the base's order.
    static string HitPoints(XCHighLimitSceneManger scene)
    {
        string s = "";
        foreach (EFBuilding b in scene.GetBattleBuildingList())
            s += b.data.uniqueID + ":" + b.curHP + " ";
        return s;
    }

    // Two players past the tutorial on phones of their own; every other stored player is shielded away.
    public ReplayTests()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
        int n = ++sRuns;
        lock (GameServer.Sync)
        {
            foreach (GameServerPlayer p in GameServer.Players.Values)
                p.ShieldEnd = GameServer.Now + 3600;
            raider = Stored("raider-" + n);
            guard = Stored("guard-" + n);
            guard.ServerId = raider.ServerId;
        }
    }

    // The two leave the server's store (other areas' boards count its players).
    public void Dispose()
    {
        lock (GameServer.Sync)
        {
            GameServer.Players.Remove(raider.Uid);
            GameServer.Players.Remove(guard.Uid);
        }
    }

    static GameServerPlayer Stored(string id)
    {
        GameServerPlayer p = new GameServerPlayer { Uid = "replay-" + id, DeviceId = "sdk" + id, Nickname = id, Tutorial = -1, AchievePoint = 500 };
        p.AddStartingBase(GameServer.Now - 86400);
        GameServer.Players[p.Uid] = p;
        return p;
    }

    // The Player's start on this phone, until in the home base.
    static void Home(GameServerPlayer who)
    {
        Host.Reset(false);
        SystemInfo.deviceUniqueIdentifier = who.DeviceId.Substring(3);
        // One fixed step a frame (the Host's frame is 1/30 s): the test sees the step each change happens in.
        Time.fixedDeltaTime = 1f / 30f;
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
    }

    static XCBattleSceneManager Battle()
    {
        return EFCamera.instance.activeSceneManager as XCBattleSceneManager;
    }

    // The raider, with footmen trained, attacks the guard, dropping them beside the town centre until the fight ends.
    void Raid()
    {
        lock (GameServer.Sync)
            raider.Army.Storage[EFUtility.TID_C2S(EFObjectID.AID_Footman)] = Troops;
        Home(raider);
        Touches.Press(XCGameManager.instance.buildUI, "BattleButton");
        BattleChooseUI.instance.SendMessage("OnMatchClick");
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Battle && Battle() != null && !EFGameManager.instance.isLock, 3000));
        Assert.Equal(guard.Uid, XCPlayerManager.instance.Opponent.GUID);
        MapPos p = EFUtility.OneDimenToTwoDimen(Battle().townCenter.data.leftTopPos, ObjectType.OT_Building);
        for (int i = 0; i < Troops; i++)
        {
            MapPos q = p;
            q.x = Mathf.Clamp(p.x - 3 - i % 3, 0, 43);
            Touches.TapCell(q.x, q.y);
        }
        // The fight is over (all dropped units fallen): results, then home.
        Assert.True(Host.RunUntil(() => Track(Battle(), ResultUI.instance.gameObject.activeSelf), 20000));
        mStar = Battle().star;
        mDamage = Battle().overallDamageRatio;
        mUnits = XCPlayerManager.instance.battleData.BattleReplayData.Count;
        mHP = HitPoints(Battle());
        ResultUI.instance.OnReturnHomeClick();
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return AtHome() && guard.UnderAttackUntil == 0; }, 3000));
    }

    // The guard, signed in, presses Replay on the card of that battle in his defence reports.
    static void ReplayReport(string battleId)
    {
        // Opened, the inbox asks for the reports and fills when they come.
        Touches.Press(XCGameManager.instance.buildUI, "MailButton");
        List<BattleLogData> logs = XCPlayerManager.instance.battleLog;
        Assert.True(Host.RunUntil(() => EmpireAndRankUI.instance.m_InboxGrid.transform.childCount == logs.Count, 3000));
        BattleLogCardUI[] cards = EmpireAndRankUI.instance.m_InboxGrid.GetComponentsInChildren<BattleLogCardUI>();
        for (int i = 0; i < logs.Count; i++)
            if (logs[i].BattleId == battleId)
                cards[i].SendMessage("OnReplayClick");
    }

    void ReplayFirstReport()
    {
        Home(guard);
        ReplayReport((string)guard.Defences[0]["battle_id"]);
    }

    static bool InReplay()
    {
        return XCGameManager.instance.currentMode == GameMode.MODE_Replay && !EFGameManager.instance.isLock;
    }

    static bool AtHome()
    {
        return XCGameManager.instance.currentMode == GameMode.MODE_Build && !EFGameManager.instance.isLock
            && XCGameManager.instance.buildUI.gameObject.activeSelf && !XCGameManager.instance.ReplayUI.gameObject.activeSelf;
    }

    [Fact]
    public void ADefenceReplaysToTheBattlesStarsAndDamage()
    {
        Raid();
        int star = mStar, damage = mDamage, units = mUnits;
        Assert.True(star > 0 && damage > 0 && damage < 100 && units > 0);

        ReplayFirstReport();
        Assert.True(Host.RunUntil(InReplay, 3000));
        XCReplaySceneManager replay = (XCReplaySceneManager)EFCamera.instance.activeSceneManager;
        Assert.Equal(raider.Nickname, XCGameManager.instance.ReplayUI.m_EnemyName.text);
        Assert.True(replay.GetBattleBuildingList().Count >= 5);
        BattleData log = XCPlayerManager.instance.battleData;
        Assert.Equal(units, log.BattleReplayData.Count);
        // To the last recorded frame: the stars and damage the fight reached, then home.
        string battle = mTimeline;
        mTimeline = "";
        Assert.True(Host.RunUntil(() => Track(replay, XCReplayManager.instance.fixedUpdateCount >= log.BattleTime), 20000));
        Assert.Equal(battle, mTimeline);
        Assert.Equal(star, replay.star);
        Assert.Equal(damage, replay.overallDamageRatio);
        Assert.Equal(mHP, HitPoints(replay));
        Assert.Equal(damage + "%", XCGameManager.instance.ReplayUI.m_OverallDamagePercent.text);
        Assert.Equal(star, Array.FindAll(XCGameManager.instance.ReplayUI.m_OverallDamageStars, s => s.grayScale == 0f).Length);
        Assert.True(Host.RunUntil(AtHome, 3000));
        Assert.Empty(Exceptions());
    }

    [Fact]
    public void LeavingAReplayEarlyReturnsHome()
    {
        Raid();
        ReplayFirstReport();
        Assert.True(Host.RunUntil(InReplay, 3000));
        BattleData log = XCPlayerManager.instance.battleData;
        int first = ((RecordData)log.BattleReplayData[0]).ReleaseTime;
        Assert.True(Host.RunUntil(() => XCReplayManager.instance.fixedUpdateCount > first + 50, 3000));
        // The time left: the steps still to replay (the label was set before the last one) at the fixed step's length.
        int left = log.BattleTime - XCReplayManager.instance.fixedUpdateCount + 1;
        Assert.Equal(EFUtility.ConvertToString(Mathf.CeilToInt(left * Time.fixedDeltaTime)), XCGameManager.instance.ReplayUI.m_BattleRemainTimeText.text);
        XCReplayManager.instance.OnClickReplayReturn();
        Assert.True(Host.RunUntil(AtHome, 3000));
        Assert.True(XCReplayManager.instance.fixedUpdateCount < log.BattleTime);
        Assert.True(EFCamera.instance.buildSceneManager.gameObject.activeSelf);
        Assert.False(EFCamera.instance.replaySceneManager.gameObject.activeSelf);
    }

    // A report of another version asks first (cancel: nothing is fetched); one of the same version
    // but a later build replays, and with no log kept at the server gives its dialog, then home.
    [Fact]
    public void OtherVersionAsksAndAMissingLogIsToldThenHome()
    {
        string[] v = Config.Version.Split('.');
        lock (GameServer.Sync)
        {
            guard.Defences.Add(Report("old-" + sRuns, (int.Parse(v[0]) - 1) + "." + v[1] + "." + v[2] + "." + v[3]));
            guard.Defences.Add(Report("gone-" + sRuns, v[0] + "." + v[1] + "." + v[2] + ".99"));
        }
        Home(guard);
        DialogUI dialog = EFGlobal.instance.dialogUI;
        ReplayReport("old-" + sRuns);
        Assert.True(dialog.m_Root.activeSelf);
        Assert.Equal(COCLocalization.L.MSG_CannotReplayTips, dialog.m_Message.text);
        dialog.SendMessage("OnCancelClick");
        Host.Run(30);
        Assert.True(AtHome());
        Assert.False(dialog.m_Root.activeSelf);

        ReplayReport("gone-" + sRuns);
        Assert.True(Host.RunUntil(() => dialog.m_Root.activeSelf && !EFGameManager.instance.isLock, 3000));
        Assert.Equal(COCLocalization.L.IET_NOBATTLELOG2, dialog.m_Message.text);
        Assert.Equal("gone-" + sRuns, XCPlayerManager.instance.battleData.BattleID);
        dialog.SendMessage("OnOkClick");
        Assert.True(Host.RunUntil(AtHome, 3000));
    }

    Dictionary<string, object> Report(string battleId, string version)
    {
        return new Dictionary<string, object>
        {
            { "battle_id", battleId }, { "battle_time", GameServer.Now - 60 }, { "achieve_point", -10 }, { "is_revenged", false },
            { "attack_uid", raider.Uid }, { "nickname", raider.Nickname }, { "attack_achieve_point", 500 }, { "exp", 0 },
            { "loot_gold", 100 }, { "loot_oil", 100 }, { "union_id", "-1" }, { "version", version }, { "star", 1 }, { "destroy_percent", 40 },
            { "attack_spend", new List<object>() },
        };
    }
}
