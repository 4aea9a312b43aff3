/*
 * Upgrade progress bar shown only in the build scene. Init stores the end time and duration,
 * builds the object UI once and caches the slider and time label. Update fills the bar from server
 * time and, once nothing is left, sends CompleteUpgrade to the owning object.
 */
using UnityEngine;

public class UpgradeBar : EFObjectUI
{
    protected UISlider mSlider;

    protected UILabel mTime;

    protected int mTotalTime = 0;

    protected long mEndTime = 0;

    /// <summary>
    /// Clamped at zero. For example, end 500 at server time 450 gives 50.
    /// </summary>
    public int leftTime
    {
        get
        {
            long timeLeft = mEndTime - EFGlobal.ServerTimeStamp;
            return timeLeft < 0 ? 0 : (int)timeLeft;
        }
    }

    public void Init(float yOffset, long upgradeEndTime, int upgradeTime)
    {
        if (!(EFCamera.instance.activeSceneManager is XCBuildSceneManager)) return;
        mYOffset = yOffset;
        mEndTime = upgradeEndTime;
        mTotalTime = upgradeTime;

        if (mObjectUI == null)
        {
            InitObjectUI(ObjectUIType.UpgradeBar);
        }
		mActiveNextFrame = true;

        if (mSlider == null)
        {
            Transform sliderTransform = mObjectUI.ui.transform.FindChild("Progress Bar");
            mSlider = sliderTransform.GetComponent<UISlider>();
        }

        if (mTime == null)
        {
            Transform timeTransform = mObjectUI.ui.transform.FindChild("Time");
            mTime = timeTransform.GetComponent<UILabel>();
        }
    }

    protected override void Update()
    {
        base.Update();
        if (mObjectUI == null) return;
        int time = leftTime;
        // The fill grows as time runs out. For example, a total of 200 with 50 left gives 0.75.
        mSlider.sliderValue = 1 - (float)time / mTotalTime;
        mTime.text = EFUtility.ConvertToString(time);

        if (time <= 0)
        {
            // SendMessage calls CompleteUpgrade on every component of this object that defines it.
            gameObject.SendMessage("CompleteUpgrade");
        }
    }

    public override void Clear()
    {
        base.Clear();

        // Dropped so that the next Init looks them up again.
        mSlider = null;
        mTime = null;
    }
}
