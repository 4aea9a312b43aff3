using UnityEngine;
using EmpireForce;

/// <summary>
/// One item's icon: its sprite in the frame of its quality, its level and its stack count, for the
/// item in itRef. In the bag it grows to mTargetZoom while pressed and can be dragged; a card that
/// only shows an item turns both off.
/// </summary>
public class UIItemRef : MonoBehaviour
{
    public UISprite icon;
    public UISprite frame;
    public UILabel lblLevel;
    public UILabel lblStack;

    public Item itRef;
    public bool useScale = true;
    public bool useDrag = true;
    public float mTargetZoom = 1.2f;

    private Vector3 mBaseScale = Vector3.one;
    private Vector3 mBasePosition;
    private bool mPressed;

    /// <summary>
    /// Shows itRef again. With reloadConfig, or when the item has no configuration yet (an Item
    /// built from a reward holds only its code), the configuration is looked up by the code.
    /// </summary>
    public void refresh(bool reloadConfig)
    {
        if (itRef == null)
        {
            icon.gameObject.SetActive(false);
            lblLevel.text = string.Empty;
            lblStack.text = string.Empty;
            return;
        }
        if ((reloadConfig || itRef.ItCf == null) && ItemConfigAssets.Instance != null)
        {
            itRef.ItCf = ItemConfigAssets.Instance.GetConfig(itRef.item_code);
        }

        icon.gameObject.SetActive(true);
        if (itRef.ItCf != null)
        {
            icon.spriteName = itRef.ItCf.sprite;
            frame.spriteName = "Quality_" + itRef.ItCf.quality.ToString();
        }
        else
        {
            // An unknown code still shows something to tap: the item's code as sprite name.
            icon.spriteName = itRef.item_code;
            frame.spriteName = "Quality_" + EConfig.QType.white.ToString();
        }
        icon.MakePixelPerfect();
        // Level 0 is the item as found; enhanced items show their level, stacks their count.
        lblLevel.text = itRef.level > 0 ? "+" + itRef.level : string.Empty;
        lblStack.text = itRef.stack > 1 ? "x" + itRef.stack : string.Empty;
    }

    void OnPress(bool pressed)
    {
        if (pressed == mPressed)
            return;
        mPressed = pressed;
        Transform t = transform;
        if (pressed)
        {
            mBaseScale = t.localScale;
            mBasePosition = t.localPosition;
            if (useScale)
                t.localScale = mBaseScale * mTargetZoom;
        }
        else
        {
            // Released: back to size and, if it was dragged, back to its place.
            t.localScale = mBaseScale;
            t.localPosition = mBasePosition;
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!useDrag || !mPressed)
            return;
        transform.localPosition += new Vector3(delta.x, delta.y, 0f);
    }
}
