using UnityEngine;

/// <summary>
/// The PvP formation window, where heroes are placed for arena and war battles: the formation
/// places (HeroPvPArrange) of its panel, and a card (HeroPvPSlot) for each hero to drag onto them.
/// </summary>
public class PvPArrangeUI : CocUIBase
{
    public static PvPArrangeUI instance;

    // Wired in the prefab.
    public PvPHeroArrange m_Arrange;
    public HeroPvPArrange[] m_Places;
    public UIGrid m_CardGrid;
    public HeroPvPSlot m_CardPrefab;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opens the window (withAnim: with its opening animation) with the line-up as it stands.
    /// </summary>
    public void Show(bool withAnim)
    {
        Open(withAnim);
        for (int i = 0; i < m_Places.Length; i++)
        {
            m_Places[i].Init(i, m_Arrange);
            m_Places[i].mHero = null;
            foreach (HeroData hero in XCPlayerManager.instance.Player.heroDict.Values)
            {
                if (hero.PvPPos == i)
                    m_Places[i].mHero = hero;
            }
            if (m_Places[i].mHero != null)
                m_Places[i].UpdateHeroInfo();
        }
        m_Arrange.UpdateFightStatus();
        Utility.ClearChildren(m_CardGrid.transform);
        foreach (HeroData hero in XCPlayerManager.instance.Player.heroDict.Values)
        {
            CocUIUtility.CreateInstance(m_CardPrefab, m_CardGrid.transform).mHero = hero;
        }
        m_CardGrid.Reposition();
    }

    /// <summary>
    /// The edit button: the formation editor on the layout the player's matches are fought on, which
    /// the server is asked for first.
    /// </summary>
    void OnFormEditClick()
    {
        WorseAgent.PushMessage(new EmpireForce.EvtGetCurMapNo(delegate
        {
            EFGameManager.instance.OnFormEditClick(XCPlayerManager.instance.Player.mCurMatchMapNo);
        }));
    }
}
