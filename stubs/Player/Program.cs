// The start program: does the Unity player's part. Starts the game server stand-in, points the game
// at it, builds the boot scene and runs the frame loop until the game quits or the frame limit
// (the optional argument) is reached, printing the log as it grows.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        int limit = args.Length > 0 ? int.Parse(args[0]) : int.MaxValue;
        string url = GameServer.Start();
        Environment.SetEnvironmentVariable("EF_SERVER_URL", url);
        Console.WriteLine("[Player] game server at " + url);
        Scenes.Boot();
        int printed = 0;
        int frame = 0;
        for (; frame < limit && !Host.QuitRequested; frame++)
        {
            Host.Frame();
            for (; printed < Host.Log.Count; printed++)
                Console.WriteLine(Host.Log[printed]);
        }
        MePlayerData me = XCPlayerManager.instance.Player;
        Console.WriteLine("[Player] " + frame + " frames" + (Host.QuitRequested ? ", the game quit" : "") + "; player " + me.GUID + " '" + me.GetNickName() + "'"
            + (EFCamera.instance != null ? "; mode " + XCGameManager.instance.currentMode + ", " + EFCamera.instance.activeSceneManager.buildings.Count + " buildings" : "")
            + (Scenes.InHomeBase() ? ", home base loaded" : ""));
        GameServer.Stop();
        return 0;
    }
}
