/*
 * Progress bar over a building that is researching. Init returns unless the build scene is active,
 * stores the end time and total duration, builds the object UI once, and picks the icon from
 * temple data for temple IDs or from avatar data otherwise. Each Update derives the remaining time
 * from server time, then fills the slider and time label. When nothing is left, it calls
 * CompleteResearch on a Laboratory on the same object.
 */
using UnityEngine;
using System;

public class ResearchBar : EFObjectUI
{
    protected UISprite mIcon;

    protected UISlider mSlider;

    protected UILabel mTime;

    protected int mTotalTime = 0;

    protected long mEndTime = 0;

    /// <summary>
    /// End time minus server timestamp, clamped at 0 so an expired bar never goes negative. For
    /// example, end 1000 at server time 1030 gives 0.
    /// </summary>
    public int leftTime
    {
        get
        {
            long timeLeft = mEndTime - EFGlobal.ServerTimeStamp;
            return timeLeft < 0 ? 0 : (int)timeLeft;
        }
    }

    /// <summary>
    /// Empty string until the Time label has been cached by Init.
    /// </summary>
    public string timeText
    {
        get
        {
            string text = string.Empty;
            if (mTime != null)
            {
                text = mTime.text;
            }
            return text;
        }
    }

    public void Init(float yOffset, long researchEndTime, int researchTime, EFObjectID objectID)
    {
        if (!(EFCamera.instance.activeSceneManager is XCBuildSceneManager)) return;
        
        mYOffset = yOffset;
        mEndTime = researchEndTime;
        mTotalTime = researchTime;

        if (mObjectUI == null)
        {
            InitObjectUI(ObjectUIType.ResearchBar);
        }
        mActiveNextFrame = true;

        if (mIcon == null)
        {
            Transform iconTransform = mObjectUI.ui.transform.FindChild("IconRoot/Icon");
            mIcon = iconTransform.GetComponent<UISprite>();
        }
        // Only IDs strictly between BID_Temple_Barbarian and BID_Temple_Count use the temple
        // table. The two bounds themselves go to the avatar table.
        if ((int)objectID > (int)EFObjectID.BID_Temple_Barbarian && (int)objectID < (int)EFObjectID.BID_Temple_Count)
        {
            TemplePre templePreData = EFUtility.GetTemplePreData().GetData(objectID);
            mIcon.spriteName = templePreData.iconName;
        }
        else
        {
            AvatarBasePredefinedData avatarData = EFUtility.GetAvatarPredefinedData().GetData(objectID);
            mIcon.spriteName = avatarData.name;
        }
        mIcon.MakePixelPerfect();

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
        // The fill grows as time runs out. For example, a total of 100 with 25 left gives 0.75.
        mSlider.sliderValue = 1 - (float)time / mTotalTime;
        mTime.text = EFUtility.ConvertToString(time);

        if (time <= 0)
        {
            // CompleteResearch runs only when a Laboratory component shares this object.
            Laboratory lab = this.gameObject.GetComponent<Laboratory>();
            if (lab != null)
            {
                lab.CompleteResearch();
            }
        }
    }

    public override void Clear()
    {
        base.Clear();
        mIcon = null;
        mSlider = null;
        mTime = null;
    }
}
