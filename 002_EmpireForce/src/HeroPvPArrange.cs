/*
 * Represents one PvP formation position that heroes are dragged into. OnDrop accepts a roster
 * slot, placing its hero only if that hero has no position yet, or another position card, swapping
 * the two heroes. UpdateHeroInfo writes this index into the hero's PvPPos, shows its icon, form
 * and recall troop summary, and asks PvPHeroArrange to refresh fight status. RemoveArrange sets
 * PvPPos back to -1. A click cycles the hero's form through PvPPredefinedData's list.
 */
using UnityEngine;

public class HeroPvPArrange : MonoBehaviour 
{
    /// <summary>
    /// Stays -1 until Init sets the index. The same -1 in a hero's PvPPos means the hero has no
    /// position.
    /// </summary>
    public int mArrangePos = -1;

	public UISprite icon;
	public UISprite heroBG;

    public UILabel lblLevel;
	public UILabelEx lblName;
    public UILabelEx lblForm;
    public UILabelEx lblFormDesp;

    public GameObject mHeroObject;

    public HeroData mHero = null; //对应的英雄数据

    RecallConfig mConfig;
    int mLevel = 0;

    int mFormID = 0;
    PvPHeroArrange mArrangeUI;

    public void Init(int arrangePos, PvPHeroArrange arrangeUI)
    {
        mHeroObject.SetActive(false);
        mArrangePos = arrangePos;
        mArrangeUI = arrangeUI;
    }

    private void OnDrop(GameObject goDrag)
    {
        HeroPvPSlot slot = goDrag.GetComponent<HeroPvPSlot>();
        if (slot != null)
        {
            if (slot.mHero.PvPPos == -1)
            {
                if (mHero != null)
                {
                    // The hero being replaced has its PvPPos reset before the new hero takes the
                    // spot.
                    mHero.PvPPos = -1;
                }
                mHero = slot.mHero;
                UpdateHeroInfo();
            }
            else
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_PVP_FightTips);
            }
        }
        HeroPvPArrange arrange = goDrag.GetComponent<HeroPvPArrange>();
        if (arrange != null)
        {
            HeroData tmpHero = mHero;
            mHero = arrange.mHero;
            arrange.mHero = tmpHero;
            arrange.UpdateHeroInfo();
            UpdateHeroInfo();
        }
    }

    public void UpdateHeroInfo()
    {
        if (mHero != null)
        {
            mHeroObject.SetActive(true);
			icon.spriteName = ((EFObjectID)mHero.objectID).ToString().Replace("HID_", string.Empty) + "F";
			heroBG.spriteName = EFUtility.GetHeroColor (mHero.starValue);

            mHero.PvPPos = mArrangePos;
            mArrangeUI.UpdateFightStatus();

            mFormID = mHero.PvPFormID;
            SetFormInfo();

            mConfig = null;
            mLevel = 0;
            foreach (EmpireForce.Item item in mHero.equipment_list)
            {
                if (item != null && item.ItCf is RecallConfig)
                {
                    mConfig = item.ItCf as RecallConfig;
                    mLevel = item.level;
                }
            }
            if (mConfig != null)
            {
                // Troop count = (val + upgradeVal * level), truncated, times RecallScale, truncated,
                // capped at ArmyMax; 5 + 1 * 3 with scale 2 gives 16. If several recall items are
                // equipped, the last one wins.
                int count = (int)((int)(mConfig.enhance_cfgs[0].val + mConfig.enhance_cfgs[0].upgradeVal * mLevel) * PvPPredefinedData.Instance.RecallScale);
                if (count > PvPPredefinedData.Instance.ArmyMax)
                {
                    count = PvPPredefinedData.Instance.ArmyMax;
                }
                AvatarBasePredefinedData btl = EFUtility.GetAvatarPredefinedData().GetData(mConfig.objectID);
                lblName.text = CocUIUtility.ConvertSoldierName(btl.name) + "X" + count;
            }
            else
            {
                lblName.text = COCLocalization.L.IBT_PVP_NONE;
            }

            lblLevel.text = mHero.level.ToString();
        }
        else
        {
            RemoveArrange();
        }
    }

    void OnClickChangeForm()
    {
        if (mHero != null)
        {
            // Forms wrap around, so with 3 forms, ID 2 advances to 0. The choice is stored on the
            // hero so it is kept when the hero is shown again.
            mFormID++;
            if (mFormID >= PvPPredefinedData.Instance.pvpForm.Length)
            {
                mFormID = 0;
            }
            mHero.PvPFormID = mFormID;
            SetFormInfo();
        }
    }

    void SetFormInfo()
    {
        PVPForm[] forms = PvPPredefinedData.Instance.pvpForm;
        // A stored ID that is out of range falls back to form 0.
        if (mFormID > forms.Length - 1)
        {
            mFormID = 0;
        }
        lblForm.text = COCLocalization.L.GetString(forms[mFormID].formID.ToString().Replace("FID_", "IBT_"));
        float scale = Shrine.GetPvpAddtionalEffect();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (FormBinifit bionifit in forms[mFormID].benefits)
        {
            // Percent is (scale + value - 1) * 100, rounded. Scale 1.0 with value 0.2 gives 20,
            // and scale 1.1 with value 0.2 gives 30.
            int percent = Mathf.RoundToInt((scale + (float)bionifit.value - 1.0f) * 100f);
            switch (bionifit.att)
            {
                case EConfig.Attrs.hp:
                    sb.Append(COCLocalization.L.IBT_LifeUp);
                    break;
                case EConfig.Attrs.hit:
                    sb.Append(COCLocalization.L.IBT_AttackUp);
                    break;
                case EConfig.Attrs.speed:
                    sb.Append(COCLocalization.L.IBT_SpeedUp);
                    break;
                case EConfig.Attrs.attackRange:
                    sb.Append(COCLocalization.L.IBT_RangeUp);
                    break;
                // Attributes not listed here are skipped entirely, so they add neither a label nor
                // a percent.
                default:
                    continue;
            }
            sb.Append(percent).Append("%\n");
        }
        // The newline after the last line is dropped, and an empty builder gives empty text.
        lblFormDesp.text = sb.Length > 0 ? sb.ToString(0, sb.Length - 1) : string.Empty;
    }

    private void OnClick()
    {
        OnClickChangeForm();
    }

    /// <summary>
    /// Clearing PvPPos frees the hero for other positions. Fight status is refreshed even if the
    /// spot was already empty.
    /// </summary>
    public void RemoveArrange()
    {
        if (mHero != null)
        {
            mHero.PvPPos = -1;
            mHero = null;
        }
        mHeroObject.SetActive(false);
        mArrangeUI.UpdateFightStatus();
    }
}
