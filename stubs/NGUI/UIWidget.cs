// Stands in for NGUI's UIWidget: base of every drawn UI element, here a value holder (colour, alpha, grey
// scale) that remembers whether its geometry must be rebuilt. Nothing is drawn.
using System;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    [SerializeField] Color mColor = Color.white;
    [SerializeField] float mGrayScale;

    // Set when something the geometry depends on changed; the panel's Refresh rebuilds and clears it.
    internal bool m_Changed = true;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor != value)
            {
                mColor = value;
                m_Changed = true;
            }
        }
    }

    public float alpha
    {
        get { return mColor.a; }
        set
        {
            Color c = mColor;
            c.a = value;
            color = c;
        }
    }

    // 0 draws in colour, 1 fully grey (the game's shader setting).
    public float grayScale
    {
        get { return mGrayScale; }
        set
        {
            value = Mathf.Clamp01(value);
            if (mGrayScale != value)
            {
                mGrayScale = value;
                m_Changed = true;
            }
        }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    // Marks the geometry for rebuilding without telling the panel to re-sort its draw calls.
    public void MarkAsChangedLite()
    {
        m_Changed = true;
    }

    // Snaps position and scale to whole pixels, as NGUI's widget base does.
    public virtual void MakePixelPerfect()
    {
        Transform t = cachedTransform;
        Vector3 pos = t.localPosition;
        t.localPosition = new Vector3(Round(pos.x), Round(pos.y), Round(pos.z));
        Vector3 ls = t.localScale;
        t.localScale = new Vector3(Round(ls.x), Round(ls.y), 1f);
        m_Changed = true;
    }

    static float Round(float f)
    {
        return (float)Math.Round(f);
    }
}
