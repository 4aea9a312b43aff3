using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Short notices that rise over the screen one after another, each shown for a moment.
/// </summary>
public class PopupTips : MonoBehaviour
{
    class Tip
    {
        public string text;
        public Color color;
    }

    // Wired in the scene.
    public UILabel m_Label;
    public float m_ShowTime = 2f;
    public Color m_DefaultColor = new Color(1f, 0.85f, 0.3f);

    private Queue<Tip> mQueue = new Queue<Tip>();
    private Tip mShowing;
    private float mLeft;

    void Awake()
    {
        m_Label.text = string.Empty;
    }

    /// <summary>
    /// A notice on the game's tips, from anywhere.
    /// </summary>
    public static void Push(string text)
    {
        EFGlobal.instance.popupTips.PushTip(text);
    }

    public void PushTip(string text)
    {
        PushTip(text, Color.white);
    }

    public void PushTip(string text, Color color)
    {
        Tip tip = new Tip();
        tip.text = text;
        tip.color = color;
        mQueue.Enqueue(tip);
        if (mShowing == null)
            ShowNext();
    }

    public void PushTipDefault(string text)
    {
        PushTip(text, m_DefaultColor);
    }

    /// <summary>
    /// Like PushTipDefault, but a notice already showing or waiting is not repeated.
    /// </summary>
    public void PushTipDefaultAlone(string text)
    {
        if (mShowing != null && mShowing.text == text)
            return;
        foreach (Tip t in mQueue)
        {
            if (t.text == text)
                return;
        }
        PushTipDefault(text);
    }

    void ShowNext()
    {
        if (mQueue.Count == 0)
        {
            mShowing = null;
            m_Label.text = string.Empty;
            return;
        }
        mShowing = mQueue.Dequeue();
        m_Label.text = mShowing.text;
        m_Label.color = mShowing.color;
        mLeft = m_ShowTime;
    }

    void Update()
    {
        if (mShowing == null)
            return;
        mLeft -= Time.deltaTime;
        if (mLeft <= 0f)
            ShowNext();
    }
}
