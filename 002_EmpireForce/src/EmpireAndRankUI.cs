using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The inbox and rankings window. Its inbox lists the battles fought against the player
/// (BattleLogCardUI); a card's menu opens in the pop-up.
/// </summary>
public class EmpireAndRankUI : MonoBehaviour
{
    public static EmpireAndRankUI instance;

    // Wired in the scene.
    public UIGrid m_InboxGrid;
    public BattleLogCardUI m_BattleLogCardPrefab;
    public GameObject m_Popup;

    private List<BattleLogCardUI> mCards = new List<BattleLogCardUI>();
    // The battle whose menu is open.
    private BattleLogData mPopupData;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Rebuilds the inbox from the battle logs last fetched.
    /// </summary>
    public void InboxRefreshed()
    {
        for (int i = 0; i < mCards.Count; i++)
        {
            if (mCards[i] != null)
                Destroy(mCards[i].gameObject);
        }
        mCards.Clear();
        List<BattleLogData> logs = XCPlayerManager.instance.battleLog;
        for (int i = 0; i < logs.Count; i++)
        {
            BattleLogCardUI card = CocUIUtility.CreateInstance(m_BattleLogCardPrefab, m_InboxGrid.transform);
            card.Init(this, logs[i]);
            mCards.Add(card);
        }
        m_InboxGrid.Reposition();
    }

    /// <summary>
    /// An achievement card shows its last step done: the home screen's badge is brought up to
    /// date.
    /// </summary>
    public void AchievementCompletes()
    {
        if (XCGameManager.instance != null && XCGameManager.instance.buildUI != null)
            XCGameManager.instance.buildUI.UpdateAchievementAndTaskClaimable();
    }

    void OnShowPopup(BattleLogData data)
    {
        mPopupData = data;
        m_Popup.SetActive(true);
    }

    void HidePopup()
    {
        mPopupData = null;
        m_Popup.SetActive(false);
    }

    void OnCloseClick()
    {
        HidePopup();
        gameObject.SetActive(false);
    }
}
