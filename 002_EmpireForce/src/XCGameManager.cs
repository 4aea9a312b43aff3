using UnityEngine;
using EmpireForce;
using EZProtocol;

/// <summary>
/// Switches the game scene between its modes (home city, battle, city battle, PvP, war, replay,
/// formation editor): the screens of each mode are shown or hidden here, the server side of the
/// switch is EFGameManager's, the scene side EFCamera's.
/// </summary>
public class XCGameManager : MonoBehaviour
{
    public static XCGameManager instance;

    [System.NonSerialized]
    public GameMode currentMode = GameMode.MODE_Build;

    // The map number the formation editor works on.
    [System.NonSerialized]
    public int FormMapNo = 0;

    // Screens, wired in the scene.
    public BuildUI buildUI;
    public CommomUI commomUI;
    public BattleUI battleUI;
    public CityBattleUI cityBattleUI;
    public BattleUI ReplayUI;
    public GemPromptBox gemPrompUI;
    // The hero fight's cut-in (a hero's skill or fall), hidden until the fight shows it.
    public CutScreenUI cutScreenUI;
    public GameObject FastLogUI;
    // The formation editor's screen (its return button), shown in MODE_FORMEDIT only.
    public GameObject formEditUI;
    public GameObject tutorialRoot;
    public GameObject snowEffect;
    public GameObject rainEffect;

    void Awake()
    {
        instance = this;
    }

    // The camera as cut scenes move it.
    public static Vector3 GetCameraPosition()
    {
        return EFCamera.instance.transform.position;
    }

    public static void SetCameraPosition(Vector3 position)
    {
        EFCamera.instance.transform.position = position;
    }

    public static float GetCameraSize()
    {
        return EFCamera.instance.orthographicSize;
    }

    public static void SetCameraSize(float size)
    {
        EFCamera.instance.orthographicSize = size;
    }

    /// <summary>
    /// Whether the camera has arrived at position (within a hundredth).
    /// </summary>
    public static bool IsCameraPosition(Vector3 position)
    {
        Vector3 d = EFCamera.instance.transform.position - position;
        return d.x * d.x + d.y * d.y + d.z * d.z < 0.0001f;
    }

    void Start()
    {
        if (EFGameManager.instance != null)
            EFGameManager.instance.changeModeCompleteDelegate += OnChangeModeComplete;
        ConfigData config = XCSaveDataManager.instance.configData;
        SetSnowEffect(config.snowFlag != 0);
        SetRainEffect(config.rainFlag != 0);
        ShowScreensOf(GameMode.MODE_Build);
    }

    void OnDestroy()
    {
        if (EFGameManager.instance != null)
            EFGameManager.instance.changeModeCompleteDelegate -= OnChangeModeComplete;
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// The home city is ready for the player (name given): the tutorial's guides show while the
    /// player is in the tutorial.
    /// </summary>
    public void StartTutorial()
    {
        if (tutorialRoot != null)
            tutorialRoot.SetActive(TutRoot.sTutorialMode);
        ShowScreensOf(currentMode);
    }

    /// <summary>
    /// The battle screen picked the unit the next touches drop.
    /// </summary>
    public void CreateAvatar(EFObjectID id)
    {
        XCBattleSceneManager battle = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        if (battle != null)
            battle.curArmyID = id;
    }

    public void SetSnowEffect(bool on)
    {
        if (snowEffect != null)
            snowEffect.SetActive(on && currentMode == GameMode.MODE_Build);
    }

    public void SetRainEffect(bool on)
    {
        if (rainEffect != null)
            rainEffect.SetActive(on && currentMode == GameMode.MODE_Build);
    }

    public void BuildToBattle()
    {
        ChangeMode(GameMode.MODE_Battle);
    }

    public void BuildToCityBattle()
    {
        ChangeMode(GameMode.MODE_CITY_Battle);
    }

    public void BuildToPVPBattle()
    {
        ChangeMode(GameMode.MODE_PVP);
    }

    public void BuildToWarBattle()
    {
        ChangeMode(GameMode.MODE_WAR);
    }

    public void BuildToReplay()
    {
        ChangeMode(GameMode.MODE_Replay);
    }

    public void BuildToFormEdit(int mapNo)
    {
        FormMapNo = mapNo;
        ChangeMode(GameMode.MODE_FORMEDIT);
    }

    public void BattleToBuild()
    {
        // Leaving the formation editor saves its layout with the heroes' places (api.setLayout).
        if (currentMode == GameMode.MODE_FORMEDIT)
            new EmpireForce.EvtSetLayout(delegate { }, FormMapNo);
        ChangeMode(GameMode.MODE_Build);
    }

    public void WarBattleToBuild()
    {
        // A war fight begun on the city war map (CityWarUIOpenState 100 + its world) goes back to it.
        bool toCityWar = currentMode == GameMode.MODE_WAR && CityWar2Data.CityWarUIOpenState >= 100;
        ChangeMode(GameMode.MODE_Build);
        if (toCityWar)
            BattleChooseUI.instance.OnWarFightReturn(CityWar2Data.CityWarUIOpenState - 100);
    }

    /// <summary>
    /// Answer of the "no battle log" dialog: back home whatever was pressed.
    /// </summary>
    public void ReplayToBuild(bool ret)
    {
        ChangeMode(GameMode.MODE_Build);
    }

    void ChangeMode(GameMode mode)
    {
        EFGameManager.instance.ChangeGameMode(mode);
    }

    /// <summary>
    /// The new mode's scene and data are there: its screens replace the old ones and the cloud
    /// opens.
    /// </summary>
    void OnChangeModeComplete(GameMode mode)
    {
        ShowScreensOf(mode);
        // The city battle screen is set up once the defender's base is there (not on enable).
        if (mode == GameMode.MODE_CITY_Battle)
            cityBattleUI.InitCityBattleUI();
        ConfigData config = XCSaveDataManager.instance.configData;
        SetSnowEffect(config.snowFlag != 0);
        SetRainEffect(config.rainFlag != 0);
        if (CloudFadeUI.instance != null)
            CloudFadeUI.instance.FadeOut();
    }

    void ShowScreensOf(GameMode mode)
    {
        bool home = mode == GameMode.MODE_Build;
        SetActive(buildUI, home);
        SetActive(commomUI, home);
        SetActive(battleUI, mode == GameMode.MODE_Battle);
        SetActive(cityBattleUI, mode == GameMode.MODE_CITY_Battle);
        SetActive(ReplayUI, mode == GameMode.MODE_Replay);
        if (!home && FastLogUI != null)
            FastLogUI.SetActive(false);
        if (formEditUI != null)
            formEditUI.SetActive(mode == GameMode.MODE_FORMEDIT);
    }

    /// <summary>
    /// Shows or hides a screen; a screen shown is also enabled again (the battle screen disables
    /// itself while the next opponent is searched, and is set up anew when enabled).
    /// </summary>
    static void SetActive(MonoBehaviour c, bool active)
    {
        if (c == null)
            return;
        if (c.gameObject.activeSelf != active)
            c.gameObject.SetActive(active);
        if (active && !c.enabled)
            c.enabled = true;
    }
}
