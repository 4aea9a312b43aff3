using UnityEngine;

/// <summary>
/// The window where the player picks a kind of battle (match, city war, PvP …).
/// </summary>
public class BattleChooseUI : CocUIBase
{
    public static BattleChooseUI instance;

    // Wired in the scene: the list of battle kinds and the city war map shown in its place.
    public GameObject m_ChoosePanel;
    public CW2CityManager m_CityWar2Root;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opens the window on its list of battle kinds (also when the city war has ended).
    /// </summary>
    public void Init()
    {
        Open(true);
        m_CityWar2Root.gameObject.SetActive(false);
        m_ChoosePanel.SetActive(true);
    }

    /// <summary>
    /// The city war entry: the map replaces the list and asks the server for the war afresh
    /// (factions, then the cities).
    /// </summary>
    void OnCityWarClick()
    {
        CityWar2Data.Instance.forceData = null;
        CityWar2Data.Instance.NeedServerData = true;
        m_ChoosePanel.SetActive(false);
        m_CityWar2Root.gameObject.SetActive(true);
        m_CityWar2Root.PreInit(true);
    }

    /// <summary>
    /// The match entry: a search for an opponent (after a revenge too), behind the cloud fade.
    /// </summary>
    void OnMatchClick()
    {
        StartBattle(EFGameManager.BattleType.NormalBattle);
    }

    /// <summary>
    /// The local battle entry: the bundled single-player map, behind the cloud fade.
    /// </summary>
    void OnLocalBattleClick()
    {
        StartBattle(EFGameManager.BattleType.LocalBattle);
    }

    /// <summary>
    /// The arena entry: the colosseum window over the list (its fight closes the list).
    /// </summary>
    void OnArenaClick()
    {
        EmpireForce.FALeaderboard.Show(true);
    }

    void StartBattle(EFGameManager.BattleType type)
    {
        EFGameManager.instance.battleType = type;
        CloudFadeUI.instance.FadeIn();
        CloudFadeUI.instance.animEndDelegate = BattleCloudFadeInEnd;
    }

    void BattleCloudFadeInEnd()
    {
        Close(true);
        XCGameManager.instance.BuildToBattle();
    }

    /// <summary>
    /// Back from the city war map (it has hidden itself) to the list.
    /// </summary>
    public void OnCityWarReturn()
    {
        m_ChoosePanel.SetActive(true);
    }

    /// <summary>
    /// Back home from a war fight: the city war map of its world opens again, asking the server
    /// afresh, on the city battle where the player waits out the time after his attack.
    /// </summary>
    public void OnWarFightReturn(int worldId)
    {
        Open(true);
        m_ChoosePanel.SetActive(false);
        m_CityWar2Root.gameObject.SetActive(true);
        m_CityWar2Root.mLocalAvaterStatus = CW2CityManager.LocalAvaterStatus.FightWaiting;
        CityWar2Data.Instance.NeedServerData = true;
        m_CityWar2Root.Init(worldId);
    }

    /// <summary>
    /// Leaves the window as the chosen battle starts (by SendMessage, withAnim as given).
    /// </summary>
    void Close(bool withAnim)
    {
        if (!withAnim)
            m_AnimTime = 0f;
        base.Close();
    }
}
