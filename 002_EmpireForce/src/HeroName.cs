/*
 * Floating hero name label. Init creates the HeroName object UI on first use, caches its Name
 * label and writes the plain name. UpdateWorldPos tracks the owner and adds 0.5 of height while an
 * active HealthBar sits on the same object.
 */
using UnityEngine;

public class HeroName : EFObjectUI
{
    protected UILabelEx mNameLabel;

    public void Init(float yOffset, string name)
    {
        if (mObjectUI == null)
        {
            InitObjectUI(ObjectUIType.HeroName);
        }
        mActiveNextFrame = true;
        mYOffset = yOffset;

        if (mNameLabel == null)
        {
            Transform nameTransform = mObjectUI.ui.transform.FindChild("Name");
            mNameLabel = nameTransform.GetComponent<UILabelEx>();
        }
        mNameLabel.text = name;
    }

    protected override void UpdateWorldPos()
    {
        mPos = transform.position;
        HealthBar healthBar = this.GetComponent<HealthBar>();
        if (healthBar != null && healthBar.active)
        {
            mPos.y += mYOffset + 0.5f;
        }
        else
        {
            mPos.y += mYOffset;
        }
    }

    public override void Clear()
    {
        base.Clear();
        // Clearing the cached label makes the next Init look it up again in the current UI.
        mNameLabel = null;
    }
}
