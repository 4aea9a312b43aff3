using System;
using System.Threading;
using UnityEngine;
using Xunit;

// api.cmdsCall refuses a client whose clock ("ct") is far from the server's: the game stops and signs in anew.
public class ClockCheckTests
{
    static int sPhones;

    static bool InHome()
    {
        return EFGameManager.instance != null && EFGameManager.instance.IsLoadDataComplete;
    }

    [Fact]
    public void SaveWithAFarClockIsRefusedAndTheRestartSyncsTheClock()
    {
        Environment.SetEnvironmentVariable("EF_SERVER_URL", GameServer.Start());
        Android.BaseProxy.LoginErr = 0;
        Host.Reset(false);
        SystemInfo.deviceUniqueIdentifier = "clock-phone-" + (++sPhones);
        Scenes.Boot();
        Assert.True(Host.RunUntil(InHome, 3000));
        GameServerPlayer p = GameServer.FindByDevice("sdk" + SystemInfo.deviceUniqueIdentifier);
        lock (GameServer.Sync)
        {
            p.Tutorial = -1;
            p.Nickname = "Clock";
        }
        Host.Reset(true);
        Scenes.Boot();
        Assert.True(Host.RunUntil(InHome, 3000));
        MePlayerData me = XCPlayerManager.instance.Player;
        DialogUI dialog = EFGlobal.instance.dialogUI;
        try
        {
            // the server's clock moves on two tolerances while the game keeps its own
            Interlocked.Exchange(ref GameServer.ClockOffset, 2 * GameServer.ClockTolerance);
            me.SetGold(1234);
            EFGameManager.instance.NeedSaveMapData();
            Assert.True(Host.RunUntil(() => EFGlobal.isInResetMode, 600));
            Assert.True(dialog.m_Root.activeSelf);
            lock (GameServer.Sync)
                Assert.Equal(1000, p.Gold);

            // the restart takes the server's clock, and saves go through again
            dialog.SendMessage("OnOkClick");
            Assert.True(Host.RunUntil(() => !EFGlobal.isInResetMode && InHome(), 3000));
            Assert.Equal(1000, XCPlayerManager.instance.Player.GetGold());
            XCPlayerManager.instance.Player.SetGold(999);
            EFGameManager.instance.NeedSaveMapData();
            Assert.True(Host.RunUntil(delegate { lock (GameServer.Sync) return p.Gold == 999; }, 600));
            Assert.False(EFGlobal.isInResetMode);
        }
        finally
        {
            Interlocked.Exchange(ref GameServer.ClockOffset, 0);
        }
    }
}
