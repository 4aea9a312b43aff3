/*
 * Fills one challenge log row with the attacker's and defender's names, servers and optional union
 * parts. It also shows up to mStar.Length stars, sets a row style and shows the age of the entry.
 */
using UnityEngine;

public class ChallengeLogCardUI : EmpireDetailCardUI 
{
    public UILabelEx mAttackName;
    public UISprite mAttackEmpireIcon;
    public UILabel mAttackEmpireName;
    public UILabelEx mAttackServerName;
    public GameObject mAttackEmpirePart;

    public UILabelEx mDefenceName;
    public UISprite mDefenceEmpireIcon;
    public UILabel mDefenceEmpireName;
    public UILabelEx mDefenceServerName;
    public GameObject mDefenceEmpirePart;

    public UISprite[] mStar;
    
    public UILabelEx mTime;

    ChallengeLogData mData;

    public void Init(EmpireAndRankUI root, ChallengeLogData data, int index)
    {
        mData = data;
        mAttackName.text = mData.attackName;
		mAttackServerName.text = EFUtility.GetServerName(mData.attackServerID);
        // A union flag of -1 means no union, so the whole union part is hidden; the same rule
        // applies to the defender.
        if (mData.attackUnionFlag != -1)
        {
            mAttackEmpirePart.SetActive(true);
            mAttackEmpireIcon.spriteName = "ES" + mData.attackUnionFlag;
			mAttackEmpireName.text = mData.attackUnionName;
        } else
        {
            mAttackEmpirePart.SetActive(false);
        }

        mDefenceName.text = mData.defenceName;
		mDefenceServerName.text = EFUtility.GetServerName(mData.defenceServerID);
        if (mData.defenceUnionFlag != -1)
        {
            mDefenceEmpirePart.SetActive(true);
            mDefenceEmpireIcon.spriteName = "ES" + mData.defenceUnionFlag;
			mDefenceEmpireName.text = mData.defenceUnionName;
        } else
        {
            mDefenceEmpirePart.SetActive(false);
        }

        for (int i = 0; i < mStar.Length; ++i )
        {
            mStar[i].gameObject.SetActive(false);
        }

        // All stars are cleared first, then the first star-count ones are shown. Counts above the
        // number of star sprites are capped.
        for (int i = 0; i < mData.star; ++i )
        {
            if (i < mStar.Length)
            {
                mStar[i].gameObject.SetActive(true);
            }
        }

        int value = index % 2;
        // Style 2 marks rows where the local player attacked or defended, overriding the
        // alternating 0/1 style.
        if (data.attackID == XCPlayerManager.instance.Player.GUID || data.defenceID == XCPlayerManager.instance.Player.GUID)
        {
            value = 2;
        }

        SetStyle(value);

        int diff = (int)(EFGlobal.ServerTimeStamp - data.time);

        // Entries less than 5 seconds old show the right-now text instead of an elapsed-time
        // string.
        mTime.text = diff < 5 ? COCLocalization.L.CT_RIGHTNOW : EFUtility.ConvertToString(diff);
    }
}
