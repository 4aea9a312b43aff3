using System;
using System.Collections.Generic;
using EZProtocol;
using EmpireForce;
using UnityEngine;
using Xunit;

// Unions, troops sent, rankings, the colosseum and the cross-server challenge, from the Player's start
// (signed in, home base loaded); other players are players the server stores.
public class UnionTests
{
    static int sPhones;
    static int sNames;

    public UnionTests()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
        Host.Reset(false);
        SystemInfo.deviceUniqueIdentifier = "union-phone-" + (++sPhones);
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
    }

    static GameServerPlayer Me()
    {
        return GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier);
    }

    // A player the server stores, on this server, with a base of its own.
    static GameServerPlayer Other(string name, int achievePoint)
    {
        lock (GameServer.Sync)
        {
            GameServerPlayer p = new GameServerPlayer();
            p.Uid = "union-player-" + (++sNames);
            p.Nickname = name + sNames;
            p.AchievePoint = achievePoint;
            p.ServerId = Me().ServerId;
            p.AddStartingBase(GameServer.Now);
            GameServer.Players[p.Uid] = p;
            return p;
        }
    }

    static GameServerUnion UnionOf(GameServerPlayer leader, string name)
    {
        lock (GameServer.Sync)
        {
            GameServerUnion u = new GameServerUnion();
            u.Id = "union-" + (++sNames);
            u.Name = name + " " + sNames;
            u.Slogan = "Ride at dawn";
            u.Flag = 4;
            GameServer.Unions[u.Id] = u;
            leader.UnionId = u.Id;
            leader.UnionRole = GameServer.RoleCaesar;
            return u;
        }
    }

    // The base gets the empire castle (troops asked for, and counted in battle), and the game starts again.
    static void StartAgainWithCastle()
    {
        lock (GameServer.Sync)
        {
            Me().Buildings.Add(new Dictionary<string, object> { { "build_id", 90 }, { "object_id", (int)EFObjectID.BID_SmallCastle },
                { "pos", 26 * MapPos.MACRO_SIZE + 26 }, { "level", 1 }, { "upgrade_end", 0L }, { "collect_time", GameServer.Now } });
        }
        Host.Reset(true);
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
    }

    static void Send(WWWMessage m)
    {
        WorseAgent.PushMessage(m);
        Assert.True(Host.RunUntil(() => m.RecvData != null, 3000));
    }

    static string Tip()
    {
        return EFGlobal.instance.popupTips.m_Label.text;
    }

    // Tips show one after another: waits until this one is up.
    static void AssertTip(string text)
    {
        Assert.True(Host.RunUntil(() => Tip() == text, 3000), "tip shown: " + Tip());
    }

    static void SyncGems(int gem)
    {
        lock (GameServer.Sync) { Me().Gem = gem; }
        EvtGetGem g = new EvtGetGem();
        g.setData();
        Send(g);
        Assert.Equal(gem, XCPlayerManager.instance.Player.GetGem());
    }

    [Fact]
    public void UnionIsSearchedJoinedLeftCreatedAndRun()
    {
        GameServerPlayer me = Me();
        GameServerPlayer ann = Other("Ann", 4000);
        GameServerUnion sun = UnionOf(ann, "Sun Riders");
        lock (GameServer.Sync)
        {
            ann.Star = 7;
            ann.CwAttackCount = 2;
        }

        EvtGetUnionWithName search = new EvtGetUnionWithName();
        search.setData(sun.Name.ToLowerInvariant(), 10);
        Send(search);
        Assert.True(search.getData());
        Assert.Equal(sun.Id, Assert.Single(XCPlayerManager.instance.guildSearch).GuildID);
        EvtGetRandomUnions random = new EvtGetRandomUnions();
        random.setData(50);
        Send(random);
        Assert.True(random.getData());
        Assert.Contains(XCPlayerManager.instance.guildJoin, g => g.GuildID == sun.Id && g.MemberCount == 1 && g.ReputationPoint == 4000);

        EvtUnionOpEvent join = new EvtUnionOpEvent();
        join.setDataAdd(sun.Id);
        Send(join);
        Assert.True(join.getData());
        Assert.Equal(sun.Id, me.UnionId);
        EvtUnionOpEvent members = new EvtUnionOpEvent();
        members.setDataGetNumbers(sun.Id);
        Send(members);
        Assert.True(members.getData());
        GuildDetailData detail = XCPlayerManager.instance.guildDetail;
        Assert.Equal("Ride at dawn", detail.Description);
        Assert.Equal(2, detail.guildMemberDetail.Count);
        // Her empire-task points and her medals (what her war fights added to her faction's score).
        Assert.Contains(detail.guildMemberDetail, m => m.UID == ann.Uid && m.Job == GameServer.RoleCaesar && m.Pep == 7 && m.Medal == 2 * GameServer.CwAttackScore);

        EvtUnionOpEvent quit = new EvtUnionOpEvent();
        quit.setDataQuit();
        Send(quit);
        Assert.True(quit.getData());
        Assert.Equal("-1", me.UnionId);

        // Right after leaving, a new union waits out the interval; then it costs the server's gems.
        SyncGems(GameServer.UnionCreateGem + 5);
        EvtCreateUnion early = new EvtCreateUnion();
        early.setData("Iron Wolves " + sNames, "Hold", 3, 0);
        Send(early);
        Assert.False(early.getData());
        string wait = COCLocalization.L.MSG_JOINEMPIREWAIT.Split('{')[0];
        Assert.True(Host.RunUntil(() => Tip().StartsWith(wait), 3000));
        GameServer.ClockOffset = GameServer.UnionJoinInterval;
        try
        {
            EvtCreateUnion create = new EvtCreateUnion();
            create.setData("Iron Wolves " + sNames, "Hold", 3, 0);
            Send(create);
            Assert.True(create.getData());
        }
        finally
        {
            GameServer.ClockOffset = 0;
        }
        Assert.Equal(5, me.Gem);
        Assert.Equal(5, XCPlayerManager.instance.Player.GetGem());
        GameServerUnion mine = GameServer.Unions[me.UnionId];
        Assert.Equal(GameServer.RoleCaesar, me.UnionRole);

        GameServerPlayer bob = Other("Bob", 100);
        EvtGetRandomPlayers invite = new EvtGetRandomPlayers();
        invite.setData(1000);
        Send(invite);
        Assert.True(invite.getData());
        Assert.Contains(XCPlayerManager.instance.invitePlayers, p => p.UID == bob.Uid && p.ReputationPoint == 100);
        Assert.DoesNotContain(XCPlayerManager.instance.invitePlayers, p => p.UID == ann.Uid);
        lock (GameServer.Sync) { bob.UnionId = mine.Id; }

        EvtUpdateMemberResponsibility role = new EvtUpdateMemberResponsibility();
        role.setData(bob.Uid, GameServer.RoleElder);
        Send(role);
        Assert.Equal(GameServer.RoleElder, bob.UnionRole);
        EvtUpdateUnionData slogan = new EvtUpdateUnionData();
        slogan.setData("Hold the line", 2, 5);
        Send(slogan);
        slogan.getData();
        Assert.Equal("Hold the line", mine.Slogan);
        Assert.Equal(5, mine.Flag);
        Assert.Equal("Hold the line", XCPlayerManager.instance.Player.GuildInfo.Description);

        EvtUnionOpEvent kick = new EvtUnionOpEvent();
        kick.setDataKick(bob.Uid);
        Send(kick);
        Assert.True(kick.getData());
        Assert.Equal("-1", bob.UnionId);
    }

    [Fact]
    public void SoldiersGoToTheMemberWhoAskedAndTheCastleRoomIsReported()
    {
        GameServerPlayer me = Me();
        GameServerPlayer ann = Other("Ann", 500);
        GameServerUnion sun = UnionOf(ann, "Sun Riders");
        lock (GameServer.Sync)
        {
            me.UnionId = sun.Id;
            me.Army.Storage[EFUtility.TID_C2S(EFObjectID.AID_BombTrojans)] = 6;
            ann.SoldierVolTotal = 18;
        }
        ArmyMessage request = new ArmyMessage();
        request.c0_player_id = ann.Uid;
        request.d_message_id = "ask-1";
        request.e_current = 5;
        request.f_max = 20;
        SendSelectSoldier card = Host.CreateSceneObject("SendSelectSoldier", typeof(SendSelectSoldier)).GetComponent<SendSelectSoldier>();
        card.Init(new ArmyData { avatar_id = (int)EFObjectID.AID_BombTrojans, level = 2, num = 6 }, 4);
        Assert.Equal("4/6", card.m_Count.text);

        bool? sent = null;
        new EvtSendSoldier(new MsgSendSoldier(request), card, ok => sent = ok);
        Assert.True(Host.RunUntil(() => sent != null, 3000));
        Assert.True(sent);
        Assert.Equal(4 * 2, ann.SoldierVolCur);
        Assert.Equal(4, ann.ReceivedSoldiers);
        Assert.Equal(4, me.SentSoldiers);
        Assert.Equal(new object[] { me.Uid, "ask-1", (int)EFObjectID.AID_BombTrojans, 2, 4, 2 }, ann.CastleTroops[0]);
        Assert.Equal(2, me.Army.Stored(EFUtility.TID_C2S(EFObjectID.AID_BombTrojans)));

        // More than the room left is refused whole.
        card.Init(new ArmyData { avatar_id = (int)EFObjectID.AID_BombTrojans, level = 2, num = 6 }, 6);
        sent = null;
        new EvtSendSoldier(new MsgSendSoldier(request), card, ok => sent = ok);
        Assert.True(Host.RunUntil(() => sent != null, 3000));
        Assert.False(sent);
        Assert.Equal(8, ann.SoldierVolCur);

        // The army view's request button tells the members the castle's room, then waits out the interval.
        StartAgainWithCastle();
        GuildInfoData guild = XCPlayerManager.instance.Player.GuildInfo;
        Assert.True(guild.HasGuild);
        Assert.Equal(sun.Name, guild.GuildName);
        EmpireCastle castle = EFCamera.instance.buildSceneManager.empireCastle;
        Assert.True(castle.housingSpace > 0);
        Touches.Press(XCGameManager.instance.buildUI, "ArmyButton");
        ViewUI view = ArmyUI.instance.GetComponentInChildren<ViewUI>();
        view.SendMessage("OnRequestArmyClick");
        Assert.True(Host.RunUntil(() => me.SoldierVolTotal == castle.housingSpace, 3000));
        Assert.Equal(castle.curHoursed, me.SoldierVolCur);
        AssertTip(COCLocalization.L.SCM_TROOPREQUEST);
        view.SendMessage("OnRequestArmyClick");
        AssertTip(COCLocalization.L.SCM_WAITFORDONATE);

        // Ann's next start: her castle's troops come with her role data, into her stock (Cat's base is hers to attack).
        GameServerPlayer cat = Other("Cat", 0);
        lock (GameServer.Sync)
        {
            foreach (GameServerPlayer p in GameServer.Players.Values)
                if (p != cat) p.ShieldEnd = GameServer.Now + 3600;
            ann.DeviceId = "sdkann-phone-" + sPhones;
            ann.Tutorial = -1;
        }
        Host.Reset(false);
        SystemInfo.deviceUniqueIdentifier = "ann-phone-" + sPhones;
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
        ArmyData troops = Assert.Single(XCPlayerManager.instance.mArmyData.storageList);
        Assert.Equal((int)EFObjectID.AID_BombTrojans, troops.avatar_id);
        Assert.Equal(4, troops.num);
        // So her castle's room reads empty to her request; the server still counts the 8 it holds.
        Touches.Press(XCGameManager.instance.buildUI, "ArmyButton");
        ArmyUI.instance.GetComponentInChildren<ViewUI>().SendMessage("OnRequestArmyClick");
        Assert.True(Host.RunUntil(() => ann.SoldierVolTotal == EFCamera.instance.buildSceneManager.empireCastle.housingSpace, 3000));
        Assert.Equal(8, ann.SoldierVolCur);
        // Sent into battle, they leave her castle at the server, and its room with them.
        Touches.Press(XCGameManager.instance.buildUI, "BattleButton");
        BattleChooseUI.instance.SendMessage("OnMatchClick");
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Battle && !EFGameManager.instance.isLock, 3000));
        for (int i = 0; i < 4; i++)
            Touches.TapCell(29, 17);
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) return ann.CastleTroops.Count == 0; }, 3000));
        Assert.Equal(0, ann.SoldierVolCur);
    }

    [Fact]
    public void RankingsFillTheRankLists()
    {
        GameServerPlayer ann = Other("Ann", 900000000);
        GameServerPlayer bob = Other("Bob", 800000000);
        GameServerUnion sun = UnionOf(ann, "Sun Riders");
        GameServerUnion moon = UnionOf(bob, "Moon Guard");
        long awardTime = GameServer.PlayerAwardTime;
        lock (GameServer.Sync)
        {
            bob.SentSoldiers = 1000000;
            GameServer.PlayerAwardTime = GameServer.Now + 3600;
            GameServer.UnionReward.Clear();
            GameServer.UnionReward.AddRange(new[] { 5, 3 });
            GameServer.UnionReward10.Clear();
            GameServer.UnionReward10.Add(2);
        }
        EvtGetTopUnionsAwardsDetail.Clear();

        Touches.Press(XCGameManager.instance.buildUI, "MailButton");
        EmpireAndRankUI.instance.SendMessage("OnRankClick");
        XCPlayerManager pm = XCPlayerManager.instance;
        // Under the honour the league's join tip names, the league shows the tip instead.
        Assert.True(Host.RunUntil(() => pm.playerRank.Count > 1 && pm.guildRank.Count > 1 && pm.actieveRank.Count > 1
            && pm.challengeRank.Count > 1 && !TournamentUI.instance.m_ListRoot.activeSelf, 3000));
        Assert.True(TournamentUI.instance.m_EmptyRoot.activeSelf);
        Assert.Contains(GameServer.LeagueMinAchievePoint + "[-]", COCLocalization.CN.DAILY_TournamentJoinTips);
        Assert.Equal(COCLocalization.L.DAILY_TournamentJoinTips, TournamentUI.instance.m_Empty.text);
        Assert.Equal(ann.Uid, pm.playerRank[0].UID);
        Assert.Equal(bob.Uid, pm.playerRank[1].UID);
        Assert.Equal(sun.Name, pm.playerRank[0].GuildName);
        Assert.True(pm.playerRank[0].CanBeAttacked);
        Assert.False(pm.playerRank.Find(r => r.UID == Me().Uid).CanBeAttacked);
        Assert.StartsWith("1. " + ann.Nickname + " [" + sun.Name + "]  900000000", EmpireAndRankUI.instance.m_RankList.text);
        Assert.Equal(new[] { sun.Id, moon.Id }, new[] { pm.guildRank[0].GuildID, pm.guildRank[1].GuildID });
        Assert.Equal(-1, pm.guildRank[0].OldRank);
        Assert.Equal(moon.Id, pm.actieveRank[0].GuildID);
        Assert.Equal(1000000, pm.actieveRank[0].ReputationPoint);
        Assert.Equal(ann.Uid, pm.challengeRank[0].UID);
        Assert.Equal("900000000", ChallengeRow(ann).lblPoint.text);

        Assert.True(Host.RunUntil(() => EvtGetTopUnionsAwardsDetail.mTotalCount == 5 + 3 + 10 * 2, 3000));
        Assert.Equal(GameServer.Players.Count, EvtGetTopUnionsAwardsDetail.sEffectPlayerCount);
        EFGameManager.instance.NeedUpdateAwardTime();
        Assert.True(Host.RunUntil(() => pm.PlayerRankAwardTime == GameServer.PlayerAwardTime, 3000));
        GameServer.PlayerAwardTime = awardTime;
        // A board asked for again shows where each one stood before; with the honour, the league is open.
        lock (GameServer.Sync) { Me().AchievePoint = GameServer.LeagueMinAchievePoint; }
        EmpireAndRankUI.instance.SendMessage("OnRankClick");
        Assert.True(Host.RunUntil(() => pm.guildRank.Count > 0 && pm.guildRank[0].OldRank == 1 && pm.mTournamentRankData.Count > 1, 3000));
        Assert.Equal(ann.Uid, pm.mTournamentRankData[0].uid);
        Assert.StartsWith("1. " + ann.Nickname, TournamentUI.instance.m_List.text);
        Assert.False(TournamentUI.instance.m_EmptyRoot.activeSelf);
    }

    [Fact]
    public void ColosseumEnergyIsBoughtWithGemsAndAFightScores()
    {
        GameServerPlayer me = Me();
        GameServerPlayer ann = Other("Ann", 0);
        // Both line up a hero (the game starts again to read the player's).
        lock (GameServer.Sync)
        {
            ann.ColosseoScore = 1000000;
            // Next to her in the standings: the opponents found are the players ranked nearest.
            me.ColosseoScore = 999999;
            me.Heroes.Add(new Dictionary<string, object> { { "hero_id", 601 }, { "level", 20 }, { "star", 1 }, { "hp", 1755 }, { "pvp_pos", 0 } });
            ann.Heroes.Add(new Dictionary<string, object> { { "hero_id", 602 }, { "level", 1 }, { "star", 1 }, { "hp", 900 }, { "pvp_pos", 0 } });
        }
        Host.Reset(true);
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
        OpenArena();
        // The standings come (an earlier window's stay until then): Ann leads.
        Assert.True(Host.RunUntil(() => FAData.sLeaderboardData != null && FAData.sLeaderboardData.Length > 0 && FAData.sLeaderboardData[0].mPlayerGUID == ann.Uid, 3000));
        Assert.Equal(GameServer.ColosseoEnergyMax, FAData.sChallengeCount);

        // The challenge button finds Ann; with no energy left, a press on her row brings the prompt: it
        // offers a pack for gems, and confirming buys it on the server.
        lock (GameServer.Sync) { me.ColosseoEnergy = 0; }
        PressOpponent(ann.Uid);
        GemPromptBox prompt = XCGameManager.instance.gemPrompUI;
        Assert.True(Host.RunUntil(() => prompt.gameObject.activeSelf, 3000));
        Assert.Equal(GameMode.MODE_Build, XCGameManager.instance.currentMode);
        Assert.Equal("50", prompt.m_GemCount.text);
        SyncGems(80);
        prompt.SendMessage("OnClickConfirm");
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.Player.GetGem() == 30, 3000));
        Assert.Equal(30, me.Gem);
        Assert.Equal(5, me.ColosseoEnergy);
        Assert.Equal(5, FAData.sChallengeCount);

        // Fighting her spends energy, her hero falls to the player's and the fight's end reports the
        // win: the result screen shows the score it got.
        PressOpponent(ann.Uid);
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_PVP, 3000));
        Assert.Equal(4, me.ColosseoEnergy);
        Assert.True(Host.RunUntil(() => CW2ResultUI.instance.m_LblNormalGotGold.text == PvPPredefinedData.Instance.pvpWin.ToString(), 6000));
        Assert.Equal(999999 + PvPPredefinedData.Instance.pvpWin, me.ColosseoScore);
        Assert.Equal(1000000 - PvPPredefinedData.Instance.pvpWin, ann.ColosseoScore);
        CW2ResultUI.instance.OnReturnHomeClick();
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Build && EFGameManager.instance.IsLoadDataComplete, 3000));

        // Without a hero in the line-up the next fight is lost; the score falls no lower than 0, and
        // the result screen shows the change the server made.
        lock (GameServer.Sync)
        {
            me.ColosseoScore = 5;
            me.Heroes[0]["pvp_pos"] = -1;
        }
        Host.Reset(true);
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
        OpenArena();
        PressOpponent(null);
        // Read once the count up is done (it lasts 2 s without a star), not on its way.
        Assert.True(Host.RunUntil(() => CW2ResultUI.instance.UIState == CocUIBase.State.Opened, 6000));
        Host.RunSeconds(2f);
        Assert.Equal("-5", CW2ResultUI.instance.m_LblNormalGotGold.text);
        Assert.Equal(0, me.ColosseoScore);
    }

    // The inbox (the HUD's mail button) on its rankings tab, with the challenge board come.
    static void OpenChallengeBoard()
    {
        Touches.Press(XCGameManager.instance.buildUI, "MailButton");
        EmpireAndRankUI.instance.SendMessage("OnRankClick");
        Assert.True(Host.RunUntil(() => EmpireAndRankUI.instance.m_ChallengeRankGrid.transform.childCount > 0, 3000));
    }

    // p's row on the challenge board (its rows stand in the board's order).
    static ChallengeRankCardUI ChallengeRow(GameServerPlayer p)
    {
        int i = XCPlayerManager.instance.challengeRank.FindIndex(r => r.UID == p.Uid);
        ChallengeRankCardUI row = EmpireAndRankUI.instance.m_ChallengeRankGrid.transform.GetChild(i).GetComponent<ChallengeRankCardUI>();
        Assert.Equal(p.Nickname, row.lblName.text);
        return row;
    }

    // The HUD's battle button, then the arena entry of the battle choice window.
    internal static void OpenArena()
    {
        Touches.Press(XCGameManager.instance.buildUI, "BattleButton");
        Touches.Press(BattleChooseUI.instance.m_ChoosePanel.transform, "ArenaButton");
    }

    // The colosseum window's challenge button, pressed till the opponents it finds come (presses while the
    // window waits for a reply are ignored), then a press on the row of the one with uid (null: the first).
    internal static void PressOpponent(string uid)
    {
        FALeaderboard window = GameObject.Find("FALeaderboard(Clone)").GetComponent<FALeaderboard>();
        FALeaderboardData[] found = FAData.sOpponentsData;
        Assert.True(Host.RunUntil(() => { if (FAData.sOpponentsData != found) return true; window.SendMessage("OnChallengeClick"); return false; }, 3000));
        Touches.Press(window.m_OpponentGrid.transform.GetChild(Array.FindIndex(FAData.sOpponentsData, o => uid == null || o.mPlayerGUID == uid)), "");
    }

    [Fact]
    public void CrossServerChallengeTellsWhyItIsRefusedFightsAndLogs()
    {
        GameServerPlayer me = Me();
        // Past the tutorial (its battles count no honour), with footmen trained.
        lock (GameServer.Sync)
        {
            me.Tutorial = -1;
            me.Army.Storage[EFUtility.TID_C2S(EFObjectID.AID_Footman)] = 40;
        }
        StartAgainWithCastle();
        GameServerPlayer ann = Other("Ann", GameServer.ChallengeMinAchievePoint + 100);
        // A press on her row of the challenge board challenges her; with her points fallen since, the server refuses.
        OpenChallengeBoard();
        ChallengeRankCardUI her = ChallengeRow(ann);
        lock (GameServer.Sync) { ann.AchievePoint = GameServer.ChallengeMinAchievePoint; }
        Touches.Press(her, "");
        AssertTip(COCLocalization.L.IBT_ChallengeTips11);
        Assert.Equal(GameMode.MODE_Build, XCGameManager.instance.currentMode);

        lock (GameServer.Sync) { ann.AchievePoint = GameServer.ChallengeMinAchievePoint + 100; }
        Touches.Press(her, "");
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Battle, 3000));
        Assert.Equal(ann.Uid, XCPlayerManager.instance.Opponent.GUID);
        Assert.Equal(GameServer.ChallengeTimes - 1, me.ChallengeLeft);

        // Her base falls to the footmen: the battle's save carries the honour won, the end counts it no second time.
        XCBattleSceneManager battle = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        for (int i = 0; i < 40; i++)
            Touches.TapCell(29 + i % 3, 17);
        Assert.True(Host.RunUntil(() => me.ChallengeBattleId == null, 20000));
        Assert.Equal(3, battle.star);
        Assert.Equal((3 * GameServer.ChallengeStarPoint).ToString(), ResultUI.instance.m_Points.text);
        Assert.Equal(3 * GameServer.ChallengeStarPoint, me.AchievePoint);

        ResultUI.instance.OnReturnHomeClick();
        Assert.True(Host.RunUntil(() => XCGameManager.instance.currentMode == GameMode.MODE_Build, 3000));
        Touches.Press(XCGameManager.instance.buildUI, "MailButton");
        EmpireAndRankUI.instance.SendMessage("OnChallengeLogClick", true);
        Assert.True(Host.RunUntil(() => EmpireAndRankUI.instance.m_ChallengeLogGrid.transform.childCount == 1, 3000));
        ChallengeLogCardUI row = EmpireAndRankUI.instance.m_ChallengeLogGrid.transform.GetChild(0).GetComponent<ChallengeLogCardUI>();
        Assert.Equal(ann.Nickname, row.mDefenceName.text);
        Assert.False(row.mDefenceEmpirePart.activeSelf);
        // The fight took the game's clock past the "just now" of the log's first seconds.
        Assert.Matches("^[0-9]+s$", row.mTime.text);
        Assert.Equal(3, XCPlayerManager.instance.challengeLog[0].star);
        Assert.Equal(3, Array.FindAll(row.mStar, s => s.gameObject.activeSelf).Length);
    }

    [Fact]
    public void UnionRulesRefuseWhatTheRolesAndRoomDoNotAllow()
    {
        GameServerPlayer me = Me();
        GameServerPlayer ann = Other("Ann", 100);
        GameServerUnion sun = UnionOf(ann, "Sun Riders");
        EvtGetUnionWithName miss = new EvtGetUnionWithName();
        miss.setData("no such union at all", 10);
        Send(miss);
        Assert.False(miss.getData());
        Assert.Empty(XCPlayerManager.instance.guildSearch);
        AssertTip(COCLocalization.L.MSG_NotFoundUnion);

        // Too few gems: refused, and the client takes the server's count.
        SyncGems(GameServer.UnionCreateGem - 1);
        EvtCreateUnion poor = new EvtCreateUnion();
        poor.setData("Poor " + sNames, "", 1, 0);
        Send(poor);
        Assert.False(poor.getData());
        Assert.Equal(GameServer.UnionCreateGem - 1, me.Gem);
        Assert.DoesNotContain(GameServer.Unions.Values, u => u.Name == "Poor " + sNames);
        // A name taken.
        SyncGems(GameServer.UnionCreateGem);
        EvtCreateUnion taken = new EvtCreateUnion();
        taken.setData(sun.Name.ToUpperInvariant(), "", 1, 0);
        Send(taken);
        Assert.False(taken.getData());
        AssertTip(COCLocalization.L.IET_ET_E_NOEMPIRE);

        // Full, or the union asks more achievement points than the player has.
        EvtUnionOpEvent join = new EvtUnionOpEvent();
        lock (GameServer.Sync) { sun.MaxNum = 1; }
        join.setDataAdd(sun.Id);
        Send(join);
        Assert.False(join.getData());
        lock (GameServer.Sync) { sun.MaxNum = 50; sun.Restriction = 10; }
        join = new EvtUnionOpEvent();
        join.setDataAdd(sun.Id);
        Send(join);
        Assert.False(join.getData());
        lock (GameServer.Sync) { sun.Restriction = 0; }
        join = new EvtUnionOpEvent();
        join.setDataAdd(sun.Id);
        Send(join);
        Assert.True(join.getData());

        // A plain member kicks nobody and changes nothing of the union.
        EvtUnionOpEvent kick = new EvtUnionOpEvent();
        kick.setDataKick(ann.Uid);
        Send(kick);
        Assert.False(kick.getData());
        Assert.Equal(sun.Id, ann.UnionId);
        EvtUpdateUnionData slogan = new EvtUpdateUnionData();
        slogan.setData("Mine now", 0, 1);
        Send(slogan);
        Assert.Equal("Ride at dawn", sun.Slogan);

        // Impeaching the leader works only while the leader is away; the roles swap.
        lock (GameServer.Sync) { ann.Online = true; }
        EvtImpeachMemberResponsibility impeach = new EvtImpeachMemberResponsibility();
        impeach.setData(ann.Uid);
        Send(impeach);
        impeach.getData();
        Assert.Equal(GameServer.RoleCaesar, ann.UnionRole);
        AssertTip(COCLocalization.L.MSG_ImpeachFail);
        lock (GameServer.Sync) { ann.Online = false; }
        impeach = new EvtImpeachMemberResponsibility();
        impeach.setData(ann.Uid);
        Send(impeach);
        impeach.getData();
        Assert.Equal(GameServer.RoleCaesar, me.UnionRole);
        Assert.Equal(GameServer.RoleMember, ann.UnionRole);
        Assert.Equal(GameServer.RoleCaesar, XCPlayerManager.instance.Player.GuildInfo.Job);

        // The leader leaving hands the union on.
        EvtUnionOpEvent quit = new EvtUnionOpEvent();
        quit.setDataQuit();
        Send(quit);
        Assert.Equal(GameServer.RoleCaesar, ann.UnionRole);
        Assert.True(GameServer.Unions.ContainsKey(sun.Id));
    }

    [Fact]
    public void ChallengeBoardLeavesUnionMatesAloneRefusesSpentTriesAndTheLogFiltersMine()
    {
        GameServerPlayer me = Me();
        GameServerPlayer ann = Other("Ann", GameServer.ChallengeMinAchievePoint + 1);
        GameServerPlayer bob = Other("Bob", GameServer.ChallengeMinAchievePoint + 1);
        GameServerUnion sun = UnionOf(ann, "Sun Riders");
        lock (GameServer.Sync) { me.UnionId = sun.Id; }
        // A union mate's row is not to be challenged: a press asks nothing, though the player has left
        // since (the board asked again, in queue after it, shows her to be challenged).
        OpenChallengeBoard();
        lock (GameServer.Sync) { me.UnionId = "-1"; }
        Touches.Press(ChallengeRow(ann), "");
        EmpireAndRankUI.instance.SendMessage("OnRankClick");
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.challengeRank.Find(r => r.UID == ann.Uid).CanBeAttacked, 3000));
        Assert.Null(me.ChallengeBattleId);
        lock (GameServer.Sync) { me.ChallengeLeft = 0; }
        Touches.Press(ChallengeRow(bob), "");
        AssertTip(COCLocalization.L.IBT_ChallengeTips4);
        Assert.Equal(GameMode.MODE_Build, XCGameManager.instance.currentMode);
        Assert.Null(bob.ChallengeOpponent);
        Assert.Null(me.ChallengeBattleId);

        // A fight between two others is in the whole log, not in mine.
        lock (GameServer.Sync)
        {
            GameServer.ChallengeLogs.Add(new object[] { ann.Uid, ann.Nickname, 1, sun.Name, sun.Flag, bob.Uid, bob.Nickname, 2, "", -1, 3, GameServer.Now - 90 });
        }
        Touches.Press(XCGameManager.instance.buildUI, "MailButton");
        EmpireAndRankUI.instance.SendMessage("OnChallengeLogClick", true);
        Assert.True(Host.RunUntil(() => EmpireAndRankUI.instance.m_ChallengeLogGrid.transform.childCount == 0 && XCPlayerManager.instance.challengeLog.Count == 0, 3000));
        EmpireAndRankUI.instance.SendMessage("OnChallengeLogClick", false);
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.challengeLog.Exists(l => l.attackID == ann.Uid && l.defenceID == bob.Uid), 3000));
        Host.Frame();
        ChallengeLogCardUI row = null;
        foreach (Transform t in EmpireAndRankUI.instance.m_ChallengeLogGrid.transform)
        {
            ChallengeLogCardUI card = t.GetComponent<ChallengeLogCardUI>();
            if (card.mAttackName.text == ann.Nickname)
                row = card;
        }
        Assert.NotNull(row);
        Assert.True(row.mAttackEmpirePart.activeSelf);
        Assert.Equal(sun.Name, row.mAttackEmpireName.text);
        Assert.Equal("ES" + sun.Flag, row.mAttackEmpireIcon.spriteName);
        Assert.False(row.mDefenceEmpirePart.activeSelf);
        Assert.StartsWith("1m", row.mTime.text);
    }

    [Fact]
    public void ColosseumRefusesAFightItDidNotStartAndEnergyThePurseCannotPay()
    {
        GameServerPlayer me = Me();
        GameServerPlayer ann = Other("Ann", 0);
        FAData.sCurrentBattleId = null;
        XCPlayerManager.instance.Opponent.GUID = ann.Uid;
        int code = 0;
        new EmpireForce.EvtColosseoChallengeComplete(true, (ok, c) => code = ok ? 1 : c);
        Assert.True(Host.RunUntil(() => code != 0, 3000));
        Assert.Equal(-1, code);
        Assert.Equal(COCLocalization.L.FA_BATTLEERROR, EFGlobal.instance.dialogUI.m_Message.text);
        Assert.Equal(GameServer.ColosseoStartScore, me.ColosseoScore);
        Assert.Equal(GameServer.ColosseoStartScore, ann.ColosseoScore);

        // The client still counts gems the server no longer holds: the server refuses, the purse follows it.
        SyncGems(60);
        lock (GameServer.Sync) { me.Gem = 20; }
        bool bought = false;
        new EmpireForce.EvtPurchaseColosseoChallengeTicket(ok => bought = ok);
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.Player.GetGem() == 20, 3000));
        Assert.False(bought);
        Assert.Equal(COCLocalization.L.SCM_NOTENOUGHDIOMAND, EFGlobal.instance.dialogUI.m_Message.text);
        Assert.Equal(GameServer.ColosseoEnergyMax, me.ColosseoEnergy);
    }
}
