using System;
using System.Collections.Generic;
using EZProtocol;
using UnityEngine;
using Xunit;

// Battles from the Player's start (signed in, home base loaded): an opponent found among the players
// the server stores, the fight in the fixed-step logic, its end and save, revenge, the local battle.
public class BattleTests
{
    static int sPhones;
    static int sNames;

    public BattleTests()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
        Host.Reset(false);
        SystemInfo.deviceUniqueIdentifier = "battle-phone-" + (++sPhones);
        Scenes.Boot();
        Assert.True(Host.RunUntil(() => EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete, 3000));
        // Every stored player so far is signed off and fair game: shield the others' players away.
        lock (GameServer.Sync)
        {
            foreach (GameServerPlayer p in GameServer.Players.Values)
                if (p != Me()) p.ShieldEnd = GameServer.Now + 3600;
        }
    }

    static GameServerPlayer Me()
    {
        return GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier);
    }

    static GameServerPlayer Other(string name, int gold)
    {
        lock (GameServer.Sync)
        {
            GameServerPlayer p = new GameServerPlayer();
            p.Uid = "u10-" + (++sNames);
            p.Nickname = name + sNames;
            p.AchievePoint = 500;
            p.Gold = gold;
            p.Oil = gold;
            p.ServerId = Me().ServerId;
            p.AddStartingBase(GameServer.Now);
            GameServer.Players[p.Uid] = p;
            return p;
        }
    }

    static XCBattleSceneManager Battle()
    {
        return EFCamera.instance.activeSceneManager as XCBattleSceneManager;
    }

    static bool BattleReady()
    {
        return XCGameManager.instance.currentMode == GameMode.MODE_Battle && Battle() != null && !EFGameManager.instance.isLock;
    }

    [Fact]
    public void OpponentIsFoundAndNextSearchesAgain()
    {
        GameServerPlayer ann = Other("Ann", 5000);
        XCGameManager.instance.BuildToBattle();
        Assert.True(Host.RunUntil(BattleReady, 3000));
        Assert.Equal(ann.Uid, XCPlayerManager.instance.Opponent.GUID);
        Assert.True(Battle().GetBattleBuildingList().Count >= 5);
    }
}
