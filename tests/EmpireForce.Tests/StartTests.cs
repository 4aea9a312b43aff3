/*
 * Drives the program's start as a player would, running Host frames against GameServer until
 * Scenes.InHomeBase. Each test then checks both the client's state through XCPlayerManager and the
 * server's record, which is found by device id. Boot starts a new or repeated process on a phone,
 * clears the in-memory player and login state, and records the type name of every answered message
 * in mReplies. Veteran builds on Boot to give a named player who has finished the tutorial and has
 * been restarted. Server fields are only touched under GameServer.Sync.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The program's start as the Player runs it: the boot scene built by Scenes, frames until the home base.
public class StartTests
{
    /// <summary>
    /// Static, so it keeps counting across test instances; each fresh phone gets its own device id
    /// (start-phone-1, start-phone-2, …) and therefore its own server account.
    /// </summary>
    static int sPhones;
    /// <summary>
    /// Type names of answered messages in arrival order, cleared by each Boot.
    /// </summary>
    readonly List<string> mReplies = new List<string>();

    /// <summary>
    /// LoginErr 0 lets the platform sign-in succeed; the payment test expects no gems to be added
    /// with PayErr set to 1.
    /// </summary>
    public StartTests()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
    }

    // A start of the program on a phone of its own (its own account), or again on the same phone:
    // a new process, so no player data is left in memory.
    void Boot(bool again)
    {
        // With again true the device id is kept, so the same server account signs in.
        Host.Reset(again);
        if (!again)
            SystemInfo.deviceUniqueIdentifier = "start-phone-" + (++sPhones);
        // Player and login data are cleared by hand to match a new process, in which none would be
        // left in memory.
        XCPlayerManager.instance.Reset();
        EvtDTLogin.Clear();
        Scenes.Boot();
        mReplies.Clear();
        // The listener is added again after every reset; the last line before it clears the list
        // so only this start's replies are kept.
        WorseAgent.AddListener(mReplies, delegate(WWWObject evt) { mReplies.Add(evt.GetType().Name); return true; });
    }

    static GameServerPlayer ServerPlayer()
    {
        // Server accounts are keyed by "sdk" plus the device id; null means the server never made
        // one for this phone.
        return GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier);
    }

    static MePlayerData Me
    {
        get { return XCPlayerManager.instance.Player; }
    }

    // A player who gave a name and finished the tutorial in earlier sessions, started again.
    GameServerPlayer Veteran()
    {
        Boot(false);
        Assert.True(Host.RunUntil(Scenes.InHomeBase, 3000));
        GameServerPlayer p = ServerPlayer();
        lock (GameServer.Sync)
        {
            // A Tutorial of -1 is what the server holds once the tutorial is finished (the
            // tutorial test ends with it).
            p.Tutorial = -1;
            p.Nickname = "Vet" + sPhones;
        }
        // Restarted so the client loads the changed name and tutorial state from the server.
        Boot(true);
        Assert.True(Host.RunUntil(Scenes.InHomeBase, 3000));
        Assert.Equal(p.Nickname, Me.GetNickName());
        return p;
    }

    [Fact]
    public void StartSignsInAndOpensTheHomeBase()
    {
        Boot(false);
        Assert.True(Host.RunUntil(Scenes.InHomeBase, 3000));
        // The client's GUID is the uid the server gave this device's account.
        Assert.Equal(ServerPlayer().Uid, Me.GUID);
        lock (GameServer.Sync)
            Assert.True(GameServer.SdkSessions.ContainsKey("sdk" + SystemInfo.deviceUniqueIdentifier));
        Assert.True(EvtDTLogin.IsLogined);
        Assert.Equal(GameMode.MODE_Build, XCGameManager.instance.currentMode);
        Assert.Same(EFCamera.instance.buildSceneManager, EFCamera.instance.activeSceneManager);
        Assert.False(ProcessingMask.IsActive);
        // The windows the game opens itself wait hidden.
        Assert.False(XCGameManager.instance.gemPrompUI.gameObject.activeSelf);
        Assert.False(EmpireAndRankUI.instance.gameObject.activeSelf);
        int beats = ServerPlayer().Heartbeats;
        // One heartbeat interval plus a second of frames must bring at least one more beat to the
        // server.
        Host.RunSeconds(WorseAgent.kHeartBeatInterval + 1f);
        Assert.True(ServerPlayer().Heartbeats > beats);
        Touches.Press(XCGameManager.instance.buildUI, "OptionButton");
        Assert.Equal("Empire 1", OptionUI.instance.serverName.text);

        // Moved to another server of the list: the next start signs in there and Options names it.
        lock (GameServer.Sync)
        {
            // The stored name "Frontier#7" is shown in Options as "Frontier 7".
            GameServer.Servers[7] = "Frontier#7";
            ServerPlayer().ServerId = 7;
        }
        Boot(true);
        Assert.True(Host.RunUntil(Scenes.InHomeBase, 3000));
        Touches.Press(XCGameManager.instance.buildUI, "OptionButton");
        Assert.Equal("Frontier 7", OptionUI.instance.serverName.text);
        Assert.Equal(7, ServerPlayer().ServerId);
    }

    [Fact]
    public void RefusedSignInShowsItsTipAndCancels()
    {
        // the platform refuses; the tip is in the language the player saved
        Android.BaseProxy.LoginErr = 1;
        // The toast count is taken first so only toasts from this start are checked.
        int toasts = Android.BaseProxy.Toasts.Count;
        // Saved before Boot, so the start picks the CN table for its tip.
        XCSaveDataManager.instance.configData.language = ConfigData.Language.LANGUAGE_CHINA;
        try
        {
            Boot(false);
            Assert.True(Host.RunUntil(() => Android.BaseProxy.Toasts.Count > toasts, 300));
            // One more frame after the toast appears, before the tip label is read.
            Host.Frame();
            // The toast carries the refusal code 2001.
            Assert.Contains("2001", Android.BaseProxy.Toasts[toasts]);
            Assert.Equal(COCLocalization.CN.WM_LOGIN_SERVER_ERROR, EFGlobal.instance.popupTips.m_Label.text);
        }
        finally
        {
            // Both the saved language and the table are set back to English, so later tests read
            // English text.
            XCSaveDataManager.instance.configData.language = ConfigData.Language.LANGUAGE_ENGLISH;
            COCLocalization.L.SetLanguage("EN");
        }
        Assert.False(ProcessingMask.IsActive);
        // A refused platform sign-in leaves the server with no account for this phone.
        Assert.Null(ServerPlayer());

        // the platform answers with a session the sign-in server never issued
        toasts = Android.BaseProxy.Toasts.Count;
        // The session "forged" was never issued by the sign-in server.
        string forged = "{\"err\":0,\"uid\":\"sdk" + SystemInfo.deviceUniqueIdentifier + "\",\"sess\":\"forged\"}";
        // Delivered the way the platform answers, as a CallbackLogin message to the SDK proxy
        // object.
        GameObject.Find("/_SDKProxy3").SendMessage("CallbackLogin", forged);
        Assert.True(Host.RunUntil(() => Android.BaseProxy.Toasts.Count > toasts, 3000));
        // The server's rejection shows as code 4000.
        Assert.Contains("4000", Android.BaseProxy.Toasts[toasts]);
        // A hundred more frames show that nothing goes on to sign in or load the game afterwards.
        Host.Run(100);
        Assert.Null(ServerPlayer());
        Assert.False(EvtDTLogin.IsLogined);
        Assert.True(EFGameManager.instance == null);
    }

    [Fact]
    public void SignInWhileTheBaseIsUnderAttackWaitsAndRetries()
    {
        GameServerPlayer p = Veteran();
        lock (GameServer.Sync)
            p.UnderAttackUntil = GameServer.Now + 90;
        Boot(true);
        DialogUI dialog = EFGlobal.instance.dialogUI;
        Assert.True(Host.RunUntil(() => dialog.m_Root.activeInHierarchy, 3000));
        Assert.Contains("seconds", dialog.m_Message.text);
        // A second may pass between setting the time and showing the dialog, so 89 or 90 is
        // accepted.
        Assert.Matches("(89|90)", dialog.m_Message.text);
        Assert.False(ProcessingMask.IsActive);
        // While it waits, the game manager has not been created.
        Assert.True(XCGameManager.instance == null);

        // the battle is over: the player's retry signs in
        lock (GameServer.Sync)
            p.UnderAttackUntil = 0;
        // OK retries the sign-in, which now succeeds because the attack time was cleared.
        dialog.SendMessage("OnOkClick");
        Assert.True(Host.RunUntil(Scenes.InHomeBase, 3000));
        Assert.Equal(p.Uid, Me.GUID);
    }

    [Fact]
    public void FirstStartAsksForANameAndStartsTheTutorial()
    {
        Boot(false);
        Assert.True(Host.RunUntil(Scenes.InHomeBase, 3000));
        InputNameUI prompt = InputNameUI.instance;
        DialogUI dialog = EFGlobal.instance.dialogUI;
        Assert.True(prompt.m_Root.activeSelf);
        // The first name prompt has no close button, so a name must be given.
        Assert.False(prompt.m_BtnClose.activeSelf);

        // A name containing "admin" is refused with a dialog; after cancelling, the prompt is back
        // and no name has been set.
        prompt.m_Input.text = "Dadmin";
        prompt.SendMessage("OnOkClick");
        Assert.True(dialog.m_Root.activeInHierarchy);
        Assert.Contains("admin", dialog.m_Message.text);
        dialog.SendMessage("OnCancelClick");
        Assert.True(prompt.m_Root.activeSelf);
        Assert.Equal("", Me.GetNickName());

        // The surrounding spaces are trimmed: " Ann " becomes "Ann".
        prompt.m_Input.text = " Ann ";
        prompt.SendMessage("OnOkClick");
        Assert.False(prompt.m_Root.activeSelf);
        Assert.Equal("Ann", Me.GetNickName());
        EmpireForce.TutRoot tutorial = XCGameManager.instance.tutorialRoot.GetComponent<EmpireForce.TutRoot>();
        Assert.True(tutorial.gameObject.activeSelf);
        Assert.Equal(COCLocalization.L.TUT_TIP_WELCOME, tutorial.m_Tip.text);

        // No save runs during the tutorial but its steps': a tap moves on to the next tip, and a
        // start in the middle (the name asked again) resumes there.
        Tap();
        Tap();
        Host.RunSeconds(16f);
        // Sixteen seconds of frames pass with the name still unsent, while two taps have taken the
        // server's tutorial step to 2.
        Assert.Equal("", ServerPlayer().Nickname);
        Assert.Equal(2, ServerPlayer().Tutorial);
        // The restart asks for the name again and resumes at tip 2, not at the welcome tip.
        Boot(true);
        Assert.True(Host.RunUntil(Scenes.InHomeBase, 3000));
        InputNameUI.instance.m_Input.text = "Ann";
        InputNameUI.instance.SendMessage("OnOkClick");
        tutorial = XCGameManager.instance.tutorialRoot.GetComponent<EmpireForce.TutRoot>();
        Assert.True(tutorial.gameObject.activeSelf);
        Assert.Equal(2, Me.GetTutorial());
        Assert.Equal(COCLocalization.L.TUT_TIP_02, tutorial.m_Tip.text);
        // The last tip's tap ends it; the next periodic save sends the name.
        for (int i = 2; i <= EmpireForce.TutRoot.LastTip; i++)
            Tap();
        Assert.False(tutorial.gameObject.activeSelf);
        Assert.False(EmpireForce.TutRoot.sTutorialMode);
        Host.RunSeconds(16f);
        // Once the tutorial is over, the periodic save sends the name and the finished marker -1.
        Assert.Equal("Ann", ServerPlayer().Nickname);
        Assert.Equal(-1, ServerPlayer().Tutorial);
    }

    // A finger put anywhere on the screen and lifted.
    static void Tap()
    {
        // A press at (100, 100) in one frame and a release in the next make a single tap.
        Host.SetInput(1, false, new Vector3(100f, 100f, 0f));
        Host.Frame();
        Host.SetInput(0, false);
        Host.Frame();
    }

    [Fact]
    public void HomeBaseLoadsItsChainThenAsksForWelfareOnce()
    {
        Veteran();
        string[] chain = { "EvtGetFastBattleLog", "EvtGetBattleIds", "EvtGetBattleResult", "EvtGetAllMail", "EvtGetAllItems", "EvtGetNextAwardTime" };
        // Only the chain's names are kept, so other replies in between do not matter; those six
        // must come in exactly this order.
        List<string> seen = mReplies.FindAll(delegate(string n) { return Array.IndexOf(chain, n) >= 0; });
        Assert.Equal(chain, seen.ToArray());
        // the fast battle log opens after sign-in; the welfare request waits until it is closed
        GameObject fastLog = XCGameManager.instance.FastLogUI;
        Assert.True(fastLog.activeSelf);
        // Two seconds with the fast log open still leave NeedDailyAward set: the request is held
        // back.
        Host.RunSeconds(2f);
        Assert.True(EFGameManager.instance.NeedDailyAward);
        fastLog.SendMessage("OnClickClose");
        Host.Frame();
        Assert.False(fastLog.activeSelf);
        // asked once: the flag that sends it is dropped with the request
        Assert.False(EFGameManager.instance.NeedDailyAward);
        Host.RunSeconds(5f);
        // Five seconds later at most one welfare request has been answered.
        Assert.True(mReplies.FindAll(delegate(string n) { return n == "EvtGetWelfares"; }).Count <= 1);
    }

    [Fact]
    public void RoleStateGoesOutWithThePeriodicSaveAndComesBack()
    {
        GameServerPlayer p = Veteran();
        Me.SetGold(777);
        Me.SetFood(555);
        Me.AddExp(40);
        int exp = Me.GetExp();
        // Sixteen seconds of frames cover a periodic save; the client's food is stored as the
        // server's Oil.
        Host.RunSeconds(16f);
        lock (GameServer.Sync)
        {
            Assert.Equal(777, p.Gold);
            Assert.Equal(555, p.Oil);
            Assert.Equal(exp, p.Exp);
        }
        Boot(true);
        Assert.True(Host.RunUntil(Scenes.InHomeBase, 3000));
        // On the new start the role values come back through EvtGetRoleVar.
        Assert.Contains("EvtGetRoleVar", mReplies);
        Assert.Equal(777, Me.GetGold());
        Assert.Equal(555, Me.GetFood());
        Assert.Equal(exp, Me.GetExp());
    }

    [Fact]
    public void BaseLayoutSavedThenADeletionComeBackAfterANewStart()
    {
        Veteran();
        // The home buildings are keyed by id; ids[1] is moved and ids[2] is deleted.
        Dictionary<int, EFBuilding> home = EFCamera.instance.buildSceneManager.buildings;
        int count = home.Count;
        List<int> ids = new List<int>(home.Keys);
        ObjectData moved = home[ids[1]].data;
        // leftTopPos is a one-dimensional cell index, so +2 moves the building two cells along it.
        int pos = moved.leftTopPos + 2;
        moved.leftTopPos = pos;
        EFGameManager.instance.SaveMapDataImmediate();
        // The first save is answered before the deletion is queued, so each save is checked on its
        // own.
        Assert.True(Host.RunUntil(() => mReplies.Contains("EvtSetAndDeleteBuildDatas"), 3000));
        // Cleared so the second wait sees only the second save's reply.
        mReplies.Clear();
        Me.deleteBuildingList.Add(ids[2]);
        EFGameManager.instance.SaveMapDataImmediate();
        Assert.True(Host.RunUntil(() => mReplies.Contains("EvtSetAndDeleteBuildDatas"), 3000));

        Boot(true);
        Assert.True(Host.RunUntil(Scenes.InHomeBase, 3000));
        Assert.Contains("EvtGetAllBuildData", mReplies);
        home = EFCamera.instance.buildSceneManager.buildings;
        // After the new start one building fewer is loaded, the moved one at its new position.
        Assert.Equal(count - 1, home.Count);
        Assert.Equal(pos, home[ids[1]].data.leftTopPos);
        Assert.False(home.ContainsKey(ids[2]));
    }

    [Fact]
    public void QuitSavesAndSignsOffAndIdlingAsksForAReset()
    {
        GameServerPlayer p = Veteran();
        Me.SetGold(4321);
        // Quitting asks the Host to quit, and the server must then show the player offline with
        // the gold saved.
        EFGlobal.GameQuit(true);
        Assert.True(Host.QuitRequested);
        Assert.True(Host.RunUntil(delegate { lock (GameServer.Sync) return !p.Online && p.Gold == 4321; }, 3000));

        Boot(true);
        Assert.True(Host.RunUntil(Scenes.InHomeBase, 3000));
        DialogUI dialog = EFGlobal.instance.dialogUI;
        // Log lines are counted from here so only this idle run's messages are checked.
        int logged = Host.Log.Count;
        // Ten seconds short of the idle interval there is no dialog; eleven seconds more passes
        // it, and the reset dialog shows.
        Host.RunSeconds(EFGameManager.instance.m_NoOpInterval - 10f);
        Assert.False(dialog.m_Root.activeInHierarchy);
        Host.RunSeconds(11f);
        Assert.True(dialog.m_Root.activeInHierarchy);
        Assert.True(EFGlobal.isInResetMode);
        // Asked every idle frame, it is told once.
        Assert.Single(Host.Log.GetRange(logged, Host.Log.Count - logged).FindAll(delegate(string line) { return line.Contains("reset needed"); }));

        // the player confirms: the game starts over and signs in again
        EFGameManager before = EFGameManager.instance;
        // Confirming creates a new game manager, which signs in again to the same account.
        dialog.SendMessage("OnOkClick");
        Assert.True(Host.RunUntil(() => EFGameManager.instance != before && Scenes.InHomeBase(), 3000));
        Assert.False(EFGlobal.isInResetMode);
        Assert.Equal(p.Uid, Me.GUID);
    }

    [Fact]
    public void PaymentPostsAnOrderAndUnpaidAddsNoGems()
    {
        GameServerPlayer p = Veteran();
        ShopItemDatabase.ItemTreasure item = ShopItemDatabase.Instance.treasures[0];
        int gems = Me.GetGem();
        int serverGems = p.Gem;
        // The order count is taken first so the new order can be found.
        int orders = GameServer.Orders.Count;
        SDKProxy.Pay(item);
        // The processing mask covers the screen while the payment is in progress and is gone once
        // it ends.
        Assert.True(ProcessingMask.IsActive);
        Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 3000));
        lock (GameServer.Sync)
        {
            Assert.Equal(orders + 1, GameServer.Orders.Count);
            // Orders are numbered from 1, so the newest one is under the key equal to the count.
            Dictionary<string, string> order = GameServer.Orders[GameServer.Orders.Count];
            Assert.Equal(p.Uid, order["uid"]);
            Assert.Equal(((int)item.Id).ToString(), order["package_id"]);
            // The order is posted, but the server's gem count stays the same.
            Assert.Equal(serverGems, p.Gem);
        }
        Host.RunSeconds(16f);
        // Even after a periodic save, the client's gems are unchanged.
        Assert.Equal(gems, Me.GetGem());
    }
}
