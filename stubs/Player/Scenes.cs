// Stands in for the scenes of the Unity project (not written): creates what the boot scene, the
// "Game" scene and the "Reset" scene hold, as the Unity player would on loading them. The Player and
// the tests build the game through this same code.
using System;
using UnityEngine;

public static class Scenes
{
    // The managers and screens the "Game" scene holds, one root object each.
    static readonly Type[] sGameScene = new Type[]
    {
        typeof(EFGameManager), typeof(XCGameManager), typeof(EFCamera), typeof(XCMusicManager),
        typeof(XCEffectManager), typeof(XCBuildingAreaManager), typeof(XCReplayManager), typeof(ProcessingMask),
        typeof(CloudFadeUI), typeof(InputNameUI), typeof(AnnounceLog), typeof(EmpireAndRankUI),
        typeof(DailyTaskUI), typeof(WelfareUI), typeof(TournamentUI), typeof(TutWidgetReference),
    };

    // Screens the "Game" scene holds switched off until the game opens them.
    static readonly Type[] sGameSceneInactive = new Type[]
    {
        typeof(ResultUI), typeof(CityResultUI), typeof(BattleChooseUI), typeof(SendGiftUI),
        typeof(ArmyUI), typeof(PvPArrangeUI),
    };

    /// <summary>
    /// The boot scene: EFGlobal (kept for the whole run) with the shared screens, the splash that
    /// starts the phone SDK, and the processing mask. Later scene loads go through Loaded.
    /// </summary>
    public static void Boot()
    {
        Host.SceneLoaded = Loaded;
        Host.CreateSceneObject("EFGlobal", typeof(EFGlobal));
        Host.CreateSceneObject("ProcessingMask", typeof(ProcessingMask));
        Host.CreateSceneObject("SplashScreen", typeof(SplashScreen));
    }

    public static void Loaded(string name)
    {
        Debug.Log("Scene " + name + " loaded");
        if (name == EFGlobal.GameSceneName)
            Game();
        else if (name == EFGlobal.ResetSceneName)
            Host.CreateSceneObject("SplashScreen", typeof(SplashScreen));
    }

    static void Game()
    {
        for (int i = 0; i < sGameScene.Length; i++)
        {
            if (sGameScene[i] == typeof(XCGameManager))
            {
                // Its battle and replay screens are children the scene holds switched off: their
                // OnEnable sets up a battle.
                GameObject go = Host.CreateSceneObject("XCGameManager", false, typeof(XCGameManager));
                XCGameManager gm = go.GetComponent<XCGameManager>();
                gm.battleUI.gameObject.SetActive(false);
                gm.cityBattleUI.gameObject.SetActive(false);
                // The city battle's defence bar, deeper than the blank parts reach, as the scene wires it.
                UISlider bar = gm.cityBattleUI.HPBar;
                bar.foreground = new GameObject("Foreground", typeof(UISprite)).GetComponent<UISprite>();
                bar.foreground.transform.parent = bar.transform;
                gm.ReplayUI.gameObject.SetActive(false);
                gm.FastLogUI.SetActive(false);
                go.SetActive(true);
                continue;
            }
            Host.CreateSceneObject(sGameScene[i].Name, sGameScene[i]);
        }
        for (int i = 0; i < sGameSceneInactive.Length; i++)
            Host.CreateSceneObject(sGameSceneInactive[i].Name, false, sGameSceneInactive[i]);

        // The city battle's result screen wakes with the scene (the game finds it by its instance).
        GameObject cityResult = UnityEngine.Object.FindObjectOfType<CityResultUI>(true).gameObject;
        cityResult.SetActive(true);
        cityResult.SetActive(false);

        // The defence log shown on coming home is the city battle log, with its row template.
        GameObject fastLog = Host.CreateSceneObject("CityBattleLog", false, typeof(CityBattleLog));
        fastLog.GetComponent<CityBattleLog>().FastLogInfoPrefab = new GameObject("FastLogInfo", typeof(FastLogInfo));
        UnityEngine.Object.FindObjectOfType<XCGameManager>(true).FastLogUI = fastLog;

        // The chat overlay's camera is an NGUI camera.
        XCChatManager chat = Host.CreateSceneObject("XCChatManager", typeof(XCChatManager)).GetComponent<XCChatManager>();
        chat.m_ChatCamera.gameObject.AddComponent<UICamera>();

        // The city war map is a switched-off child of the battle choice window, with its own
        // cards and panels as the scene wires them.
        BattleChooseUI choose = UnityEngine.Object.FindObjectOfType<BattleChooseUI>(true);
        GameObject cityWar = Host.CreateSceneObject("CW2CityManager", false, typeof(CW2CityManager));
        cityWar.transform.parent = choose.transform;
        UnityEngine.Object.Destroy(choose.m_CityWar2Root.gameObject);
        choose.m_CityWar2Root = cityWar.GetComponent<CW2CityManager>();
        // Its map is a clipped panel that can be dragged.
        choose.m_CityWar2Root.m_CityWarPanel.gameObject.AddComponent<UIPanel>();
        choose.m_CityWar2Root.m_CityWarPanel.gameObject.AddComponent<UIDraggablePanel>();
    }
}
