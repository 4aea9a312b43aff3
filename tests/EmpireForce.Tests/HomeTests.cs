// Home base screens: options, the resource bar and the building menu, the army overview, the bars over
// buildings, the set-name button and the small UI effects, each from the Player's start.
using System;
using System.Collections.Generic;
using UnityEngine;
using EZProtocol;
using Xunit;

public class HomeTests
{
    static int sPhones;

    /// <summary>
    /// Signs in through the Player's start (a phone of its own) and waits in the home base.
    /// </summary>
    static XCBuildSceneManager Home()
    {
        return Home(null);
    }

    /// <summary>
    /// With edit: the account is first made, then the server's store is changed by edit and the same
    /// phone starts anew.
    /// </summary>
    static XCBuildSceneManager Home(Action<GameServerPlayer> edit)
    {
        Boot(false);
        if (edit != null)
        {
            lock (GameServer.Sync)
            {
                edit(ServerPlayer());
            }
            Boot(true);
        }
        Host.Run(5);
        return EFCamera.instance.buildSceneManager;
    }

    /// <summary>
    /// The Player's start; the prefabs get their parts as the Game scene is built, before its first
    /// frame.
    /// </summary>
    static void Boot(bool again)
    {
        Host.Reset(again);
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
        if (!again)
        {
            // A new phone: nothing of an earlier test's player (troops, purse) stays in the client.
            XCPlayerManager.instance.Reset();
            SystemInfo.deviceUniqueIdentifier = "home-phone-" + (++sPhones);
        }
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
    }

    /// <summary>
    /// A small base in the server's store (town centre, gold mine, castle, shrine), an entry per
    /// building: build_id, object_id, pos, level, upgrade_end, collect_time.
    /// </summary>
    static void SmallBase(GameServerPlayer p, long mineUpgradeEnd)
    {
        // Past the tutorial, so the base is saved as it changes.
        p.Tutorial = -1;
        p.Buildings.Clear();
        int[,] b = new int[,] { { 1, 13, 900, 2 }, { 2, 2, 718, 1 }, { 3, 12, 1163, 1 }, { 4, 16, 1156, 1 } };
        for (int i = 0; i < b.GetLength(0); i++)
        {
            Dictionary<string, object> e = new Dictionary<string, object>();
            e["build_id"] = b[i, 0];
            e["object_id"] = b[i, 1];
            e["pos"] = b[i, 2];
            e["level"] = b[i, 3];
            e["upgrade_end"] = b[i, 1] == (int)EFObjectID.BID_GoldMine ? mineUpgradeEnd : 0L;
            // The mine has produced for an hour.
            e["collect_time"] = b[i, 1] == (int)EFObjectID.BID_GoldMine ? GameServer.Now - 3600 : 0L;
            p.Buildings.Add(e);
        }
    }

    static T Screen<T>() where T : MonoBehaviour
    {
        return Host.CreateSceneObject(typeof(T).Name, typeof(T)).GetComponent<T>();
    }

    static GameServerPlayer ServerPlayer()
    {
        return GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier);
    }

    static EFBuilding Building(XCBuildSceneManager scene, EFObjectID id)
    {
        foreach (EFBuilding b in scene.buildings.Values)
            if (b.objectID == id)
                return b;
        return null;
    }

    [Fact]
    public void Options_SwitchesAreAppliedAndSaved()
    {
        Home();
        Touches.Press(XCGameManager.instance.buildUI, "OptionButton");
        OptionUI ui = OptionUI.instance;
        ConfigData config = XCSaveDataManager.instance.configData;
        Assert.Equal("flag_en", ui.languageIcon.spriteName);
        Assert.Equal(XCPlayerManager.instance.Player.DT_ID, ui.lblUserID.text);

        ui.chkMusic.isChecked = false;
        ui.SendMessage("OnClickMusic");
        ui.chkSE.isChecked = false;
        ui.SendMessage("OnClickSound");
        Assert.Equal(0f, config.musicVolume);
        Assert.Equal(0f, XCMusicManager.instance.bgmSource.volume);
        Assert.Equal(0f, XCMusicManager.instance.seSource.volume);
        Assert.Equal(0f, PlayerPrefs.GetFloat("Config.musicVolume", 1f));
        Assert.Equal(0f, PlayerPrefs.GetFloat("Config.seVolume", 1f));
        Assert.Equal(COCLocalization.L.OM_OFF, ui.lblMusicChecked.text);

        ui.chkSnow.isChecked = true;
        ui.SendMessage("OnClickSnow");
        Assert.True(XCGameManager.instance.snowEffect.activeSelf);
        ui.chkTime.isChecked = true;
        ui.SendMessage("OnClickTime");
        ui.chkRain.isChecked = true;
        ui.SendMessage("OnClickRain");
        // Quality asks whether to restart now; "later" keeps the game running with the choice saved.
        ui.chkQuality.isChecked = false;
        ui.SendMessage("OnClickQuality");
        EFGlobal.instance.dialogUI.SendMessage("OnCancelClick");
        Assert.Equal(0, PlayerPrefs.GetInt("Config.qualityFlag", 1));
        Assert.Same(EFCamera.instance.buildSceneManager, EFCamera.instance.activeSceneManager);
        ui.SendMessage("OnChangeAST", false);
        ui.SendMessage("OnClickLNTrain", false);
        ui.SendMessage("OnClickLNBuild", false);
        ui.SendMessage("OnClickASNS", false);
        ui.SendMessage("OnClickHEE", true);
        Assert.Equal(1, PlayerPrefs.GetInt("Config.snowFlag", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Config.timeFlag", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Config.rainFlag", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("Config.taskAutoShowUpdate", 1));
        Assert.Equal(1, PlayerPrefs.GetInt("Config.disableLocalNotificationTrain", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("Config.disableLocalNotificationBuild", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("Config.autoSelectNextSoldier", 1));
        Assert.Equal(1, PlayerPrefs.GetInt("Config.hideItemEnchanceEffect", 0));

        // The language changes only once the dialog is confirmed; English is the table L starts with.
        string english = COCLocalization.L.OM_CHOOSELANGUAGE;
        ui.SendMessage("OnClickChina");
        Assert.Equal(english, COCLocalization.L.OM_CHOOSELANGUAGE);
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Assert.Equal(COCLocalization.CN.OM_CHOOSELANGUAGE, COCLocalization.L.OM_CHOOSELANGUAGE);
        Assert.Equal(COCLocalization.CN.OM_CHOOSELANGUAGE, ui.lblTitle.text);
        Assert.Equal((int)ConfigData.Language.LANGUAGE_CHINA, PlayerPrefs.GetInt("Config.language", 0));
        ui.SendMessage("OnClickEnglish");
        EFGlobal.instance.dialogUI.SendMessage("OnCancelClick");
        Assert.Equal(COCLocalization.CN.OM_CHOOSELANGUAGE, COCLocalization.L.OM_CHOOSELANGUAGE);
        ui.SendMessage("OnClickEnglish");
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        Assert.Equal(english, COCLocalization.L.OM_CHOOSELANGUAGE);

        // Switch account leaves the game through the platform SDK.
        ui.SendMessage("OnClickLogOut");
        Assert.True(Host.RunUntil(() => Host.QuitRequested, 100));
        // The settings live on in the game's memory: later tests start from the defaults.
        XCSaveDataManager.instance.configData = new ConfigData();
    }

    [Fact]
    public void Options_GiftCodeGoesToTheServerAndItsAnswerShows()
    {
        Home();
        lock (GameServer.Sync)
        {
            GameServer.GiftCodes["HOME-GIFT"] = 40;
        }
        int gem = ServerPlayer().Gem;
        Touches.Press(XCGameManager.instance.buildUI, "OptionButton");
        OptionUI ui = OptionUI.instance;
        GiftCodeUI gift = ui.mGiftCodeUI;
        // In English the answers given and used read blank: the player picks Chinese.
        ui.SendMessage("OnClickChina");
        EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        try
        {
            gift.m_Input.text = " HOME-GIFT ";
            Assert.Equal(COCLocalization.CN.OM_SuccessGiftCode, Submit(gift));
            Assert.Equal(gem, ServerPlayer().Gem);
            Assert.Single(ServerPlayer().Messages);

            // A code once used, an unknown code and an empty box each say why nothing was given.
            Assert.Equal(COCLocalization.CN.OM_UsedGiftCode, Submit(gift));
            gift.m_Input.text = "NO-SUCH-CODE";
            Assert.Equal(COCLocalization.CN.OM_InvaildGiftCode, Submit(gift));
            gift.m_Input.text = "  ";
            Assert.Equal(COCLocalization.CN.OM_InvaildGiftCode, Submit(gift));
            Assert.Equal(gem, ServerPlayer().Gem);
            Assert.Single(ServerPlayer().Messages);
        }
        finally
        {
            ui.SendMessage("OnClickEnglish");
            EFGlobal.instance.dialogUI.SendMessage("OnOkClick");
        }
    }

    // The answer shown for the code in the box (English leaves some answers blank).
    static string Submit(GiftCodeUI gift)
    {
        gift.m_Result.text = "?";
        gift.SendMessage("OnSubmitClick");
        Assert.True(Host.RunUntil(() => gift.m_Result.text != "?", 600));
        return gift.m_Result.text;
    }

    [Fact]
    public void Hud_CountersFollowThePlayerAndATapSelectsABuilding()
    {
        XCBuildSceneManager scene = Home(p => SmallBase(p, 0));
        PlayerData player = XCPlayerManager.instance.Player;
        UpdateResource bar = XCGameManager.instance.commomUI.GetComponentInChildren<UpdateResource>();
        EmpireTaskExtraData.Instance.EventScore = 12;
        player.AddFood(-3);
        Host.Frame();
        Assert.Equal(player.GetFood().ToString(), bar.txtFood.text);
        Assert.Equal(player.GetGem().ToString(), bar.txtGem.text);
        Assert.Equal("12", bar.txtRed.text);
        bar.curName = "TopView";
        Host.Frame();
        Assert.False(bar.resourcePart.activeSelf);

        // The gold counter counts to the new amount.
        CommomUI hud = XCGameManager.instance.commomUI;
        scene.ChangeResource(Resource.RESOURCE_Gold, -100, true);
        Host.RunSeconds(2f);
        Assert.Equal(player.GetGold().ToString(), hud.GoldNumTxt.text);
        // The purse holds what the town centre holds (no storages here).
        Assert.Equal(scene.townCenter.storageCapacity.ToString(), hud.GoldMaxNumTxt.text);
        Assert.Equal((float)player.GetGold() / scene.townCenter.storageCapacity, hud.GoldBar.sliderValue, 3);

        // A touch on the town centre: the ray from the camera meets its cells.
        EFBuilding center = scene.townCenter;
        Touches.Tap(center.transform.position + new Vector3(1f, 0f, 1f));
        Host.RunSeconds(2f);
        string name = COCLocalization.L.GetString(EFUtility.GetBuildingPredefinedData().GetData(center.objectID).name);
        Assert.StartsWith(name + " (", hud.m_SelectionName.text);
        Assert.Contains(center.level.ToString(), hud.m_SelectionName.text);
        Assert.True(hud.m_SelectionName.gameObject.activeSelf);
        Assert.Equal(new string[] { "OPERATE_Info", "OPERATE_Upgrade" }, Shown(hud));
        // A second building tapped straight after: the first one's buttons fly out, its own in.
        EFBuilding mine = Building(scene, EFObjectID.BID_GoldMine);
        Touches.Tap(mine.transform.position);
        Host.RunSeconds(2f);
        Assert.Equal(new string[] { "OPERATE_Info", "OPERATE_Upgrade", "OPERATE_Collect" }, Shown(hud));

        // A touch on open ground unselects it; a drag there moves the view with the finger.
        Vector3 ground = new Vector3(35f, 0f, 14f);
        Touches.Tap(ground);
        Host.RunSeconds(2f);
        Assert.Empty(Shown(hud));
        Assert.False(hud.m_SelectionName.gameObject.activeSelf);
        Vector3 view = EFCamera.instance.transform.position;
        Host.SetInput(1, false, Touches.ScreenPointOf(ground));
        Host.Frame();
        Touches.Tap(ground + new Vector3(-3f, 0f, 2f));
        Assert.Equal(view + new Vector3(3f, 0f, -2f), EFCamera.instance.transform.position);
    }

    static BuildingOperate Operate(CommomUI hud, string type)
    {
        foreach (Transform t in hud.m_OperateGrid.transform)
            if (t.GetComponent<BuildingOperate>().type == type)
                return t.GetComponent<BuildingOperate>();
        return null;
    }

    static string[] Shown(CommomUI hud)
    {
        List<string> shown = new List<string>();
        foreach (Transform t in hud.m_OperateGrid.transform)
            if (t.gameObject.activeSelf)
                shown.Add(t.GetComponent<BuildingOperate>().type);
        return shown.ToArray();
    }

    [Fact]
    public void ArmyOverview_ListsWhatIsHeldAndRequestsTroopsOnce()
    {
        Home(p =>
        {
            SmallBase(p, 0);
            Dictionary<string, object> hero = new Dictionary<string, object>();
            hero["hero_id"] = 601;
            hero["level"] = 3;
            hero["slot_index"] = 1;
            hero["slot_attack_index"] = 1;
            hero["star"] = 1;
            hero["hp"] = 900;
            hero["exp"] = 0;
            hero["recover_start_time"] = 0;
            hero["position"] = -1;
            hero["pvp_pos"] = "";
            hero["pvp_id"] = "";
            p.Heroes.Add(hero);
        });
        // What training put in store (the training line's own storage).
        XCPlayerManager.instance.mArmyData.AddStorage(EFObjectID.AID_Archer, 4);
        XCPlayerManager.instance.mMagicData.AddStorage(EFObjectID.TMID_Ice, 1);
        // The home screen's army button opens the army window with its overview.
        Touches.Press(XCGameManager.instance.buildUI, "ArmyButton");
        ViewUI view = ArmyUI.instance.GetComponentInChildren<ViewUI>();
        Assert.Equal(1, view.troopCardRoot.transform.childCount);
        SoldierCard_View archer = view.troopCardRoot.transform.GetChild(0).GetComponent<SoldierCard_View>();
        Assert.Equal("x4", archer.m_Count.text);
        Assert.Equal(EFUtility.GetAvatarPredefinedData().GetData(EFObjectID.AID_Archer).name, archer.m_Icon.spriteName);
        Assert.Equal(1, view.spellCardRoot.transform.childCount);
        Assert.Equal(1, view.heroCardRoot.transform.childCount);
        Assert.Equal("3", view.heroCardRoot.transform.GetChild(0).GetComponent<SoldierCard_ViewHero>().m_Level.text);
        Assert.Equal(0, view.castleCardRoot.transform.childCount);
        // Opened again, the cards are made anew, not added to the old ones.
        view.gameObject.SetActive(false);
        view.gameObject.SetActive(true);
        Host.Frame();
        Assert.Equal(1, view.troopCardRoot.transform.childCount);

        EmpireCastle castle = EFCamera.instance.buildSceneManager.empireCastle;
        view.SendMessage("OnRequestArmyClick");
        Assert.True(Host.RunUntil(() => ServerPlayer().SoldierVolTotal == castle.housingSpace, 600));
        Assert.True(castle.housingSpace > 0);
        Assert.Equal(EFGlobal.ServerTimeStamp, castle.lastRequestTime, 1f);
        Assert.True(view.lblTime.gameObject.activeSelf);
        Assert.Equal(1, view.btnBG.grayScale);

        // While the cooldown runs a second request only says to wait.
        lock (GameServer.Sync)
        {
            ServerPlayer().SoldierVolTotal = 0;
        }
        view.SendMessage("OnRequestArmyClick");
        Host.Run(60);
        Assert.Equal(0, ServerPlayer().SoldierVolTotal);
        castle.lastRequestTime -= castle.requestInterval;
        Host.Frame();
        Assert.False(view.lblTime.gameObject.activeSelf);
        Assert.Equal(0, view.btnBG.grayScale);
    }

    [Fact]
    public void UpgradeBar_CountsDownAndCompletesTheUpgrade()
    {
        XCBuildSceneManager scene = Home(p => SmallBase(p, GameServer.Now + 90));
        EFBuilding mine = Building(scene, EFObjectID.BID_GoldMine);
        Assert.Equal(1, mine.level);
        Assert.NotNull(mine.GetComponent<UpgradeBar>());
        Host.Frame();
        GameObject bar = GameObject.Find("UpgradeBar");
        UILabel time = bar.transform.FindChild("Time").GetComponent<UILabel>();
        Assert.Contains(COCLocalization.L.HM_SECOND, time.text);
        UISlider progress = bar.transform.FindChild("Progress Bar").GetComponent<UISlider>();
        float before = progress.sliderValue;
        Host.RunSeconds(10f);
        Assert.True(progress.sliderValue > before && progress.sliderValue < 1f);

        // The menu of a building under upgrade offers to speed it up.
        CommomUI hud = XCGameManager.instance.commomUI;
        Touches.Tap(mine.transform.position);
        Host.RunSeconds(2f);
        Assert.Contains("OPERATE_SpeedUp", Shown(hud));
        Assert.DoesNotContain("OPERATE_Upgrade", Shown(hud));
        // Its speed-up window is left open while the time runs out.
        Touches.Press(hud.m_OperateGrid, Operate(hud, "OPERATE_SpeedUp").name);
        BuildSpeedUpUI speed = GameObject.Find("BuildSpeedUpUI(Clone)").GetComponent<BuildSpeedUpUI>();

        Host.RunSeconds(80f);
        Assert.Equal(2, mine.level);
        Assert.Null(mine.GetComponent<UpgradeBar>().active ? "bar still shown" : null);
        Assert.True(GameObject.Find("UpgradeBar") == null);
        // The finished upgrade's menu offers the next level, and the gem button sells no second one.
        Assert.Contains("OPERATE_Upgrade", Shown(hud));
        Assert.DoesNotContain("OPERATE_SpeedUp", Shown(hud));
        int gem = XCPlayerManager.instance.Player.GetGem();
        Touches.Press(speed, speed.btnSpeedUps[0].name);
        Assert.Equal(2, mine.level);
        Assert.Equal(gem, XCPlayerManager.instance.Player.GetGem());
        // The new level reaches the server with the next save of the base.
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) { return Convert.ToInt32(ServerPlayer().Buildings[1]["level"]) == 2; } }, 3000));
    }

    [Fact]
    public void SpeedUp_CostsTheGemsOfTheTimeLeftAndTheServerKeepsTheSpending()
    {
        // A daily activity running that scores the gems spent.
        GameServer.Activity spending = new GameServer.Activity { Id = 12002, Start = GameServer.Now - 60, End = GameServer.Now + 3600, Counts = "gem" };
        XCBuildSceneManager scene = Home(p =>
        {
            SmallBase(p, GameServer.Now + 600);
            p.Gem = 9;
            GameServer.Activities.Add(spending);
        });
        EFBuilding mine = Building(scene, EFObjectID.BID_GoldMine);
        // The mine's menu's speed-up button opens the speed-up window on it.
        CommomUI hud = XCGameManager.instance.commomUI;
        Touches.Tap(mine.transform.position);
        Host.RunSeconds(2f);
        Touches.Press(hud.m_OperateGrid, Operate(hud, "OPERATE_SpeedUp").name);
        BuildSpeedUpUI speed = GameObject.Find("BuildSpeedUpUI(Clone)").GetComponent<BuildSpeedUpUI>();
        BuildSpeedButton button = speed.btnSpeedUps[0];
        Assert.Equal("10", button.m_Cost.text);
        Touches.Press(speed, button.name);
        Assert.Equal(EFGlobal.instance.popupTips.m_Label.text, COCLocalization.L.SCM_NOTENOUGHDIOMAND);
        Assert.Equal(1, mine.level);
        Assert.Equal(9, XCPlayerManager.instance.Player.GetGem());

        // A minute later it costs one gem less.
        Host.RunSeconds(60f);
        Touches.Press(hud.m_OperateGrid, Operate(hud, "OPERATE_SpeedUp").name);
        Assert.Equal("9", button.m_Cost.text);
        Touches.Press(speed, button.name);
        Assert.Equal(2, mine.level);
        Assert.Equal(0, XCPlayerManager.instance.Player.GetGem());
        Assert.True(Host.RunUntil(() => { lock (GameServer.Sync) { return ServerPlayer().Gem == 0; } }, 3000));
        lock (GameServer.Sync)
        {
            Assert.Equal(9, ServerPlayer().ActivityScores[spending.Id]);
            GameServer.Activities.Remove(spending);
        }
    }

    [Fact]
    public void Collect_TakesWhatTheStoragesHoldAndLeavesTheRest()
    {
        XCBuildSceneManager scene = Home(p =>
        {
            SmallBase(p, 0);
            p.Gold = 1400;
        });
        ResourceCollector mine = (ResourceCollector)Building(scene, EFObjectID.BID_GoldMine);
        PlayerData player = XCPlayerManager.instance.Player;
        int max = player.GetGoldMax();
        int produced = mine.curCapacity;
        Assert.True(produced > max - 1400);
        scene.Collect(mine);
        Assert.Equal(max, player.GetGold());
        Assert.Equal(produced - (max - 1400), mine.curCapacity, 1f);
        scene.Collect(mine);
        Assert.Equal(COCLocalization.L.SCM_BUILDMOREGOLD, EFGlobal.instance.popupTips.m_Label.text);
        Assert.Equal(max, player.GetGold());
        Assert.True(mine.curCapacity > 0);
    }

    [Fact]
    public void Effects_MoveFadeAndEnd()
    {
        Home();
        UISRotate rotate = Screen<UISRotate>();
        rotate.m_Speed = 90f;
        Host.RunSeconds(1f);
        Assert.NotEqual(0f, rotate.transform.localEulerAngles.z);

        UVAnimation uv = Screen<UVAnimation>();
        Renderer renderer = uv.gameObject.AddComponent<Renderer>();
        uv.offset = new Vector2(0.5f, 0f);
        Host.RunSeconds(1f);
        Assert.True(renderer.material.GetTextureOffset("_MainTex").x > 0.4f);

        CardFlyEffect fly = Screen<CardFlyEffect>();
        CardFlyEffect flown = null;
        fly.Play(new Vector3(10f, 0f, 0f), 20f, f => flown = f);
        Host.RunSeconds(1f);
        Assert.Same(fly, flown);
        Assert.Equal(new Vector3(10f, 0f, 0f), fly.transform.localPosition);
        Assert.False(fly.enabled);

        UILabel label = Screen<UILabel>();
        CardFadeEffect fade = label.gameObject.AddComponent<CardFadeEffect>();
        CardFadeEffect faded = null;
        fade.Play(0f, 2f, f => faded = f);
        Host.RunSeconds(1f);
        Assert.Same(fade, faded);
        Assert.Equal(0f, label.alpha);

        ChatMask mask = Screen<ChatMask>();
        mask.m_Graphics = new GameObject[] { new GameObject("Sign") };
        mask.m_Graphics[0].SetActive(false);
        mask.gameObject.SetActive(false);
        mask.Show();
        Host.RunSeconds(1f);
        Assert.False(mask.m_Graphics[0].activeSelf);
        Host.RunSeconds(1f);
        Assert.True(mask.m_Graphics[0].activeSelf);
        mask.Hide();
        Assert.False(mask.IsActive);

        DestroyOnDisable once = Screen<DestroyOnDisable>();
        once.gameObject.SetActive(false);
        Host.Frame();
        Assert.True(once == null);
    }

    [Fact]
    public void SetNameButton_OpensTheInputAndAGoodNameIsTaken()
    {
        Home();
        ButtonSetName button = Screen<ButtonSetName>();
        DialogUI dialog = EFGlobal.instance.dialogUI;
        button.SendMessage("OnClick");
        Assert.NotEqual(COCLocalization.L.DC_INPUTNAME, dialog.m_Message.text);
        // The tutorial step that offers the name enables the button (internal to the game).
        typeof(ButtonSetName).GetField("mEnable", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(button, true);
        button.SendMessage("OnClick");
        Assert.True(dialog.m_InputRoot.activeSelf);
        Assert.Equal(COCLocalization.L.DC_INPUTNAME, dialog.m_Message.text);
        dialog.m_Input.text = "  ";
        dialog.SendMessage("OnOkClick");
        Assert.True(dialog.gameObject.activeSelf);
        dialog.m_Input.text = " Ann ";
        dialog.SendMessage("OnOkClick");
        Assert.Equal("Ann", XCPlayerManager.instance.Player.GetNickName());
        Assert.False(dialog.gameObject.activeSelf);
    }

    [Fact]
    public void BuildingBars_ShowTimePriceValuesAndAmounts()
    {
        XCBuildSceneManager scene = Home(p => SmallBase(p, 0));
        EFBuilding center = scene.townCenter;

        BuildingInfoAttriBar row = BuildingInfoAttriBar.CreateUpgradeInstance(Resources.Load<BuildingInfoAttriBar>("UI/BuildingInfoAttriBar"),
            center.transform, "icon_hp", 1f, "HP", 30, 45, 60);
        Assert.Equal("HP:30+15", row.description.text);
        Assert.Equal(0.5f, row.progressBar.fillAmount);
        Assert.Equal(0.75f, row.progressBarInc.fillAmount);
        Assert.True(row.progressBarInc.gameObject.activeSelf);
        row = BuildingInfoAttriBar.CreateInstance(row, center.transform, "icon_hp", 1f, "HP", 30, 40);
        Assert.Equal("HP:30/40", row.description.text);
        Assert.False(row.progressBarInc.gameObject.activeSelf);

        // The card of a building the next town-centre level unlocks.
        EFObjectID unlocked = EFObjectID.BID_Laboratory;
        UnlockBuildingCard card = Screen<UnlockBuildingCard>();
        card.Init(unlocked, "x1");
        Assert.Equal("x1", card.m_Count.text);
        Assert.Equal(1, card.m_BuildingIconRoot.childCount);
        Assert.StartsWith("Building_" + unlocked, card.m_BuildingIconRoot.GetChild(0).name);

        CollectGemAnim gem = Screen<CollectGemAnim>();
        gem.gameObject.SetActive(false);
        gem.Play(7);
        Assert.Equal("7", gem.txtNumber.text);
        Assert.True(gem.gameObject.activeSelf);
        Host.Frame();
        Assert.False(gem.gameObject.activeSelf);

        // The mine's collect button takes in an hour's production, shown over the mine.
        EFBuilding mine = Building(scene, EFObjectID.BID_GoldMine);
        int gold = XCPlayerManager.instance.Player.GetGold();
        int hour = ((ResourceCollector)mine).productionPerHour;
        Touches.Tap(mine.transform.position);
        Host.RunSeconds(2f);
        Operate(XCGameManager.instance.commomUI, "OPERATE_Collect").SendMessage("OnClick");
        Assert.Equal(gold + hour, XCPlayerManager.instance.Player.GetGold());
        Assert.Equal(0, ((ResourceCollector)mine).curCapacity);
        Host.Frame();
        UILabel amount = GameObject.Find("ResourceCount").transform.FindChild("Label").GetComponent<UILabel>();
        Assert.Equal(hour.ToString(), amount.text);
        Assert.Equal(Color.yellow, amount.color);
        Host.RunSeconds(1.2f);
        Assert.True(GameObject.Find("ResourceCount") == null);
    }
}
