/*
 * Shows one achievement card with three reward stages. Init first refreshes the stored progress
 * for the achievement with Id 9 from wall levels. Refresh then lays out the stars, the reward
 * counts and either a progress bar or a claim button for the current stage, and reports which
 * state it chose. A claim advances CompletedStep, marks the data dirty and waits for the game
 * manager's gem check. That callback grants the exp and gem rewards of the claimed stage,
 * refreshes the card with a star animation and updates the claimable counters and tips.
 */
using UnityEngine;
using System.Collections.Generic;
using EZProtocol;

public class AchievementCardUI : InboxCardUI 
{
    [System.Serializable]
    public class Reward
    {
        public GameObject m_Root;
        public UILabel m_Count;
        public UISprite m_Icon;
        public UIDisabled m_Background;
    }
	
	public GameObject[]		m_Stars;
	public UILabel			m_Title;
	public UILabel			m_Description;
	public GameObject		m_ProgressRoot;
	public UIFilledSprite	m_Progress;
	public UILabel			m_ProgressDesc;
	public GameObject		m_BtnClaimRoot;
    public Reward[]         m_Rewards;
    public GameObject       reward;
    public UILabel          rewardExpNum;
    public UILabel          rewardGemNum;
    public GameObject       complete;
	
	EmpireAndRankUI mMessageReceiver;
	AchievementBasePreData	mData;
	
	public char Init(EmpireAndRankUI root, AchievementBasePreData data)
	{
		// Runs once per data object, guarded by mIsChecked. Walls are bucketed by level into three
		// tiers (3 and up, 5 and up, 10 and up), then made cumulative so each tier counts every
		// wall at or above it.
		if (data.Id == 9 && !data.mIsChecked)
		{
			List<EFObject> list = EFCamera.instance.buildSceneManager.GetBuilding(EFObjectID.BID_Wall);
			int[] counts = new int[3];
			
			foreach (EFObject building in list)
			{
				int level = building.level;
				if (level >= 10)
				{
					counts[2] ++;
				}
				else if (level >= 5)
				{
					counts[1] ++;
				}
				else if (level >= 3)
				{
					counts[0] ++;
				}
			}
			// Example: wall levels 12, 6, 4 and 2 give buckets [1,1,1]. After these two lines the
			// counts are [3,2,1], which pack below as (1<<20)|(2<<10)|3 = 1050627.
			counts[1] += counts[2];
			counts[0] += counts[1];
			
			// Make sure our value not exceeds 10 bits
			for (int i = 0; i != counts.Length; ++ i)
			{
				if (counts[i] > 1023)
				{
					counts[i] = 1023;
				}
			}
			
			int value = (counts[2] << 20) | (counts[1] << 10) | counts[0];
			// The data is marked dirty only when the packed value actually changes.
			if (value != data.RawCurrentValue)
			{
				data.RawCurrentValue = value;
				data.IsDirty = true;
			}
			
			data.mIsChecked = true;
		}
		
		mMessageReceiver = root;
		mData = data;
		CocUIUtility.SetDraggablePanel(this, transform.parent.parent.GetComponent<UIDraggablePanel>());
        return Refresh(false);
	}
	
	/// <summary>
	/// Returns 'C' when all three stages are done, 'A' when the current stage can be claimed and
	/// 'B' while it is still in progress. The step is clamped to 0..3 so it can index the reward
	/// and goal arrays.
	/// </summary>
	char Refresh(bool playAnimation)
	{
		m_Title.text = mData.Name;
        char ret;
		
		int step = Mathf.Clamp((int)mData.CompletedStep, 0, 3);
		m_Description.text = mData.GetDescription(step);
		if(step >= 3)
		{
			m_BtnClaimRoot.SetActive(false);
			m_ProgressRoot.SetActive(false);
            reward.SetActive(false);
            complete.SetActive(true);
            mMessageReceiver.AchievementCompletes();
            ret = 'C';
		}
		else
		{
            reward.SetActive(true);
            rewardExpNum.text = "x" + mData.rewardExp[step].ToString();
            rewardGemNum.text = "x" + mData.rewardGem[step].ToString();
            complete.SetActive(false);
			if (mData.CurrentValue >= mData.completeValue[step])
			{
				m_BtnClaimRoot.SetActive(true);
				m_ProgressRoot.SetActive(false);
                ret = 'A';
			}
			else
			{
				m_BtnClaimRoot.SetActive(false);
				m_ProgressRoot.SetActive(true);
                m_Progress.fillAmount = (float)mData.CurrentValue / (float)mData.completeValue[step];
                m_ProgressDesc.text = mData.CurrentValue.ToString() + "/" + mData.completeValue[step].ToString();
				ret = 'B';
			}
		}
        
        // The first step stars are shown and the rest hidden, so a card at step 2 lights two
        // stars.
        for (int i = 0; i < step; ++ i)
        {
            m_Stars[i].SetActive(true);
        }
        for (int i = step; i < m_Stars.Length; ++ i)
        {
            m_Stars[i].SetActive(false);
        }

        if (playAnimation)
        {
            m_Stars[step - 1].GetComponent<AchievementStarAnimation>().Play();
        }
        return ret;
    }
	
	void OnClaimClick()
	{
        ++ mData.CompletedStep;
		mData.IsDirty = true;
        
        m_BtnClaimRoot.SetActive(false);
		
        // The callback is registered before the check starts so that its completion comes back to
        // this card.
        EFGameManager.instance.onGemCheckComplete = GemCheckComplete;

        ProcessingMask.Show(null);
        EFGameManager.instance.UseGemCheck();
	}

    void GemCheckComplete()
    {
        // CompletedStep was already advanced on click, so the claimed stage is one below it.
        // Values outside 0..2 grant nothing.
        int claimedStep = (int)mData.CompletedStep - 1;
        if (0 > claimedStep || claimedStep >= 3) return;

        XCPlayerManager.instance.Player.AddExp((int)mData.rewardExp[claimedStep]);
        Refresh(true);
        ProcessingMask.Hide();
        int gem = (int)mData.rewardGem[claimedStep];
        if (gem > 0)
        {
            EFGlobal.instance.popupItems.pushResource(EFObjectID.GID_DIAMOND, gem, COCLocalization.L.DAILY_MailGet, 2.0f);
        }
        if (AchievementPreData.sClaimableCount > 0)
            AchievementPreData.sClaimableCount--;
        
        mMessageReceiver.SendMessage("UpdateAchievementClaimableTip", SendMessageOptions.DontRequireReceiver);
        XCGameManager.instance.buildUI.UpdateAchievementAndTaskClaimable();
    }
}
