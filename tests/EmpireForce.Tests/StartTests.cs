using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The program's start as the Player runs it: the boot scene built by Scenes, frames until the home base.
public class StartTests
{
    static int sPhones;

    public StartTests()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Android.BaseProxy.PayErr = 1;
    }

    // A start of the program on a phone of its own (its own account); "again" starts the same phone anew.
    static void Boot(bool again)
    {
        Host.Reset(again);
        if (!again)
            SystemInfo.deviceUniqueIdentifier = "start-phone-" + (++sPhones);
        Scenes.Boot();
    }

    static bool InHome()
    {
        return EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete;
    }

    static GameServerPlayer ServerPlayer()
    {
        return GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier);
    }

    [Fact]
    public void StartSignsInAndOpensTheHomeBase()
    {
        Boot(false);
        Assert.True(Host.RunUntil(InHome, 3000));
        MePlayerData me = XCPlayerManager.instance.Player;
        Assert.Equal(ServerPlayer().Uid, me.GUID);
        Assert.True(EvtDTLogin.IsLogined);
        Assert.Equal(GameMode.MODE_Build, XCGameManager.instance.currentMode);
        Assert.Same(EFCamera.instance.buildSceneManager, EFCamera.instance.activeSceneManager);
        Assert.False(ProcessingMask.IsActive);
        int beats = ServerPlayer().Heartbeats;
        Host.RunSeconds(WorseAgent.kHeartBeatInterval + 1f);
        Assert.True(ServerPlayer().Heartbeats > beats);
    }
}
