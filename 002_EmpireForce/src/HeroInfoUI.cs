/*
 * Fills a hero's stat panel. Init reads the owned hero's level and star value and looks up the
 * matching upgrade row. Each base stat is the row's base value plus (level - 1) times its
 * per-level increase. UpdateAppendAttri then sums equipment, suit and star benefits into bonus
 * fields shown as "+n" beside each stat, updates the dress model, and reports a combined score to
 * HeroUI. The score needs both the base fields and the bonus fields, so Init must run first for a
 * hero. On disable, the scene hero's equipment is refreshed and the ID is cleared.
 */
using UnityEngine;
public class HeroInfoUI : MonoBehaviour
{
    public UILabel damageTitle;

    public UILabel damage;

    public UILabel damageAppend;

    public UILabel hpTitle;

    public UILabel hp;

    public UILabel hpAppend;

    public UILabel armorTitle;

    public UILabel armor;

    public UILabel armorAppend;

    public UILabel movementPrefix;

    public UILabel movementValue;

    public UILabel movementValueAppend;

    public UILabel recoverPerPrefix;

    public UILabel recoverPerValue;

    public UILabel skillTitle;

    public UILabel skill;

    public UILabel skillAppend;

    public UILabel hitTitle;

    public UILabel hit;

    public UILabel hitAppend;

    public UILabel dodgeTitle;

    public UILabel dodge;

    public UILabel dodgeAppend;

    public UILabel critcalTitle;

    public UILabel critcal;

    public UILabel critcalAppend;

    public UILabel critcalDTitle;

    public UILabel critcalD;

    public UILabel critcalDAppend;

    private EFObjectID mObjectID;
    private DressSystem mDress;
    private HeroUI mHeroUI;

    /// <summary>
    /// Base stats from Init, before any benefit bonus is added.
    /// </summary>
    private int mHP;
    private int mArmor;
    private int mDamage;
    private int mSkill;
    private int mHit;
    private int mDodge;
    private int mCritcal;
    private int mCritcalD;

    /// <summary>
    /// Bonus totals, rebuilt from zero on every UpdateAppendAttri call. Speed is kept as a float.
    /// </summary>
    private int mHPBF;
    private int mArmorBF;
    private int mDamageBF;
    private float mSpeedBF;
    private int mSkillBF;
    private int mHitBF;
    private int mDodgeBF;
    private int mCritcalBF;
    private int mCritcalDBF;
    private HeroData mHeroData;

    public void Init(EFObjectID objectID, Transform hero, HeroUI heroUI)
    {
        mObjectID = objectID;
        mHeroUI = heroUI;
        if (hero != null)
        {
            // mDress is assigned only here, so a null hero leaves the previous DressSystem in
            // place.
            mDress = hero.GetComponentInChildren<DressSystem>();
        }
        HeroData heroData = null;
        // If the player doesn't own the hero, Init returns before writing any label, so the
        // previous texts and stats remain.
        if (!XCPlayerManager.instance.Player.heroDict.TryGetValue(mObjectID, out heroData))
        {
            return;
        }
        mHeroData = heroData;
        HeroPredefinedData predefinedData = EFUtility.GetHeroPreData();
        HeroBasePredefinedData heroPreData = predefinedData.GetData(objectID);

        // Upgrade rows are indexed by zero-based level plus star value, so level 1 asks for row 0.
        HeroUpgradePredefinedData upgradeData = heroPreData.GetUpgradeData((int)heroData.level - 1, heroData.starValue);

        movementPrefix.text = COCLocalization.L.ITT_MOVEMENT + ":";
        movementValue.text = heroPreData.movementSpeed.ToString();

        damageTitle.text = COCLocalization.L.ITT_DAMAGE + ":";
        // With attackValue 100, upAttackValue 2.5 and level 5, the result is 100 + 4 * 2.5 = 110.
        // The int cast truncates the float sum toward zero.
        mDamage = (int)((int)upgradeData.attackValue + ((int)heroData.level - 1) * (float)upgradeData.upAttackValue);
        damage.text = mDamage.ToString();

        hpTitle.text = COCLocalization.L.ITT_HP + ":";
        mHP = (int)((int)upgradeData.hitPoints + ((int)heroData.level - 1) * (float)upgradeData.upHitPoints);
        hp.text = mHP.ToString();

        armorTitle.text = COCLocalization.L.ITT_ARMOR + ":";
        mArmor = (int)((int)upgradeData.armorValue + ((int)heroData.level - 1) * (float)upgradeData.upArmorValue);
        armor.text = mArmor.ToString();

        // Recovery is rounded to the nearest integer rather than truncated, then formatted with
        // EFUtility.ConvertToString.
        int recoverPer = Mathf.RoundToInt((float)upgradeData.recoverPercent + ((int)heroData.level - 1) * (float)upgradeData.upRecoverPercent);
        recoverPerPrefix.text = COCLocalization.L.ITT_REGTIME + ":";
        recoverPerValue.text = EFUtility.ConvertToString(recoverPer);

        skillTitle.text = COCLocalization.L.ITT_SKILL + ":";
        mSkill = (int)((int)upgradeData.skillValue + ((int)heroData.level - 1) * (float)upgradeData.upSkillValue);
        skill.text = mSkill.ToString();

        hitTitle.text = COCLocalization.L.ITT_HIT + ":";
        mHit = (int)((int)upgradeData.hitRate + ((int)heroData.level - 1) * (float)upgradeData.upHitRate);
        hit.text = mHit.ToString();

        dodgeTitle.text = COCLocalization.L.ITT_DODGE + ":";
        mDodge = (int)((int)upgradeData.dodgeRate + ((int)heroData.level - 1) * (float)upgradeData.upDodgeRate);
        dodge.text = mDodge.ToString();

        critcalTitle.text = COCLocalization.L.ITT_CRTICAL + ":";
        mCritcal = (int)((int)upgradeData.crtRate + ((int)heroData.level - 1) * (float)upgradeData.upCrtRate);
        critcal.text = mCritcal.ToString();

        critcalDTitle.text = COCLocalization.L.ITT_CRTICALD + ":";
        mCritcalD = (int)((int)upgradeData.crtDPercent + ((int)heroData.level - 1) * (float)upgradeData.upCrtDPercent);
        critcalD.text = mCritcalD.ToString();

        UpdateAppendAttri();
    }

    private void OnEnable()
    {
    }
    private void OnDisable()
    {
        // The scene hero is refreshed before the ID is cleared, because UpdateSceneHero looks the
        // hero up by mObjectID.
        UpdateSceneHero();
        mObjectID = EFObjectID.ID_None;
    }

    public void UpdateSceneHero()
    {
        Hero hero = null;

        // Nothing happens when there is no shrine or when the hero isn't in it.
        Shrine shrine = EFCamera.instance.activeSceneManager.shrine;
        if (shrine != null && shrine.heroDict.TryGetValue(mObjectID, out hero))
        {
            hero.UpdateEquipment();
        }
    }

    /// <summary>
    /// Used for an item drop. It recomputes the bonuses, then plays the dress animation named after
    /// the dropped cell's part.
    /// </summary>
    public void UpdateAppendAttri(UICell dropCell)
    {
        UpdateAppendAttri();
        if (mDress != null && dropCell != null)
        {
            mDress.UpdateAnim(dropCell.mParts.ToString());
        }
    }

    public void UpdateAppendAttri()
    {
        // Bonuses are zeroed before the item-system check. With the item system off they stay
        // zero, but the early return leaves the labels with their previous text.
        mDamageBF = 0;
        mHPBF = 0;
        mArmorBF = 0;
        mSpeedBF = 0;
        mSkillBF = 0;
        mHitBF = 0;
        mDodgeBF = 0;
        mCritcalBF = 0;
        mCritcalDBF = 0;
        float attri;
        HeroData heroData = null;
        if (!GameSettingAssets.Instance.hasItemSystem)
        {
            return;
        }
        if (XCPlayerManager.instance.Player.heroDict.TryGetValue(mObjectID, out heroData))
        {
            System.Collections.Generic.List<EmpireForce.Item.Benefit> benefits = new System.Collections.Generic.List<EmpireForce.Item.Benefit>();
            foreach (EmpireForce.Item item in heroData.equipment_list)
            {
                if (item == null)
                {
                    continue;
                }
                benefits.AddRange(item.Benefits);
            }
            // Benefits come from three sources in this order: each non-null equipped item, suit
            // bonuses for the whole equipment list, and the star bonus for the star value.
            benefits.AddRange(XCItemDataManager.Instance.GetSuitBenefitConfig(heroData.equipment_list));
            benefits.AddRange(EFUtility.GetHeroStarBenefit(mHeroData.starValue));
            foreach (EmpireForce.Item.Benefit item in benefits)
            {
                // Each benefit adds its base and enhance values. For int stats the sum is
                // truncated per benefit, so two benefits of 1.5 add 2, not 3.
                attri = item.val + item.enhanceVal;
                switch (item.att)
                {
                    case EConfig.Attrs.defense:
                        mArmorBF += (int)attri;
                        break;
                    case EConfig.Attrs.hit:
                        // The hit attribute feeds damage, while hit_rate feeds the hit stat.
                        mDamageBF += (int)attri;
                        break;
                    case EConfig.Attrs.hp:
                        mHPBF += (int)attri;
                        break;
                    case EConfig.Attrs.speed:
                        mSpeedBF += attri;
                        break;
                    case EConfig.Attrs.skill:
                        mSkillBF += (int)attri;
                        break;
                    case EConfig.Attrs.hit_rate:
                        mHitBF += (int)attri;
                        break;
                    case EConfig.Attrs.dodge_rate:
                        mDodgeBF += (int)attri;
                        break;
                    case EConfig.Attrs.critcal_rate:
                        mCritcalBF += (int)attri;
                        break;
                    case EConfig.Attrs.critcal_damage:
                        mCritcalDBF += (int)attri;
                        break;
                    default:
                        break;
                }
            }
            if (mDress != null)
            {
                mDress.UpdateDress(heroData.equipment_list, true);
            }
        }
        mHeroUI.ReInitHalo(heroData.equipment_list);
        // A zero bonus shows no text; any other bonus shows a plus sign, so 12 becomes +12.
        damageAppend.text = mDamageBF == 0 ? string.Empty : "+" + mDamageBF.ToString();
        hpAppend.text = mHPBF == 0 ? string.Empty : "+" + mHPBF.ToString();
        armorAppend.text = mArmorBF == 0 ? string.Empty : "+" + mArmorBF.ToString();
        // Speed is a float, so it counts as zero when its absolute value is below Mathf.Epsilon.
        movementValueAppend.text = Mathf.Abs(mSpeedBF) < Mathf.Epsilon ? string.Empty : "+" + mSpeedBF.ToString();

        skillAppend.text = mSkillBF == 0 ? string.Empty : "+" + mSkillBF.ToString();
        hitAppend.text = mHitBF == 0 ? string.Empty : "+" + mHitBF.ToString();
        dodgeAppend.text = mDodgeBF == 0 ? string.Empty : "+" + mDodgeBF.ToString();
        critcalAppend.text = mCritcalBF == 0 ? string.Empty : "+" + mCritcalBF.ToString();
        critcalDAppend.text = mCritcalDBF == 0 ? string.Empty : "+" + mCritcalDBF.ToString();
        // The score uses base plus bonus for HP, armor, damage, critical damage, critical rate and
        // dodge. Skill, hit rate and speed are not passed.
        int gsValue = EFUtility.GetGSValue(mHP + mHPBF, mArmor + mArmorBF, mDamage + mDamageBF, mCritcalD + mCritcalDBF,
                              mCritcal + mCritcalBF, mDodge + mDodgeBF);
        mHeroUI.UpdateGsValue(gsValue);
    }

}
