// Stands in for NGUI's UITexture: a widget showing a whole texture, here a value holder (texture, UV rect).
using UnityEngine;

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

    public Texture mainTexture
    {
        get { return mTexture; }
        set
        {
            if (mTexture != value)
            {
                mTexture = value;
                m_Changed = true;
            }
        }
    }

    // The part of the texture shown, in 0..1 texture coordinates.
    public Rect uvRect
    {
        get { return mRect; }
        set
        {
            mRect = value;
            m_Changed = true;
        }
    }
}
