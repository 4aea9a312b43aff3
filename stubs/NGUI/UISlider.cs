// Stands in for NGUI's UISlider: a 0..1 value shown by stretching the foreground sprite along x. NGUI types
// the foreground as a Transform; the game reads the sprite off it, so here it is the sprite itself.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    public UISprite foreground;

    [SerializeField] float rawValue = 1f;
    Vector3 mFullSize;
    bool mSized;

    public float sliderValue
    {
        get { return rawValue; }
        set
        {
            rawValue = Mathf.Clamp01(value);
            UpdateForeground();
        }
    }

    void Awake()
    {
        UpdateForeground();
    }

    void UpdateForeground()
    {
        if (foreground == null)
            return;
        Transform t = foreground.transform;
        if (!mSized)
        {
            // the foreground's scale as laid out is the full bar
            mFullSize = t.localScale;
            mSized = true;
        }
        t.localScale = new Vector3(mFullSize.x * rawValue, mFullSize.y, mFullSize.z);
    }
}
