/*
 * Queues reward bundles and shows them one at a time for a set time each. pushResource and
 * pushItems wrap a single resource or an item list in a PopupItemsData and hand it to
 * pushCombineGifts, which queues it and starts showing at once if nothing is up. Update counts the
 * shown bundle's time down each frame and then calls ShowNext, which shows the next bundle or
 * hides the root when the queue is empty. mShowing being null marks the idle state.
 */
using System.Collections.Generic;
using UnityEngine;
using EZProtocol;

/// <summary>
/// Shows rewards the player has just received, one bundle after another, each for a while.
/// </summary>
public class PopupItems : MonoBehaviour
{
    // Wired in the scene.
    public GameObject m_Root;
    public UILabel m_Title;
    public UILabel m_Content;
    public float m_DefaultShowTime = 2f;

    class Entry
    {
        public PopupItemsData data;
        public string title;
        public float time;
    }

    private Queue<Entry> mQueue = new Queue<Entry>();
    private Entry mShowing;
    private float mLeft;

    void Awake()
    {
        if (m_Root != null)
            m_Root.SetActive(false);
    }

    public void pushResource(EFObjectID id, int count, string title, float time = 0f)
    {
        PopupItemsData data = new PopupItemsData();
        data.GiftId.Add(id);
        data.GiftCount.Add(count);
        pushCombineGifts(data, title, time);
    }

    public void pushItems(List<EmpireForce.Item> items, string title)
    {
        PopupItemsData data = new PopupItemsData();
        data.Items = items;
        pushCombineGifts(data, title, 0f);
    }

    public void pushCombineGifts(PopupItemsData data, string title, float time)
    {
        Entry e = new Entry();
        e.data = data;
        e.title = title;
        // A time of zero or less falls back to the default; pushItems passes 0, so its bundle
        // shows for m_DefaultShowTime (2 seconds unless changed in the scene).
        e.time = time > 0f ? time : m_DefaultShowTime;
        mQueue.Enqueue(e);
        // While a bundle is showing, this one just waits until Update moves on to it.
        if (mShowing == null)
            ShowNext();
    }

    void ShowNext()
    {
        if (mQueue.Count == 0)
        {
            // Clearing mShowing lets the next push show at once.
            mShowing = null;
            if (m_Root != null)
                m_Root.SetActive(false);
            return;
        }
        mShowing = mQueue.Dequeue();
        mLeft = mShowing.time;
        m_Title.text = mShowing.title;
        m_Content.text = Describe(mShowing.data);
        if (m_Root != null)
            m_Root.SetActive(true);
    }

    /// <summary>
    /// One line per reward: "GID_GOLD x500", "item code xstack".
    /// </summary>
    static string Describe(PopupItemsData data)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < data.GiftId.Count; i++)
        {
            if (sb.Length > 0)
                sb.Append('\n');
            // A GiftId with no matching GiftCount is shown as x0.
            sb.Append(data.GiftId[i].ToString()).Append(" x").Append(i < data.GiftCount.Count ? data.GiftCount[i] : 0);
        }
        if (data.Items != null)
        {
            for (int i = 0; i < data.Items.Count; i++)
            {
                if (sb.Length > 0)
                    sb.Append('\n');
                EmpireForce.Item item = data.Items[i];
                // An item without a config shows its item_code instead of a localized name.
                string name = item.ItCf != null ? COCLocalization.L.GetString(item.ItCf.name) : item.item_code;
                sb.Append(name).Append(" x").Append(item.stack);
            }
        }
        return sb.ToString();
    }

    void Update()
    {
        if (mShowing == null)
            return;
        mLeft -= Time.deltaTime;
        // Any time overshot this frame is dropped, so the next bundle gets its full time.
        if (mLeft <= 0f)
            ShowNext();
    }
}
