using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The news window: the announcements of the server, most important first.
/// </summary>
public class AnnounceLog : MonoBehaviour
{
    public static AnnounceLog instance;

    // Wired in the scene.
    public UILabel m_Content;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opens the news; they count as read from now on.
    /// </summary>
    public void Display()
    {
        gameObject.SetActive(true);
        StringBuilder sb = new StringBuilder();
        List<Announcement> news = XCPlayerManager.instance.announcemnets;
        for (int i = 0; i < news.Count; i++)
        {
            if (sb.Length > 0)
                sb.Append("\n\n");
            sb.Append(news[i].Title).Append('\n').Append(news[i].Message);
        }
        m_Content.text = sb.ToString();
        XCPlayerManager.instance.SetNewsRead();
    }

    /// <summary>
    /// A news card was picked: its card shows selected, the others not.
    /// </summary>
    public void OnClickChoice(string id)
    {
        AnnounceCardUI[] cards = GetComponentsInChildren<AnnounceCardUI>(true);
        for (int i = 0; i < cards.Length; i++)
            cards[i].SetActiveStatus(cards[i].ID == id);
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
