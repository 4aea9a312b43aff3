/*
 * Drives the game client in-process against the in-memory GameServer and checks what reaches the
 * player from the server's event tables. Each test first runs the constructor: it starts the
 * server, resets the host and the client's player manager, takes a new device id and stores a
 * returning player. The test then writes that player's server state under GameServer.Sync and
 * calls Home() to boot into the home base. From there it fires UI handlers with SendMessage or
 * Touches.Press and lets Host.RunUntil run frames until the expected state appears. Finally it
 * compares the client's values with the server record `me`.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EZProtocol;
using UnityEngine;
using Xunit;

// Events from the Player's start (signed in, in the home base): battle reports, mail, news, gift
// codes, shop and achievements, daily activities, welfare, lantern riddles and the online bonus.
public class EventsTests
{
    /// <summary>
    /// Counts constructions, and xUnit builds one instance per test, so every test gets its own
    /// device id and Uid and never signs in as a player stored by an earlier test.
    /// </summary>
    static int sPhones;
    /// <summary>
    /// The server-side record of this test's player, read back after a reply to see what the server
    /// really applied rather than what the client shows.
    /// </summary>
    readonly GameServerPlayer me;

    // A returning player past the tutorial, on a phone of its own; the test stores what the server holds, then Home.
    public EventsTests()
    {
        // The URL that GameServer.Start returns is put into EF_SERVER_URL before anything boots,
        // so each boot that follows talks to this server.
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        // LoginErr is static, so it goes back to 0 here; a value left by another test would
        // otherwise carry over into this one.
        Android.BaseProxy.LoginErr = 0;
        Host.Reset(false);
        // Clears the client-side lists such as mails and announcements, which tests check with
        // Assert.Single and exact counts.
        XCPlayerManager.instance.Reset();
        // The server knows the player by "sdk" plus this id (the DeviceId below), the same pairing
        // ClockCheckTests uses with FindByDevice.
        SystemInfo.deviceUniqueIdentifier = "events-phone-" + (++sPhones);
        // The event tables are shared by every test on this server, so they are emptied under the
        // lock and each test sees only the events it adds itself.
        lock (GameServer.Sync)
        {
            GameServer.News.Clear();
            GameServer.Activities.Clear();
            GameServer.Welfares.Clear();
            GameServer.Lanterns.Clear();
            GameServer.Sales.Clear();
            // int.MaxValue lets no town gap refuse a shop gift; only the gift test lowers it, to
            // 3.
            GameServer.GiftTownAbove = int.MaxValue;
            me = new GameServerPlayer { Uid = "events-" + sPhones, DeviceId = "sdk" + SystemInfo.deviceUniqueIdentifier, Tutorial = -1 };
            // The base's time is set a day back (86400 s), so the player is a returning one and
            // not a fresh sign-up.
            me.AddStartingBase(GameServer.Now - 86400);
            // Stored by Uid; the sign-in then finds it through DeviceId.
            GameServer.Players[me.Uid] = me;
        }
    }

    // The Player's start, until signed in and in the home base.
    static void Home()
    {
        Scenes.Boot();
        // Home is reached once IsLoadDataComplete is set; 3000 is the frame budget before the test
        // fails.
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
    }

    /// <summary>
    /// Read anew on each use, so after Host.Reset and a second boot it returns the new player
    /// object, not the one from before.
    /// </summary>
    static MePlayerData Player { get { return XCPlayerManager.instance.Player; } }

    [Fact]
    public void AnAttackStoredAtTheServerShowsInTheDefenceReports()
    {
        lock (GameServer.Sync)
        {
            // A defence record in the shape the sign-in reply carries; the client turns the same
            // entry into both the fast log and the full battle log.
            me.Defences.Add(new Dictionary<string, object>
            {
                { "battle_id", "b7" }, { "battle_time", GameServer.Now - 60 }, { "achieve_point", -12 }, { "is_revenged", false },
                { "attack_uid", "424242" }, { "nickname", "Raider" }, { "attack_achieve_point", 900 }, { "exp", 3300 },
                { "loot_gold", 350 }, { "loot_oil", 120 }, { "union_id", "-1" }, { "name", "" }, { "flag", 0 }, { "version", Config.Version },
                { "star", 2 }, { "destroy_percent", 64 },
                { "attack_spend", new List<object> { new Dictionary<string, object> { { "avatar_id", (int)EFObjectID.AID_Archer }, { "level", 2 }, { "num", 15 } } } },
            });
        }
        Home();
        // With a defence stored, the fast battle log is already open when home is reached.
        Assert.True(XCGameManager.instance.FastLogUI.activeSelf);
        FastBattleLogData fast = XCPlayerManager.instance.fastBattleLog[0];
        Assert.Equal("Raider", fast.NickName);
        Assert.Equal(-12, fast.ReputationPoint);
        BattleLogData log = XCPlayerManager.instance.battleLog[0];
        Assert.Equal("b7", log.BattleId);
        Assert.Equal("424242", log.EnemyId);
        // union_id "-1" reads as no guild, so EnemyGuildId is null rather than the string "-1".
        Assert.Null(log.EnemyGuildId);
        Assert.Equal(350, log.EnemyGotGold);
        Assert.Equal(2, log.Star);
        // The single attack_spend entry (archers, level 2, 15 of them) comes out as the first
        // EnemyArmy entry with num 15.
        Assert.Equal(15, log.EnemyArmy[0].num);
    }

    [Fact]
    public void MailListsTheMessagesAndReadingOneCollectsItsGifts()
    {
        lock (GameServer.Sync)
        {
            // msg_type 2 with an attach list makes the client build a SystemGift mail; each attach
            // entry is one gift id with its count.
            me.Messages.Add(new Dictionary<string, object>
            {
                { "msg_type", 2 }, { "reward_reason", "compensation" }, { "msg_guid", "m1" }, { "sent_ts", GameServer.Now - 5 },
                { "content", "Sorry for the downtime" }, { "items", new List<object>() },
                { "attach", new List<object> { new Dictionary<string, object> { { "id", (int)EFObjectID.GID_DIAMOND }, { "num", 30 } },
                    new Dictionary<string, object> { { "id", (int)EFObjectID.GID_RED }, { "num", 40 } } } },
            });
        }
        Home();
        EFMailData.SystemGift mail = (EFMailData.SystemGift)Assert.Single(XCPlayerManager.instance.mails);
        Assert.Equal("Sorry for the downtime", mail.Message);
        Assert.Equal(EFObjectID.GID_DIAMOND, mail.GiftId[0]);

        // The inbox lists it on a card, a block for each gift; its read button collects both and the inbox is asked for again.
        MailCardUI card = InboxMail();
        Assert.Equal("Sorry for the downtime", card.m_Message.text);
        // The gift text stays empty because the gifts are drawn as blocks below it instead.
        Assert.Equal("", card.m_Gifts.text);
        SystemGiftBlockUI[] gifts = card.GetComponentsInChildren<SystemGiftBlockUI>();
        // Each block reads count, icon and frame: 30 diamonds on an orange frame, 40 GID_RED on a
        // purple one.
        Assert.Equal(new[] { "30 GID_DIAMOND Frame_orange", "40 GID_RED Frame_purple" }, gifts.Select(g => g.m_Count.text + " " + g.m_Icon.spriteName + " " + g.m_Frame.spriteName));
        int gem = Player.GetGem();
        // GID_RED is not a wallet resource; collecting it raises EmpireTaskExtraData's EventScore,
        // as the check after the read shows.
        int red = EmpireTaskExtraData.Instance.EventScore;
        card.SendMessage("OnReadClick");
        // The mask is up right after the click, which shows the read went to the server and is
        // waiting on its reply.
        Assert.True(ProcessingMask.IsActive);
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.mails.Count == 0, 3000));
        Assert.Equal(gem + 30, Player.GetGem());
        Assert.Equal(red + 40, EmpireTaskExtraData.Instance.EventScore);
        Assert.False(ProcessingMask.IsActive);
        // One more frame so the removed card is really gone before the grid is searched.
        Host.Frame();
        Assert.Null(EmpireAndRankUI.instance.m_InboxGrid.GetComponentInChildren<MailCardUI>());
    }

    // The inbox opened (as the game asks for the mails then) and its first mail card.
    static MailCardUI InboxMail()
    {
        Touches.Press(XCGameManager.instance.buildUI, "MailButton");
        MailCardUI card = null;
        // The card is assigned inside the condition, so the loop ends on the first frame the inbox
        // has built one.
        Assert.True(Host.RunUntil(() => (card = EmpireAndRankUI.instance.m_InboxGrid.GetComponentInChildren<MailCardUI>()) != null, 3000));
        return card;
    }

    static Dictionary<string, object> News(string id, string title, string content, long ts)
    {
        // The record carries the client's own SERVER_ID and current language name, so it fits the
        // player who signs in.
        string lang = ConfigData.LanguageName[(int)XCSaveDataManager.instance.configData.language];
        return new Dictionary<string, object>
        {
            { "msg_guid", id }, { "title", title }, { "content", content }, { "msg_type", 0 }, { "sent_ts", ts },
            { "display_weight", 1 }, { "server_id", XCPlayerManager.instance.Player.SERVER_ID }, { "lang", lang },
        };
    }

    [Fact]
    public void NewsComeWithTheSignInAreCachedAndShownOnCards()
    {
        // Wipes EvtGetAnnouncement's memory, so an earlier test's fetch cannot answer this one.
        EvtGetAnnouncement.Clear();
        lock (GameServer.Sync)
        {
            GameServer.News.Add(News("n1", "Spring festival", "Lanterns all week", GameServer.Now - 30));
            // n1 is the newer one (30 s old against 90 s), and the checks below expect it first.
            GameServer.News.Add(News("n0", "Welcome", "Glad to have you", GameServer.Now - 90));
        }
        Home();
        List<Announcement> news = XCPlayerManager.instance.announcemnets;
        Assert.Equal(2, news.Count);
        // Besides memory, the news are written to the "AnnoCache" player pref, which the restart
        // test reads back.
        Assert.Contains("Lanterns all week", PlayerPrefs.GetString("AnnoCache"));

        // One card per news, the first one picked: the board shows it. Picking the other shows that.
        AnnounceLog log = AnnounceLog.instance;
        Assert.True(log.gameObject.activeSelf);
        AnnounceCardUI[] cards = log.m_CardRoot.GetComponentsInChildren<AnnounceCardUI>();
        Assert.Equal(2, cards.Length);
        Assert.Equal(news[0].Message, log.m_Content.text);
        // Cards go down the board in list order, so the second one sits lower than the first.
        Assert.True(cards[1].transform.localPosition.y < cards[0].transform.localPosition.y);
        cards[1].SendMessage("OnAnnounceClick");
        Assert.Equal(news[1].Title, cards[1].txtTitle.text);
        Assert.Equal(news[1].Message, log.m_Content.text);
        // The picked card turns yellow and the others gray.
        Assert.Equal("V2-ProgressYellow", cards[1].backGround.spriteName);
        Assert.Equal("V2-ProgressGray", cards[0].backGround.spriteName);

        // Within half an hour the next call is answered from memory, at once, whatever the server has.
        lock (GameServer.Sync)
            GameServer.News.Add(News("n2", "Maintenance", "Tonight", GameServer.Now));
        int calls = 0;
        // The callback runs before the call returns (calls is already 1), so no request went out
        // and n2 is not seen.
        EvtGetAnnouncement.GetFromCacheOrServer(XCPlayerManager.instance.Player.SERVER_ID, () => calls++);
        Assert.Equal(1, calls);
        Assert.Equal(2, XCPlayerManager.instance.announcemnets.Count);

        // Closing the news, then the fast battle log, lets the home base go on to the daily welfare (fetched in the background).
        lock (GameServer.Sync)
            GameServer.Welfares.Add(new GameServer.Welfare { Id = (int)EFObjectID.WEL_Accumulative, End = GameServer.Now + 600, RewardEnd = GameServer.Now + 600 });
        AnnounceLog.instance.SendMessage("OnCloseClick");
        Assert.True(XCGameManager.instance.FastLogUI.activeSelf);
        XCGameManager.instance.FastLogUI.SendMessage("OnClickClose");
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.mWelfareDataList.Count == 1, 3000));
    }

    [Fact]
    public void AfterARestartNewsComeFromThePrefsWhenTheServerHasNothingNewer()
    {
        EvtGetAnnouncement.Clear();
        lock (GameServer.Sync)
            GameServer.News.Add(News("n1", "Spring festival", "Lanterns all week", GameServer.Now - 30));
        Home();
        // Only the in-memory copy is cleared; the pref written at sign-in stays.
        EvtGetAnnouncement.ClearCache();
        XCPlayerManager.instance.announcemnets.Clear();
        int calls = 0;
        EvtGetAnnouncement.GetFromCacheOrServer(XCPlayerManager.instance.Player.SERVER_ID, () => calls++);
        // Nothing in memory, so the call asks the server and the callback waits for its reply: 0
        // now, 1 some frames later.
        Assert.Equal(0, calls);
        Assert.True(Host.RunUntil(() => calls == 1, 3000));
        // The server has nothing newer than n1, so the single announcement is the one kept in the
        // pref.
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
        // The same code twice, then an unknown one: success, already used, invalid.
        string[] codes = { "SPRING2026", "SPRING2026", "NOSUCHCODE" };
        for (int i = 0; i < 3; i++)
        {
            ui.m_Input.text = codes[i];
            ui.SendMessage("OnSubmitClick");
            // Each submit puts the mask up until the server replies; the result text is read only
            // after it drops.
            Assert.True(ProcessingMask.IsActive);
            Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 3000));
            results[i] = ui.m_Result.text;
        }
        Assert.Equal(new[] { COCLocalization.L.OM_SuccessGiftCode, COCLocalization.L.OM_UsedGiftCode, COCLocalization.L.OM_InvaildGiftCode }, results);

        // The gems come by mail, as the success text says: read from the inbox.
        Assert.Equal(gem, me.Gem);
        InboxMail().SendMessage("OnReadClick");
        Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 3000));
        Assert.Equal(gem + 50, Player.GetGem());
        Assert.Equal(gem + 50, me.Gem);
    }

    [Fact]
    public void ShopBuyTimesAndAchievementProgressComeFromTheServerAndAStepIsClaimed()
    {
        // A purchase an hour ago, so lastBuyTime can be compared to an exact number.
        long bought = GameServer.Now - 3600;
        lock (GameServer.Sync)
        {
            me.ShopBuyTimes[(int)EFObjectID.IID_SHIELD_DAY] = bought;
            // For achievement 4 the first number is 0 and the second is the progress, 3; after the
            // claim the first becomes 1 while the 3 stays.
            me.Missions[4] = new[] { 0, 3 };
        }
        Home();
        Assert.Equal(bought, XCPlayerManager.instance.items.GetItemData(EFObjectID.IID_SHIELD_DAY).lastBuyTime);

        // The inbox's achievements tab: one card per achievement, the one to claim first.
        EmpireAndRankUI inbox = EmpireAndRankUI.instance;
        Touches.Press(XCGameManager.instance.buildUI, "MailButton");
        inbox.SendMessage("OnAchievementClick");
        AchievementCardUI[] cards = null;
        Assert.True(Host.RunUntil(() => (cards = inbox.m_AchievementGrid.GetComponentsInChildren<AchievementCardUI>()).Length > 0, 3000));
        // The tab holds one card for each entry of the achievement data, not only for those with
        // progress.
        Assert.Equal(AchievementPreData.sInstance.data.Length, cards.Length);
        AchievementBasePreData data = AchievementPreData.GetData(4);
        Assert.Equal(3, data.CurrentValue);
        Assert.Equal(1, AchievementPreData.sClaimableCount);
        // Exactly one card can be claimed; its x of 0 puts it in the first place.
        AchievementCardUI card = Assert.Single(cards, c => c.m_BtnClaimRoot.activeSelf);
        Assert.Equal(0f, card.transform.localPosition.x);
        Assert.False(card.m_Stars[0].activeSelf);

        // Claimed: the exp at once, the step's gems (5 in the achievement data) paid by the server with the save.
        int exp = Player.GetExp();
        int gem = Player.GetGem();
        card.SendMessage("OnClaimClick");
        Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 3000));
        Assert.Equal(exp + 10, Player.GetExp());
        Assert.Equal(gem + 5, Player.GetGem());
        Assert.Equal(0, AchievementPreData.sClaimableCount);
        Assert.True(card.m_Stars[0].activeSelf);
        Assert.False(card.m_Stars[1].activeSelf);
        // After the claim the card shows the next step's reward, 10 gems.
        Assert.Equal("x10", card.rewardGemNum.text);
        lock (GameServer.Sync)
        {
            // The server holds the claimed step with the progress unchanged, and the gems paid
            // with the save.
            Assert.Equal(new[] { 1, 3 }, me.Missions[4]);
            Assert.Equal(gem + 5, me.Gem);
        }
    }

    [Fact]
    public void DailyActivitiesFillTheWindowAndPayTheirChestsAndRankReward()
    {
        // Chests open at 100 and 500 points, paying 20 and 60 gems; each rank entry is first rank,
        // last rank and gems, so rank 1 gets 200 and ranks 2 to 10 get 50.
        GameServer.Activity act = new GameServer.Activity
        {
            Id = 12001, Start = GameServer.Now - 3600, End = GameServer.Now + 3600,
            ChestScores = new[] { 100, 500 }, ChestGems = new[] { 20, 60 },
            RankGems = new List<int[]> { new[] { 1, 1, 200 }, new[] { 2, 10, 50 } },
        };
        lock (GameServer.Sync)
        {
            GameServerPlayer rival = new GameServerPlayer { Uid = "events-rival", Nickname = "Rival" };
            // The rival's 300 beats the player's 150, which puts the player at rank 2, inside the
            // 2..10 range worth 50 gems.
            rival.ActivityScores[12001] = 300;
            GameServer.Players[rival.Uid] = rival;
            GameServer.Activities.Add(act);
            // A second, plain activity, so the window holds two events and Next has somewhere to
            // go.
            GameServer.Activities.Add(new GameServer.Activity { Id = 12002, Start = GameServer.Now - 60, End = GameServer.Now + 3600 });
            me.ActivityScores[12001] = 150;
            me.Nickname = "Me";
        }
        Home();
        // Opened, the window asks for the events running.
        DailyTaskUI ui = DailyTaskUI.instance;
        Touches.Press(XCGameManager.instance.buildUI, "DailyTaskButton");
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.mDailyTaskList.Count > 0 && !ProcessingMask.IsActive, 3000));
        Assert.Equal(2, XCPlayerManager.instance.mDailyTaskList.Count);
        DailyTaskPreData task = XCPlayerManager.instance.mDailyTaskList[0];
        Assert.Equal(2, (int)task.rank);
        Assert.Equal(50, (int)task.rewardData.gem);
        Assert.Equal(2, task.rewardChest.Count);
        // The task line shows the player's score and rank.
        Assert.Contains("150  #2", ui.m_TaskList.text);

        ui.SendMessage("OnRankClick");
        Assert.True(Host.RunUntil(() => ui.m_RankList.text.Length > 0, 3000));
        // Each rank line is position, name and score, and the last line counts the rows shown out
        // of the total.
        Assert.Equal("1. Rival  300\n2. Me  150\n2/2", ui.m_RankList.text);

        ui.SendMessage("OnRewardClick");
        Assert.True(Host.RunUntil(() => ui.m_RewardList.text.Length > 0, 3000));
        Assert.StartsWith("1-1: 200 ", ui.m_RewardList.text);
        ui.SendMessage("OnTaskClick");
        Assert.True(ui.m_TaskPanel.activeSelf);
        Assert.False(ui.m_RewardPanel.activeSelf);

        // The chest of 100 points is open, the one of 500 left.
        Click(ui, "OnChestClick");
        // After the chest, client and server agree on the gems; only the 100-point chest is
        // reached with 150 points.
        Assert.Equal(me.Gem, Player.GetGem());
        Assert.Equal(150, (int)task.lastScore);
        Assert.Equal(1, (int)task.status);

        // The rank reward only once the activity is over, by mail as its tip says.
        int gem = me.Gem;
        // While the activity still runs, the rank reward claim pays nothing.
        Click(ui, "OnRankRewardClick");
        lock (GameServer.Sync)
            act.End = GameServer.Now - 1;
        Click(ui, "OnRankRewardClick");
        Assert.Equal(gem, me.Gem);
        // The reward has gone out: status -1, yet the server's gems are unchanged until the mail
        // is read.
        Assert.Equal(-1, (int)task.status);

        // The tabs and buttons act on the event picked: the next one now.
        Assert.StartsWith("> ", ui.m_TaskList.text);
        ui.SendMessage("OnNextClick");
        Assert.StartsWith("> ", ui.m_TaskList.text.Split('\n')[1]);
        // The rank reward's mail, read in the inbox, brings its gems.
        InboxMail().SendMessage("OnReadClick");
        Assert.True(Host.RunUntil(() => XCPlayerManager.instance.mails.Count == 0, 3000));
        // The mail brings the 50 gems of the 2..10 rank range.
        Assert.Equal(gem + 50, Player.GetGem());
    }

    // A button whose request shows the processing mask until its reply.
    static void Click(Component ui, string handler)
    {
        // Fires the handler, checks the mask went up at once (a request is out) and runs frames
        // until the reply takes it down.
        ui.SendMessage(handler);
        Assert.True(ProcessingMask.IsActive);
        Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 3000));
    }

    [Fact]
    public void ADiscountEventOfTheServerShowsOnTheDailyEventCard()
    {
        lock (GameServer.Sync)
        {
            // One sale of 20% already running, and one of 5% that starts in an hour and so is the
            // next one.
            GameServer.Sales.Add(new Dictionary<string, object>
            {
                { "type", 1 }, { "tar", 1 }, { "vt", 0 }, { "val", 20 }, { "start", GameServer.Now - 60 }, { "end", GameServer.Now + 7200 },
            });
            GameServer.Sales.Add(new Dictionary<string, object>
            {
                { "type", 1 }, { "tar", 1 }, { "vt", 0 }, { "val", 5 }, { "start", GameServer.Now + 3600 }, { "end", GameServer.Now + 7200 },
            });
        }
        Home();
        // Opened, the daily events window asks for them (they come with the achievements).
        DailyEventCard card = DailyTaskUI.instance.m_DiscountEvents;
        Touches.Press(XCGameManager.instance.buildUI, "DailyTaskButton");
        DailyEventSubCard sub = null;
        Assert.True(Host.RunUntil(() => (sub = card.contextRoot.GetComponentInChildren<DailyEventSubCard>()) != null, 3000));
        DailyEventSubCardS next = card.contextRoot.GetComponentInChildren<DailyEventSubCardS>();
        // The running and the next sale are drawn on different sub-cards.
        Assert.NotSame(sub, next);
        Assert.Equal("20%", sub.m_Value.text);
        Assert.Equal(COCLocalization.L.GetString("DAILY_ArmyCostDiscount"), sub.m_Title.text);
        Assert.Equal("5%", next.m_Value.text);
        // Both titles show when there is a current and a next sale.
        Assert.True(card.lblTitleCurrent.gameObject.activeSelf);
        Assert.True(card.lblTitleNext.gameObject.activeSelf);
        Touches.Press(DailyTaskUI.instance, "CloseButton");
        Assert.False(DailyTaskUI.instance.gameObject.activeSelf);
    }

    [Fact]
    public void WelfareIsListedJoinedPaidOutAndReset()
    {
        lock (GameServer.Sync)
        {
            GameServer.Welfares.Add(new GameServer.Welfare
            {
                Id = (int)EFObjectID.WEL_ReputFund, End = GameServer.Now + 86400, RewardEnd = GameServer.Now + 2 * 86400, JoinGem = 100,
            });
            me.Gem = 500;
        }
        Home();
        WelfareUI ui = OpenWelfare();
        WelfareData fund = Assert.Single(XCPlayerManager.instance.mWelfareDataList);
        Assert.Equal(100, fund.mJoinRequire);
        // Not joined yet, so the score shows 0/0.
        Assert.Contains("NotJoined  0/0", ui.m_List.text);

        Click(ui, "OnJoinClick");
        // 500 gems less the 100 to join leaves 400.
        Assert.Equal(400, Player.GetGem());
        Assert.Equal(WelFareStatus.Joined, fund.mStatus);

        // 30 points made: closed and opened again, its reward card shows the 60 gems (the welfare data's 2 a point) a claim brings.
        lock (GameServer.Sync)
            me.Welfares[(int)EFObjectID.WEL_ReputFund][1] = 30;
        Touches.Press(ui, "CloseButton");
        Assert.False(ui.gameObject.activeSelf);
        ui = OpenWelfare();
        fund = XCPlayerManager.instance.mWelfareDataList[0];
        WelfareItemCard card = ui.m_RewardGrid.GetComponentInChildren<WelfareItemCard>();
        // 30 points at 2 gems each make 60.
        Assert.Equal("60", card.giftResource.m_Count.text);
        Assert.Equal("Frame_orange", card.giftResource.m_Frame.spriteName);
        Assert.False(card.giftItemRef.gameObject.activeSelf);
        Click(ui, "OnClaimClick");
        // 400 plus the 60 claimed gives 460, and the 30 points are now marked received.
        Assert.Equal(460, Player.GetGem());
        Assert.Equal(30, fund.mReceiveScore);

        // With every point claimed, a reset puts the fund back to not joined.
        Click(ui, "OnResetClick");
        Assert.Equal(WelFareStatus.NotJoined, fund.mStatus);
    }

    // The welfare window opened by the HUD's button: it asks for the events and lists them anew (the
    // home base's own fetch waits for the fast battle log, left open).
    static WelfareUI OpenWelfare()
    {
        List<WelfareData> list = XCPlayerManager.instance.mWelfareDataList;
        // The first entry is kept so the wait below can tell a fresh list from the old one, since
        // the list object itself is refilled in place.
        WelfareData before = list.Count > 0 ? list[0] : null;
        WelfareUI ui = WelfareUI.instance;
        Touches.Press(XCGameManager.instance.buildUI, "WelfareButton");
        Assert.True(Host.RunUntil(() => list.Count > 0 && list[0] != before, 3000));
        // One frame more so the window draws the list it just received.
        Host.Frame();
        return ui;
    }

    [Fact]
    public void TheFirstSignInOfADayCountsADayOfTheLoginWelfare()
    {
        int loginId = (int)EFObjectID.WEL_Accumulative;
        lock (GameServer.Sync)
        {
            GameServer.Welfares.Add(new GameServer.Welfare { Id = loginId, End = GameServer.Now + 86400, RewardEnd = GameServer.Now + 86400 });
            GameServer.Welfares.Add(new GameServer.Welfare { Id = (int)EFObjectID.WEL_ReputFund, End = GameServer.Now + 86400, RewardEnd = GameServer.Now + 86400, JoinGem = 100 });
            // The record starts at {1, 2, 2}; after both sign-ins below the list shows 2/3, so
            // only one day was added.
            me.Welfares[loginId] = new[] { 1, 2, 2 };
            // Yesterday's day number (seconds / 86400 less one), so today's first sign-in is a new
            // day.
            me.SignInDay = GameServer.Now / 86400 - 1;
        }
        Home();
        // The same day again counts nothing more.
        Host.Reset(true);
        // A restart within the same day.
        Home();
        WelfareUI ui = OpenWelfare();
        string[] lines = ui.m_List.text.Split('\n');
        Assert.StartsWith("> ", lines[0]);
        Assert.Contains("Joined  2/3", lines[0]);
        Assert.Contains("NotJoined  0/0", lines[1]);
        WelfareItemCard[] cards = ui.m_RewardGrid.GetComponentsInChildren<WelfareItemCard>();
        // One reward card per welfare entry, in list order.
        Assert.Equal(new[] { "10", "0" }, Array.ConvertAll(cards, c => c.giftResource.m_Count.text));

        // The buttons act on the event picked: the fund now.
        ui.SendMessage("OnNextClick");
        Assert.StartsWith("> ", ui.m_List.text.Split('\n')[1]);
    }

    [Fact]
    public void WelfareRefusesAJoinShortOfGemsAResetWithScoreUnclaimedAndAClaimTwice()
    {
        int fundId = (int)EFObjectID.WEL_ReputFund;
        lock (GameServer.Sync)
        {
            GameServer.Welfares.Add(new GameServer.Welfare { Id = fundId, End = GameServer.Now + 86400, RewardEnd = GameServer.Now + 86400, JoinGem = 100 });
            // 60 gems is short of the 100 to join, so the join is refused and the server's gems
            // stay at 60.
            me.Gem = 60;
        }
        Home();
        WelfareUI ui = OpenWelfare();
        Click(ui, "OnJoinClick");
        Assert.Equal(WelFareStatus.NotJoined, XCPlayerManager.instance.mWelfareDataList[0].mStatus);
        Assert.Equal(60, me.Gem);

        lock (GameServer.Sync)
        {
            me.Gem = 100;
            // Joined with 10 points not yet claimed; a reset with points left is refused with the
            // general error tip.
            me.Welfares[fundId] = new[] { 1, 10, 0 };
        }
        Touches.Press(ui, "CloseButton");
        ui = OpenWelfare();
        Click(ui, "OnResetClick");
        Assert.Equal(WelFareStatus.Joined, XCPlayerManager.instance.mWelfareDataList[0].mStatus);
        Assert.Equal(COCLocalization.L.WM_OTHERERROR, EFGlobal.instance.popupTips.m_Label.text);

        // Two claims in a row: 100 gems plus 10 points at 2 each gives 120 once, and the second
        // claim adds nothing.
        Click(ui, "OnClaimClick");
        Click(ui, "OnClaimClick");
        Assert.Equal(120, me.Gem);
        Assert.Equal(120, Player.GetGem());
    }

    [Fact]
    public void ALanternRiddleIsAnsweredAndItsWindowCloses()
    {
        lock (GameServer.Sync)
            GameServer.Lanterns.Add(new GameServer.Lantern { Id = 3, Answer = 2, Gem = 15 });
        Home();
        LanternUI ui = Lantern(3);
        // Only three answers are given, so the fourth button stays hidden.
        Assert.False(ui.objBtn[3].activeSelf);
        Assert.Equal("A lantern", ui.lblAnswer[1].text);
        int gem = Player.GetGem();
        // The second button gives answer 2, the right one.
        ui.SendMessage("OnClick02");
        Assert.True(Host.RunUntil(() => !ui.gameObject.activeSelf, 3000));
        Assert.Equal(gem + 15, Player.GetGem());
        Assert.Equal(COCLocalization.L.ITEM_Lantern_AnswerOK, EFGlobal.instance.popupTips.m_Label.text);
    }

    // The riddle's window from its prefab (with its four answer buttons), as its opener (not in this client) shows it.
    static LanternUI Lantern(int id)
    {
        // Built from the "LanternUI" prefab and filled with a riddle and three answers.
        LanternUI ui = CocUIUtility.CreateUI<LanternUI>("LanternUI");
        ui.Init(id, "What glows but never burns?", new[] { "The sun", "A lantern", "A forge" });
        return ui;
    }

    [Fact]
    public void TheOnlineBonusCountsDownToTheNextStep()
    {
        lock (GameServer.Sync)
        {
            // Step 1 with 600 s already online today, so 300 s remain to the 900 s mark.
            me.OnlineStep = 1;
            me.OnlineSeconds = 600;
            me.OnlineDay = GameServer.Now / 86400;
        }
        Home();
        OnlineBonusClick bonus = GameObject.Find("/OnlineBonus").GetComponent<OnlineBonusClick>();
        // Step 1 comes at 900 s online: 300 s to go (give or take the second the replies straddle).
        Host.Frame();
        // Accepts 298 to 301 s left, as the replies may land across a second boundary.
        string[] near = { EFUtility.ConvertToStringShort2(301), EFUtility.ConvertToStringShort2(300), EFUtility.ConvertToStringShort2(299), EFUtility.ConvertToStringShort2(298) };
        Assert.True(Array.IndexOf(near, bonus.lblLeftTime.text) >= 0, bonus.lblLeftTime.text);
        // After 290 s about 10 s still remain, so no tip yet; 15 s more pass the mark.
        Host.RunSeconds(290);
        Assert.False(bonus.tips.activeSelf);
        Host.RunSeconds(15);
        Assert.True(bonus.tips.activeSelf);
        Assert.False(bonus.lblLeftTime.gameObject.activeSelf);
    }

    [Fact]
    public void AWrongLanternAnswerBringsNothingAndARiddleIsAnsweredOnce()
    {
        lock (GameServer.Sync)
            GameServer.Lanterns.Add(new GameServer.Lantern { Id = 4, Answer = 1, Gem = 15 });
        Home();
        int gem = me.Gem;
        // Answer 1 is right: first the wrong button, then the right one, each on a new window.
        string[] answers = { "OnClick02", "OnClick01" };
        string[] tips = new string[2];
        for (int i = 0; i < 2; i++)
        {
            LanternUI ui = Lantern(4);
            ui.SendMessage(answers[i]);
            Assert.True(Host.RunUntil(() => !ui.gameObject.activeSelf, 3000));
            tips[i] = EFGlobal.instance.popupTips.m_Label.text;
            // Waits out the tip's show time, so the next answer's tip is read fresh.
            Host.RunSeconds(EFGlobal.instance.popupTips.m_ShowTime + 1f);
        }
        // Wrong first, then refused, since this riddle was already answered; no gems either time.
        Assert.Equal(new[] { COCLocalization.L.ITEM_Lantern_AnswerWrong, COCLocalization.L.ITEM_Lantern_AnswerFail }, tips);
        Assert.Equal(gem, me.Gem);
    }

    [Fact]
    public void AShopGiftIsPaidForAndWaitsInTheReceiversMailUnlessHisTownIsTooFarAbove()
    {
        // The friend's town starts at 4 and the allowed gap is 3; raising it to 5 below makes the
        // second gift be refused.
        GameServerPlayer friend = new GameServerPlayer { Uid = "events-friend-" + sPhones, Town = 4 };
        lock (GameServer.Sync)
        {
            GameServer.Players[friend.Uid] = friend;
            // A day shield costs 120 gems as a gift, so 300 drops to 180.
            GameServer.GiftPrices[(int)EFObjectID.IID_SHIELD_DAY] = 120;
            GameServer.GiftTownAbove = 3;
            me.Gem = 300;
        }
        Home();
        // The gift window opened for the friend and the gift (its opener is not in this client); its send button.
        SendGiftUI ui = SendGiftUI.instance;
        ui.Open(friend.Uid, EFObjectID.IID_SHIELD_DAY);
        Assert.Equal("300", ui.m_Gem.text);
        Click(ui, "OnSendClick");
        Assert.Equal("180", ui.m_Gem.text);
        lock (GameServer.Sync)
        {
            Assert.Equal(180, me.Gem);
            // The gift waits in the friend's mail, with send_id naming the sender.
            Assert.Equal(me.Uid, Assert.Single(friend.Messages)["send_id"]);
            friend.Town = 5;
        }
        Click(ui, "OnSendClick");
        // Refused for the town gap: neither gems nor a second message.
        Assert.Equal(180, Player.GetGem());
        Assert.Single(friend.Messages);
    }
}
