using UnityEngine;

/// <summary>
/// The health bar over a damaged object: Init sets its height and total HP, UpdateHP the
/// current HP (the bar hides again at full HP).
/// </summary>
public class HealthBar : EFObjectUI
{
    protected UISlider mSlider;
    protected int mTotalHP = 1;
    protected int mCurHP = 1;
    protected EFObject mOwner;

    public float percent
    {
        get { return mTotalHP > 0 ? (float)mCurHP / mTotalHP : 0f; }
    }

    public void Init(float yOffset, int totalHP, EFObject owner)
    {
        if (mObjectUI == null)
        {
            InitObjectUI(ObjectUIType.HealthBar);
        }
        mYOffset = yOffset;
        mTotalHP = totalHP > 0 ? totalHP : 1;
        mCurHP = Mathf.Min(mCurHP, mTotalHP);
        mOwner = owner;

        if (mSlider == null)
        {
            Transform sliderTransform = mObjectUI.ui.transform.FindChild("Progress Bar");
            if (sliderTransform != null)
            {
                mSlider = sliderTransform.GetComponent<UISlider>();
            }
        }
    }

    public void UpdateHP(int hp)
    {
        mCurHP = Mathf.Clamp(hp, 0, mTotalHP);
        if (mSlider != null)
        {
            mSlider.sliderValue = percent;
        }
        // Enemy heroes always show their bar; others only while damaged.
        bool show = mCurHP > 0 && (mCurHP < mTotalHP || (mOwner != null && mOwner is Hero && !mOwner.friend));
        if (show)
        {
            mActiveNextFrame = true;
        }
        else if (mObjectUI != null && mObjectUI.ui != null)
        {
            mObjectUI.ui.SetActive(false);
            mActiveNextFrame = false;
        }
    }

    public override void Clear()
    {
        base.Clear();
        mSlider = null;
    }
}
