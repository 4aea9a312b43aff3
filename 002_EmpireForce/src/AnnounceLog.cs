using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The news window: one card per announcement of the server, most important first; the board
/// shows the news of the card picked.
/// </summary>
public class AnnounceLog : MonoBehaviour
{
    public static AnnounceLog instance;

    // Wired in the scene: the board, the cards' root and the card template.
    public UILabelEx m_Content;
    public Transform m_CardRoot;
    public AnnounceCardUI m_CardPrefab;

    private List<AnnounceCardUI> mCards = new List<AnnounceCardUI>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opens the news, the first one picked; they count as read from now on.
    /// </summary>
    public void Display()
    {
        gameObject.SetActive(true);
        for (int i = 0; i < mCards.Count; i++)
            Destroy(mCards[i].gameObject);
        mCards.Clear();
        List<Announcement> news = XCPlayerManager.instance.announcemnets;
        float y = 0f;
        for (int i = 0; i < news.Count; i++)
        {
            // Each card hangs from the bottom of the one above it.
            AnnounceCardUI card = CocUIUtility.CreateInstance(m_CardPrefab, m_CardRoot, new Vector3(0f, y, 0f), Vector3.one);
            card.InitAnnounce(news[i], m_Content, this);
            y -= card.Height;
            mCards.Add(card);
        }
        if (mCards.Count > 0)
            mCards[0].SendMessage("OnAnnounceClick");
        XCPlayerManager.instance.SetNewsRead();
    }

    /// <summary>
    /// A news card was picked: its card shows selected, the others not.
    /// </summary>
    public void OnClickChoice(string id)
    {
        for (int i = 0; i < mCards.Count; i++)
            mCards[i].SetActiveStatus(mCards[i].ID == id);
    }

    void OnCloseClick()
    {
        gameObject.SetActive(false);
        // The fast battle log waited for the news to close (EFGameManager); then the daily award.
        if (EFGameManager.instance != null)
        {
            EFGameManager.instance.NeedNews = false;
            if (EFGameManager.instance.NeedFastBattleLog)
                XCGameManager.instance.FastLogUI.SetActive(true);
        }
    }
}
