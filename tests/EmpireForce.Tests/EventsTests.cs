using System;
using System.Collections;
using System.Collections.Generic;
using EZProtocol;
using UnityEngine;
using Xunit;

// Issue 6 from the Player's start (signed in, in the home base): battle reports, mail, news, gift
// codes, shop and achievements, daily activities, welfare, lantern riddles and the online bonus.
public class EventsTests
{
    static int sPhones;
    readonly GameServerPlayer me;

    // A returning player past the tutorial, on a phone of its own; the test stores what the server holds, then Home.
    public EventsTests()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Host.Reset(false);
        SystemInfo.deviceUniqueIdentifier = "events-phone-" + (++sPhones);
        lock (GameServer.Sync)
        {
            GameServer.News.Clear();
            GameServer.Activities.Clear();
            GameServer.Welfares.Clear();
            GameServer.Lanterns.Clear();
            GameServer.Sales.Clear();
            GameServer.GiftTownAbove = int.MaxValue;
            me = new GameServerPlayer { Uid = "events-" + sPhones, DeviceId = "sdk" + SystemInfo.deviceUniqueIdentifier, Tutorial = -1 };
            me.AddStartingBase(GameServer.Now - 86400);
            GameServer.Players[me.Uid] = me;
        }
    }

    // The Player's start, until signed in and in the home base.
    static void Home()
    {
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
    }

    // Sends a request the way its (unwritten) window would and waits for the reply.
    static T Send<T>(T msg) where T : WWWMessage
    {
        WorseAgent.PushMessage(msg);
        Assert.True(Host.RunUntil(() => msg.RecvData != null, 3000));
        return msg;
    }

    static MePlayerData Player { get { return XCPlayerManager.instance.Player; } }

    [Fact]
    public void AnAttackStoredAtTheServerShowsInTheDefenceReports()
    {
        lock (GameServer.Sync)
        {
            me.Defences.Add(new Dictionary<string, object>
            {
                { "battle_id", "b7" }, { "battle_time", GameServer.Now - 60 }, { "achieve_point", -12 }, { "is_revenged", false },
                { "attack_uid", "424242" }, { "nickname", "Raider" }, { "attack_achieve_point", 900 }, { "exp", 3300 },
                { "loot_gold", 350 }, { "loot_oil", 120 }, { "union_id", "-1" }, { "name", "" }, { "flag", 0 }, { "version", Config.Version },
                { "star", 2 }, { "destroy_percent", 64 },
                { "attack_spend", new List<object> { new Dictionary<string, object> { { "avatar_id", 203 }, { "level", 2 }, { "num", 15 } } } },
            });
        }
        Home();
        Assert.True(XCGameManager.instance.FastLogUI.activeSelf);
        FastBattleLogData fast = XCPlayerManager.instance.fastBattleLog[0];
        Assert.Equal("Raider", fast.NickName);
        Assert.Equal(-12, fast.ReputationPoint);
        BattleLogData log = XCPlayerManager.instance.battleLog[0];
        Assert.Equal("b7", log.BattleId);
        Assert.Equal("424242", log.EnemyId);
        Assert.Null(log.EnemyGuildId);
        Assert.Equal(350, log.EnemyGotGold);
        Assert.Equal(2, log.Star);
        Assert.Equal(15, log.EnemyArmy[0].num);
    }

    [Fact]
    public void MailListsTheMessagesAndReadingOneCollectsItsGems()
    {
        lock (GameServer.Sync)
        {
            me.Messages.Add(new Dictionary<string, object>
            {
                { "msg_type", 2 }, { "reward_reason", "compensation" }, { "msg_guid", "m1" }, { "sent_ts", GameServer.Now - 5 },
                { "content", "Sorry for the downtime" }, { "items", new List<object>() },
                { "attach", new List<object> { new Dictionary<string, object> { { "id", (int)EFObjectID.GID_DIAMOND }, { "num", 30 } } } },
            });
        }
        Home();
        EFMailData.SystemGift mail = (EFMailData.SystemGift)Assert.Single(XCPlayerManager.instance.mails);
        Assert.Equal("Sorry for the downtime", mail.Message);
        Assert.Equal(EFObjectID.GID_DIAMOND, mail.GiftId[0]);

        int gem = Player.GetGem();
        EvtReadMail read = new EvtReadMail();
        read.setData(mail.MailId);
        Assert.True(Send(read).getData());
        Assert.Equal(gem + 30, Player.GetGem());
        Assert.False(ProcessingMask.IsActive);
        EFGameManager.instance.UpdateAllMails();
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.mails.Count == 0, 3000));
    }

    static Dictionary<string, object> News(string id, string title, string content, long ts)
    {
        string lang = ConfigData.LanguageName[(int)XCSaveDataManager.instance.configData.language];
        return new Dictionary<string, object>
        {
            { "msg_guid", id }, { "title", title }, { "content", content }, { "msg_type", 0 }, { "sent_ts", ts },
            { "display_weight", 1 }, { "server_id", XCPlayerManager.instance.Player.SERVER_ID }, { "lang", lang },
        };
    }

    [Fact]
    public void NewsComeWithTheSignInAreCachedAndShownOnACard()
    {
        EvtGetAnnouncement.Clear();
        lock (GameServer.Sync)
            GameServer.News.Add(News("n1", "Spring festival", "Lanterns all week", GameServer.Now - 30));
        Home();
        Announcement news = Assert.Single(XCPlayerManager.instance.announcemnets);
        Assert.Equal("Spring festival", news.Title);
        Assert.Contains("Lanterns all week", PlayerPrefs.GetString("AnnoCache"));
        Assert.True(AnnounceLog.instance.gameObject.activeSelf);
        Assert.Contains("Lanterns all week", AnnounceLog.instance.m_Content.text);

        // Within half an hour the next call is answered from memory, at once, whatever the server has.
        lock (GameServer.Sync)
            GameServer.News.Add(News("n2", "Maintenance", "Tonight", GameServer.Now));
        int calls = 0;
        EvtGetAnnouncement.GetFromCacheOrServer(XCPlayerManager.instance.Player.SERVER_ID, () => calls++);
        Assert.Equal(1, calls);
        Assert.Same(news, Assert.Single(XCPlayerManager.instance.announcemnets));

        AnnounceCardUI card = Host.CreateSceneObject("AnnounceCard", typeof(BoxCollider), typeof(AnnounceCardUI)).GetComponent<AnnounceCardUI>();
        card.transform.SetParent(AnnounceLog.instance.transform, false);
        UILabelEx board = Host.CreateSceneObject("Board", typeof(UILabelEx)).GetComponent<UILabelEx>();
        card.InitAnnounce(news, board, AnnounceLog.instance);
        Assert.Equal("Spring festival", card.txtTitle.text);
        card.SendMessage("OnAnnounceClick");
        Assert.Equal("Lanterns all week", board.text);
        Assert.Equal("V2-ProgressYellow", card.backGround.spriteName);

        // Closing the news lets the home base go on to the daily welfare (fetched in the background).
        lock (GameServer.Sync)
            GameServer.Welfares.Add(new GameServer.Welfare { Id = (int)EFObjectID.WEL_Accumulative, End = GameServer.Now + 600, RewardEnd = GameServer.Now + 600 });
        AnnounceLog.instance.SendMessage("OnCloseClick");
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.mWelfareDataList.Count == 1, 3000));
    }

    [Fact]
    public void AfterARestartNewsComeFromThePrefsWhenTheServerHasNothingNewer()
    {
        EvtGetAnnouncement.Clear();
        lock (GameServer.Sync)
            GameServer.News.Add(News("n1", "Spring festival", "Lanterns all week", GameServer.Now - 30));
        Home();
        EvtGetAnnouncement.ClearCache();
        XCPlayerManager.instance.announcemnets.Clear();
        int calls = 0;
        EvtGetAnnouncement.GetFromCacheOrServer(XCPlayerManager.instance.Player.SERVER_ID, () => calls++);
        Assert.Equal(0, calls);
        Assert.True(Host.RunUntil(() => calls == 1, 3000));
        Assert.Equal("Lanterns all week", Assert.Single(XCPlayerManager.instance.announcemnets).Message);
    }

    [Fact]
    public void AGiftCodeTheServerKnowsGivesCodeZeroOnce()
    {
        lock (GameServer.Sync)
            GameServer.GiftCodes["SPRING2026"] = 50;
        Home();
        GiftCodeUI ui = OptionUI.instance.mGiftCodeUI;
        int gem = me.Gem;
        string[] results = new string[3];
        string[] codes = { "SPRING2026", "SPRING2026", "NOSUCHCODE" };
        for (int i = 0; i < 3; i++)
        {
            ui.m_Input.text = codes[i];
            ui.SendMessage("OnSubmitClick");
            Assert.True(ProcessingMask.IsActive);
            Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 3000));
            results[i] = ui.m_Result.text;
        }
        Assert.Equal(new[] { COCLocalization.L.OM_SuccessGiftCode, COCLocalization.L.OM_UsedGiftCode, COCLocalization.L.OM_InvaildGiftCode }, results);
        Assert.Equal(gem + 50, me.Gem);
    }

    [Fact]
    public void ShopBuyTimesAndAchievementProgressComeFromTheServerAndAStepIsClaimed()
    {
        long bought = GameServer.Now - 3600;
        lock (GameServer.Sync)
        {
            me.ShopBuyTimes[(int)EFObjectID.IID_SHIELD_DAY] = bought;
            me.Missions[4] = new[] { 0, 3 };
        }
        Home();
        Assert.Equal(bought, XCPlayerManager.instance.items.GetItemData(EFObjectID.IID_SHIELD_DAY).lastBuyTime);
        EvtGetAllMissions missions = new EvtGetAllMissions();
        missions.setData();
        Send(missions).getData();
        AchievementBasePreData data = AchievementPreData.GetData(4);
        Assert.Equal(3, data.CurrentValue);
        Assert.Equal(1, AchievementPreData.sClaimableCount);

        // The card as the inbox's prefab holds it: in a grid of a draggable panel, with its three stars.
        GameObject panel = Host.CreateSceneObject("Panel", typeof(UIDraggablePanel));
        GameObject grid = Host.CreateSceneObject("Grid");
        grid.transform.SetParent(panel.transform, false);
        AchievementCardUI card = Host.CreateSceneObject("AchievementCard", typeof(AchievementCardUI)).GetComponent<AchievementCardUI>();
        card.transform.SetParent(grid.transform, false);
        card.m_Stars = new GameObject[3];
        for (int i = 0; i < 3; i++)
            card.m_Stars[i] = Host.CreateSceneObject("Star", typeof(AchievementStarAnimation));
        Assert.Equal('A', card.Init(EmpireAndRankUI.instance, data));
        int exp = Player.GetExp();
        card.SendMessage("OnClaimClick");
        Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 3000));
        Assert.Equal(exp + 10, Player.GetExp());
        Assert.Equal(0, AchievementPreData.sClaimableCount);
        Assert.True(card.m_Stars[0].activeSelf);
        Assert.Equal("x10", card.rewardGemNum.text);
        lock (GameServer.Sync)
            Assert.Equal(new[] { 1, 3 }, me.Missions[4]);
    }

    [Fact]
    public void DailyActivitiesFillTheWindowAndPayTheirChestsAndRankReward()
    {
        GameServer.Activity act = new GameServer.Activity
        {
            Id = 12001, Start = GameServer.Now - 3600, End = GameServer.Now + 3600,
            ChestScores = new[] { 100, 500 }, ChestGems = new[] { 20, 60 },
            RankGems = new List<int[]> { new[] { 1, 1, 200 }, new[] { 2, 10, 50 } },
        };
        lock (GameServer.Sync)
        {
            GameServerPlayer rival = new GameServerPlayer { Uid = "i6-rival", Nickname = "Rival" };
            rival.ActivityScores[12001] = 300;
            GameServer.Players[rival.Uid] = rival;
            GameServer.Activities.Add(act);
            me.ActivityScores[12001] = 150;
            me.Nickname = "Me";
        }
        Home();
        EvtGetActivities list = new EvtGetActivities();
        list.setData();
        Send(list);
        DailyTaskPreData task = Assert.Single(XCPlayerManager.instance.mDailyTaskList);
        Assert.Equal(2, (int)task.rank);
        Assert.Equal(50, (int)task.rewardData.gem);
        Assert.Equal(2, task.rewardChest.Count);
        Assert.Contains("150  #2", DailyTaskUI.instance.m_TaskList.text);

        EvtGetActivitiesRange range = new EvtGetActivitiesRange();
        range.setData("12001");
        Send(range);
        Assert.Equal("1. Rival  300\n2. Me  150\n2/2", DailyTaskUI.instance.m_RankList.text);

        EvtGetActivitieConfig config = new EvtGetActivitieConfig();
        config.setData("12001");
        Send(config);
        Assert.StartsWith("1-1: 200 ", DailyTaskUI.instance.m_RewardList.text);

        // The chest of 100 points is open, the one of 500 left.
        EvtGetActivitiesTaskReward chest = new EvtGetActivitiesTaskReward();
        chest.setData("12001");
        Send(chest);
        Assert.Equal(me.Gem, Player.GetGem());
        Assert.Equal(150, (int)task.lastScore);
        Assert.Equal(1, (int)task.status);

        // The rank reward only once the activity is over.
        int gem = me.Gem;
        EvtGetActivitiesRankReward early = new EvtGetActivitiesRankReward();
        early.setData("12001");
        Send(early);
        Assert.Equal(gem, me.Gem);
        lock (GameServer.Sync)
            act.End = GameServer.Now - 1;
        EvtGetActivitiesRankReward rank = new EvtGetActivitiesRankReward();
        rank.setData("12001");
        Send(rank);
        Assert.Equal(gem + 50, me.Gem);
        Assert.Equal(-1, (int)task.status);
    }

    [Fact]
    public void ADiscountEventOfTheServerShowsOnTheDailyEventCard()
    {
        lock (GameServer.Sync)
        {
            GameServer.Sales.Add(new Dictionary<string, object>
            {
                { "type", 1 }, { "tar", 1 }, { "vt", 0 }, { "val", 20 }, { "start", GameServer.Now - 60 }, { "end", GameServer.Now + 7200 },
            });
        }
        Home();
        EvtGetAllMissions missions = new EvtGetAllMissions();
        missions.setData();
        Send(missions).getData();
        DailyEventCard card = Host.CreateSceneObject("DailyEventCard", typeof(DailyEventCard)).GetComponent<DailyEventCard>();
        card.PrefabCurrent = Host.CreateSceneObject("DailyEventSubCard", typeof(DailyEventSubCard));
        card.Init();
        DailyEventSubCard sub = card.contextRoot.GetComponentInChildren<DailyEventSubCard>();
        Assert.Equal("20%", sub.m_Value.text);
        Assert.Equal(COCLocalization.L.GetString("DAILY_ArmyCostDiscount"), sub.m_Title.text);
        Assert.True(card.lblTitleCurrent.gameObject.activeSelf);
        Assert.False(card.lblTitleNext.gameObject.activeSelf);
    }

    [Fact]
    public void WelfareIsListedJoinedPaidOutAndReset()
    {
        lock (GameServer.Sync)
        {
            GameServer.Welfares.Add(new GameServer.Welfare
            {
                Id = (int)EFObjectID.WEL_ReputFund, End = GameServer.Now + 86400, RewardEnd = GameServer.Now + 2 * 86400, JoinGem = 100, GemPerScore = 2,
            });
            me.Gem = 500;
        }
        Home();
        EvtGetWelfares list = new EvtGetWelfares();
        list.setData(false);
        Send(list);
        WelfareData fund = Assert.Single(XCPlayerManager.instance.mWelfareDataList);
        Assert.Equal(100, fund.mJoinRequire);
        Assert.True(WelfareUI.instance.gameObject.activeSelf);
        Assert.Contains("NotJoined  0/0", WelfareUI.instance.m_List.text);

        EvtJoinWelfare join = new EvtJoinWelfare();
        join.setData(EFObjectID.WEL_ReputFund);
        Send(join);
        Assert.Equal(400, Player.GetGem());
        Assert.Equal(WelFareStatus.Joined, fund.mStatus);

        lock (GameServer.Sync)
            me.Welfares[(int)EFObjectID.WEL_ReputFund][1] = 30;
        EvtGetWelfareReward reward = new EvtGetWelfareReward();
        reward.setData(EFObjectID.WEL_ReputFund);
        Send(reward);
        Assert.Equal(460, Player.GetGem());
        Assert.Equal(30, fund.mReceiveScore);

        EvtResetWelfare reset = new EvtResetWelfare(EFObjectID.WEL_ReputFund);
        Assert.True(Host.RunUntil(() => reset.RecvData != null, 3000));
        Assert.Equal(WelFareStatus.NotJoined, fund.mStatus);
        Assert.False(ProcessingMask.IsActive);

        WelfareItemCard card = Host.CreateSceneObject("WelfareItemCard", typeof(WelfareItemCard)).GetComponent<WelfareItemCard>();
        card.InitWelfareResource(EFObjectID.GID_DIAMOND, 60);
        Assert.Equal("60", card.giftResource.m_Count.text);
        Assert.Equal("Frame_orange", card.giftResource.m_Frame.spriteName);
        Assert.False(card.giftItemRef.gameObject.activeSelf);
    }

    [Fact]
    public void ALanternRiddleIsAnsweredAndItsWindowCloses()
    {
        lock (GameServer.Sync)
            GameServer.Lanterns.Add(new GameServer.Lantern { Id = 3, Answer = 2, Gem = 15 });
        Home();
        LanternUI ui = Host.CreateSceneObject("LanternUI", typeof(LanternUI)).GetComponent<LanternUI>();
        // The window's four answer buttons, as its prefab holds them.
        ui.objBtn = new GameObject[4];
        ui.lblAnswer = new UILabelEx[4];
        for (int i = 0; i < 4; i++)
        {
            ui.objBtn[i] = Host.CreateSceneObject("Answer", typeof(UILabelEx));
            ui.lblAnswer[i] = ui.objBtn[i].GetComponent<UILabelEx>();
        }
        ui.Init(3, "What glows but never burns?", new[] { "The sun", "A lantern", "A forge" });
        Assert.False(ui.objBtn[3].activeSelf);
        Assert.Equal("A lantern", ui.lblAnswer[1].text);
        int gem = Player.GetGem();
        ui.SendMessage("OnClick02");
        Assert.True(Host.RunUntil(() => !ui.gameObject.activeSelf, 3000));
        Assert.Equal(gem + 15, Player.GetGem());
    }

    [Fact]
    public void TheOnlineBonusCountsDownToTheNextStep()
    {
        lock (GameServer.Sync)
        {
            me.OnlineStep = 1;
            me.OnlineSeconds = 600;
            me.OnlineDay = GameServer.Now / 86400;
        }
        Home();
        OnlineBonusClick bonus = Host.CreateSceneObject("OnlineBonus", typeof(OnlineBonusClick)).GetComponent<OnlineBonusClick>();
        // Step 1 comes at 900 s online: 300 s to go (give or take the second the replies straddle).
        Host.Frame();
        string[] near = { EFUtility.ConvertToStringShort2(301), EFUtility.ConvertToStringShort2(300), EFUtility.ConvertToStringShort2(299), EFUtility.ConvertToStringShort2(298) };
        Assert.True(Array.IndexOf(near, bonus.lblLeftTime.text) >= 0, bonus.lblLeftTime.text);
        Host.RunSeconds(290);
        Assert.False(bonus.tips.activeSelf);
        Host.RunSeconds(15);
        Assert.True(bonus.tips.activeSelf);
        Assert.False(bonus.lblLeftTime.gameObject.activeSelf);
    }

    [Fact]
    public void WelfareRefusesAJoinShortOfGemsAResetWithScoreUnclaimedAndAClaimTwice()
    {
        int fundId = (int)EFObjectID.WEL_ReputFund;
        lock (GameServer.Sync)
        {
            GameServer.Welfares.Add(new GameServer.Welfare { Id = fundId, End = GameServer.Now + 86400, RewardEnd = GameServer.Now + 86400, JoinGem = 100, GemPerScore = 2 });
            me.Gem = 60;
        }
        Home();
        EvtGetWelfares list = new EvtGetWelfares();
        list.setData(true);
        Send(list);
        WelfareData fund = XCPlayerManager.instance.mWelfareDataList[0];
        EvtJoinWelfare join = new EvtJoinWelfare();
        join.setData(EFObjectID.WEL_ReputFund);
        Send(join);
        Assert.Equal(WelFareStatus.NotJoined, fund.mStatus);
        Assert.Equal(60, me.Gem);

        lock (GameServer.Sync)
        {
            me.Gem = 100;
            me.Welfares[fundId] = new[] { 1, 10, 0 };
        }
        fund.mStatus = WelFareStatus.Joined;
        EvtResetWelfare reset = new EvtResetWelfare(EFObjectID.WEL_ReputFund);
        Assert.True(Host.RunUntil(() => reset.RecvData != null, 3000));
        Assert.Equal(WelFareStatus.Joined, fund.mStatus);
        Assert.Equal(COCLocalization.L.WM_OTHERERROR, EFGlobal.instance.popupTips.m_Label.text);

        for (int i = 0; i < 2; i++)
        {
            EvtGetWelfareReward reward = new EvtGetWelfareReward();
            reward.setData(EFObjectID.WEL_ReputFund);
            Assert.Equal(i == 0, Send(reward).getData());
        }
        Assert.Equal(120, me.Gem);
    }

    [Fact]
    public void AWrongLanternAnswerBringsNothingAndARiddleIsAnsweredOnce()
    {
        lock (GameServer.Sync)
            GameServer.Lanterns.Add(new GameServer.Lantern { Id = 4, Answer = 1, Gem = 15 });
        Home();
        int gem = me.Gem;
        int[] answers = { 2, 1 };
        int[] codes = new int[2];
        for (int i = 0; i < 2; i++)
        {
            bool closed = false;
            EvtAnswerLantern answer = new EvtAnswerLantern(4, answers[i], () => closed = true);
            Assert.True(Host.RunUntil(() => closed, 3000));
            codes[i] = answer.GetInteger("code");
        }
        Assert.NotEqual(0, codes[0]);
        Assert.NotEqual(0, codes[1]);
        Assert.Equal(gem, me.Gem);
    }

    [Fact]
    public void AShopGiftIsPaidForAndWaitsInTheReceiversMailUnlessHisTownIsTooFarAbove()
    {
        GameServerPlayer friend = new GameServerPlayer { Uid = "events-friend-" + sPhones, Town = 4 };
        lock (GameServer.Sync)
        {
            GameServer.Players[friend.Uid] = friend;
            GameServer.GiftPrices[(int)EFObjectID.IID_SHIELD_DAY] = 120;
            GameServer.GiftTownAbove = 3;
            me.Gem = 300;
        }
        Home();
        // The gift window open (the scene holds it closed; nothing in the tree opens it yet).
        Host.CreateSceneObject("SendGiftUI", typeof(SendGiftUI));
        EvtSendGift send = new EvtSendGift();
        send.setData(friend.Uid, EFObjectID.IID_SHIELD_DAY);
        Send(send);
        Assert.Equal("180", SendGiftUI.instance.m_Gem.text);
        lock (GameServer.Sync)
        {
            Assert.Equal(180, me.Gem);
            Assert.Equal(me.Uid, Assert.Single(friend.Messages)["send_id"]);
            friend.Town = 5;
        }
        EvtSendGift refused = new EvtSendGift();
        refused.setData(friend.Uid, EFObjectID.IID_SHIELD_DAY);
        Send(refused);
        Assert.Equal(180, Player.GetGem());
        Assert.Single(friend.Messages);
    }
}
