// Stands in for NGUI's UISprite: a widget showing one sprite of an atlas by name, here a value holder
// (sprite name, fill amount, brightness). Atlases are art and not here.
using UnityEngine;

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = "";
    [SerializeField] float mFillAmount = 1f;
    [SerializeField] float mBrightness = 1f;

    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (string.IsNullOrEmpty(value))
                value = "";
            if (mSpriteName != value)
            {
                mSpriteName = value;
                m_Changed = true;
            }
        }
    }

    // Share of the sprite drawn, 0 to 1.
    public float fillAmount
    {
        get { return mFillAmount; }
        set
        {
            value = Mathf.Clamp01(value);
            if (mFillAmount != value)
            {
                mFillAmount = value;
                m_Changed = true;
            }
        }
    }

    // Colour multiplier of the game's shader; 1 is unchanged.
    public float brightness
    {
        get { return mBrightness; }
        set
        {
            if (mBrightness != value)
            {
                mBrightness = value;
                m_Changed = true;
            }
        }
    }
}
