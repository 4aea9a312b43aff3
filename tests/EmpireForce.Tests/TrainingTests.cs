using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using EZProtocol;
using Xunit;

// Training troops and spells, the training boost, and research in the laboratory, from the Player's start.
public class TrainingTests
{
    static int sPhones;
    GameServerPlayer mServer;
    TrainingUI mUI;

    public TrainingTests()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
    }

    static bool InHome()
    {
        return EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete;
    }

    static void AddBuilding(GameServerPlayer p, int objectId, int level, int x, int y)
    {
        Dictionary<string, object> b = new Dictionary<string, object>();
        b["build_id"] = p.Buildings.Count + 1;
        b["object_id"] = objectId;
        b["pos"] = y * 44 + x;
        b["level"] = level;
        b["upgrade_end"] = 0L;
        b["collect_time"] = GameServer.Now;
        p.Buildings.Add(b);
    }

    // A new account past the tutorial, whose base the server gives barracks, a rally point, a temple,
    // a laboratory and big storages; then the game is started again on it.
    void SignIn(int gems, int gold = 20000)
    {
        Host.Reset(false);
        SystemInfo.deviceUniqueIdentifier = "train-phone-" + (++sPhones);
        Scenes.Boot();
        Assert.True(Host.RunUntil(InHome, 3000));
        mServer = GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier);
        lock (GameServer.Sync)
        {
            mServer.Tutorial = -1;
            mServer.Nickname = "Trainer";
            mServer.Buildings[0]["level"] = 5;
            mServer.Town = 5;
            AddBuilding(mServer, 6, 1, 10, 26);
            AddBuilding(mServer, 10, 1, 20, 28);
            AddBuilding(mServer, 8, 1, 26, 26);
            AddBuilding(mServer, 7, 1, 26, 12);
            AddBuilding(mServer, 4, 5, 8, 12);
            AddBuilding(mServer, 5, 5, 12, 12);
            mServer.Gold = gold;
            mServer.Oil = 20000;
            mServer.Gem = gems;
        }
        Host.Reset(true);
        Scenes.Boot();
        Assert.True(Host.RunUntil(InHome, 3000));
        mUI = Host.CreateSceneObject("TrainingUI", typeof(TrainingUI)).GetComponent<TrainingUI>();
    }

    static bool Saved(Func<bool> serverState)
    {
        EFGameManager.instance.NeedSaveMapData();
        return Host.RunUntil(delegate { lock (GameServer.Sync) return serverState(); }, 600);
    }

    static int Stored(TrainingData data, EFObjectID id)
    {
        foreach (ArmyData a in data.storageList)
        {
            if (a.avatar_id == (int)id)
                return a.num;
        }
        return 0;
    }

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
        mUI.OnTrain(EFObjectID.AID_Footman);
        mUI.OnTrain(EFObjectID.AID_Footman);
        Assert.Equal(food - 50, me.GetFood());
        Host.Frame();
        TrainingSoldierCard card = mUI.m_SoldierCardsRoot.GetComponentsInChildren<TrainingSoldierCard>()[0];
        Assert.Equal("x2", card.m_Count.text);
        card.SendMessage("OnPress", true);
        card.SendMessage("OnPress", false);
        Assert.Equal(food - 25, me.GetFood());

        Host.RunSeconds(21f);
        Assert.Equal(1, Stored(XCPlayerManager.instance.mArmyData, EFObjectID.AID_Footman));
        Assert.Empty(mUI.m_SoldierCardsRoot.GetComponentsInChildren<TrainingSoldierCard>());
        Assert.True(Saved(() => mServer.Army.Stored(0) == 1 && mServer.Army.Queue.Count == 0 && mServer.Oil == food - 25));

        // the rally point houses 20: the 20th more is refused with its tip, and costs nothing
        for (int i = 0; i < 19; i++)
            mUI.OnTrain(EFObjectID.AID_Footman);
        int left = me.GetFood();
        mUI.OnTrain(EFObjectID.AID_Footman);
        Assert.Equal(left, me.GetFood());
        Assert.Equal(COCLocalization.L.ITT_NOMORESPACE, Tip());
        Assert.True(Saved(() => mServer.Army.Queued(0) == 19));
    }

    [Fact]
    public void SpellsTrainInTheTempleAsFarAsItHolds()
    {
        SignIn(0, 31000);
        MePlayerData me = XCPlayerManager.instance.Player;
        mUI.OnTrain(EFObjectID.TMID_Metro);
        mUI.OnTrain(EFObjectID.TMID_Metro);
        Assert.Equal(1000, me.GetGold());
        mUI.OnTrain(EFObjectID.TMID_Metro);
        Assert.Equal(COCLocalization.L.ITT_NOMORESPACE, Tip());
        Host.Frame();
        TrainingSoldierCard card = mUI.m_SoldierCardsRoot.GetComponentsInChildren<TrainingSoldierCard>()[0];
        card.SendMessage("OnPress", true);
        card.SendMessage("OnPress", false);
        Assert.Equal(16000, me.GetGold());

        // the player stays at it (a key held), or the game would sign off after 5 idle minutes
        Host.SetInput(0, true);
        Host.RunSeconds(601f);
        Host.SetInput(0, false);
        Assert.Equal(1, Stored(XCPlayerManager.instance.mMagicData, EFObjectID.TMID_Metro));
        Assert.True(Saved(() => mServer.Magic.Stored(0x80) == 1 && mServer.Magic.Queue.Count == 0 && mServer.Gold == 16000));
    }

    [Fact]
    public void ABoughtBoostTrainsFourTimesFasterAndNeedsTheGems()
    {
        SignIn(30);
        MePlayerData me = XCPlayerManager.instance.Player;
        EFGameManager.instance.TrainSpeedUp(EvtSpeedup.SpeedUpType.Army);
        Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 600));
        Assert.Equal(10, me.GetGem());
        lock (GameServer.Sync)
            Assert.Equal(10, mServer.Gem);
        mUI.OnTrain(EFObjectID.AID_Footman);
        Host.RunSeconds(5.5f);
        Assert.Equal(1, Stored(XCPlayerManager.instance.mArmyData, EFObjectID.AID_Footman));

        // the spells' boost costs 10, both 25: short of gems the server refuses, nothing is taken
        EFGameManager.instance.TrainSpeedUp(EvtSpeedup.SpeedUpType.All);
        Assert.True(Host.RunUntil(() => !ProcessingMask.IsActive, 600));
        Assert.Equal(COCLocalization.L.ITT_SpeedUpFailure, Tip());
        Assert.Equal(10, me.GetGem());
        Assert.Equal(0, EFGameManager.instance.magicTrain.speedUpEndTime);
    }
}
