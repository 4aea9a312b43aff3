/*
 * Drives one hero card in a roster, with three looks chosen in Init: an unknown placeholder, an
 * unlocked hero with colour, stars, stat bars and level, and a greyed locked hero with its unlock
 * requirement. The owning HeroUI supplies the attack and defence rosters that ChangeStatus
 * reflects. It also receives the card's requests to hire, fire, open the sub view, or refresh
 * after an unlock. Press routes a tap by state: it closes the info face, asks to unlock, opens the
 * sub view, or offers recovery. Update redraws the recovery timer and mask every frame from the
 * HeroState.
 */
using System;
using UnityEngine;

public class HeroIcon : MonoBehaviour
{
    public GameObject bgLock;

    public GameObject bgUnlock;

    public GameObject lockSpr;

    public UISprite icon;

    public GameObject btnBag;

    public UILabel lblTime;

    public UILabel lblLevel;

    public UILabel lblLevelRequire;

    public UILabel lblLevelRequireOk;

    public UILabelEx lblName;

    public GameObject nameObject;

    public GameObject level;

    public UIFilledSprite mask;

    public GameObject goFight;

    public GameObject goUnFight;

    public GameObject goDefence;

    public GameObject goUnDefence;

    public GameObject context;

    public GameObject info;

    public UILabelEx heorInfo;

    public UIScrollBar attackBar;

    public UIScrollBar defenceBar;

    public UIScrollBar skillBar;

    public UIScrollBar dexBar;

    public GameObject heroInfoPart;

    public StarInfo heroStarPart;

    public Transform iconPart;

    /// <summary>
    /// True while the card shows its info face. OnClickInfo toggles it and Init resets it to false.
    /// </summary>
    private bool isInfo = false;

    private HeroUI mHeroUI;

    /// <summary>
    /// Set only by the four-argument Init. While it is null, Update does nothing and Press ignores
    /// taps on unlocked heroes.
    /// </summary>
    private HeroState mState;

    private EFObjectID mObjectID;

    private bool mUnlocked = false;

    public void OnClickInfo()
    {
        isInfo = !isInfo;
        GetComponent<ShopItemCardAnimation>().PlayAnimation(isInfo);
    }

    /// <summary>
    /// Resets the shared parts first: the icon sprite, an empty timer, a zero mask and the
    /// localized name. It then picks one of three layouts. HID_Unknow is tested first, so the
    /// placeholder wins even when unlocked is true.
    /// </summary>
    public void Init(HeroUI heroUI, EFObjectID objectID, bool unlocked)
    {
        mHeroUI = heroUI;
        mObjectID = objectID;
        mUnlocked = unlocked;
        icon.spriteName = mObjectID.ToString().Replace("HID_", string.Empty) + "F";
        icon.MakePixelPerfect();
        lblTime.text = string.Empty;
        mask.fillAmount = 0;
        // For an ID named HID_X, the icon sprite is XF and the name key is HM_X.
        lblName.text = COCLocalization.L.GetString(objectID.ToString().Replace("HID_", "HM_"));

        if (objectID == EFObjectID.HID_Unknow)
        {
            icon.gameObject.SetActive(false);
            bgLock.SetActive(true);
            bgUnlock.SetActive(false);
            btnBag.SetActive(false);
            level.SetActive(false);
            lblLevelRequire.gameObject.SetActive(false);
            lblLevelRequireOk.gameObject.SetActive(false);
            nameObject.SetActive(false);
            heroStarPart.gameObject.SetActive(false);
            heroInfoPart.SetActive(false);
        }
        else if (unlocked)
        {
            // The unlocked branch reads heroDict with the indexer, so unlocked IDs are expected to
            // be owned heroes.
            int star = XCPlayerManager.instance.Player.heroDict[mObjectID].starValue;

            icon.gameObject.SetActive(true);
            icon.grayScale = 0;
            bgLock.SetActive(false);
            bgUnlock.SetActive(true);
            bgUnlock.GetComponent<UISprite>().spriteName = EFUtility.GetHeroColor(star);
            btnBag.SetActive(true);
            level.SetActive(true);
            lblLevelRequire.gameObject.SetActive(false);
            lblLevelRequireOk.gameObject.SetActive(false);
            nameObject.SetActive(true);

            heorInfo.text = COCLocalization.L.GetString(objectID.ToString().Replace("HID_", "HM_") + "_Intro");
            HeroBasePredefinedData predata = EFUtility.GetHeroPreData().GetData(objectID);
            // Stat values are divided by 10 to give bar sizes, so a value of 7 gives a bar of 0.7.
            attackBar.barSize = predata.heroInfo.attackInfo/10f;
            defenceBar.barSize = predata.heroInfo.defenceInfo/10f;
            skillBar.barSize = predata.heroInfo.skillInfo/10f;
            dexBar.barSize = predata.heroInfo.dexInfo/10f;

            GetComponent<ShopItemCardAnimation>().Reset();
            heroStarPart.gameObject.SetActive(true);
            heroStarPart.Init(star);
            heroInfoPart.SetActive(true);
            // Unlocked cards put the icon at x = -130 beside the info part, and the locked branch
            // sets x = 0. A reused card therefore never keeps the other layout's offset.
            Vector3 iconPos = iconPart.localPosition;
            iconPos.x = -130;
            iconPart.localPosition = iconPos;
        }
        else
        {
            icon.gameObject.SetActive(true);
            icon.grayScale = 1;
            bgLock.SetActive(true);
            lockSpr.SetActive(false);
            bgUnlock.SetActive(false);
            btnBag.SetActive(false);
            level.SetActive(false);

            // The unlock item count is compared with GetUnlockData(0). With a requirement of 10,
            // owning 10 shows the ready label, while owning 9 shows HM_SoulLimit formatted with
            // 10.
            int require = EFUtility.GetHeroPreData().GetData(objectID).GetUnlockData(0);
            if (XCItemDataManager.Instance.GetItemCount(EFUtility.GetHeroPreData().GetData(objectID).unlockAndUpInfo.itemCode) >= require)
            {
                lblLevelRequire.gameObject.SetActive(false);
                lblLevelRequireOk.gameObject.SetActive(true);
            }
            else
            {
                lblLevelRequireOk.gameObject.SetActive(false);
                lblLevelRequire.gameObject.SetActive(true);
                lblLevelRequire.text = string.Format(COCLocalization.L.HM_SoulLimit, require);
            }
            nameObject.SetActive(true);

            heroStarPart.gameObject.SetActive(false);
            heroInfoPart.SetActive(false);
            Vector3 iconPos = iconPart.localPosition;
            iconPos.x = 0;
            iconPart.localPosition = iconPos;
        }

        // ChangeStatus runs after every layout so the roster toggles match HeroUI. The card then
        // opens with context shown and info hidden.
        ChangeStatus();
        isInfo = false;
        context.SetActive(true);
        info.SetActive(false);
    }

    /// <summary>
    /// For each roster, a hero already in HeroUI's list shows the "un" object of that pair,
    /// otherwise the plain one. Exactly one object of each pair is active.
    /// </summary>
    public void ChangeStatus()
    {
        if (mHeroUI.CheckHeroAlreadyFight(mObjectID))
        {
            goFight.SetActive(false);
            goUnFight.SetActive(true);
        }
        else
        {
            goFight.SetActive(true);
            goUnFight.SetActive(false);
        }
        if (mHeroUI.CheckHeroAlreadyDefence(mObjectID))
        {
            goDefence.SetActive(false);
            goUnDefence.SetActive(true);
        }
        else
        {
            goDefence.SetActive(true);
            goUnDefence.SetActive(false);
        }
    }

    /// <summary>
    /// Used when a HeroState is known. After the base Init it fills the level label only if the
    /// player owns the hero, stores the state and refreshes the toggles again.
    /// </summary>
    public void Init(HeroUI heroUI, EFObjectID objectID, bool unlocked, HeroState state)
    {
        Init(heroUI, objectID, unlocked);
        HeroData heroData = null;
        if (XCPlayerManager.instance.Player.heroDict.TryGetValue(objectID, out heroData))
        {
            lblLevel.text = heroData.level.ToString();
        }

        mState = state;
        ChangeStatus();
    }

    private void GoToSub()
    {
        mHeroUI.GoToSub(mObjectID);
    }

    private void MakeUnlockAndUpStarString()
    {
    }

    /// <summary>
    /// Order matters. An open info face consumes the tap, then the placeholder ignores it, and only
    /// after that are lock and health considered.
    /// </summary>
    private void Press()
    {
        if (isInfo)
        {
            OnClickInfo();
            return;
        }

        if (mObjectID == EFObjectID.HID_Unknow)
        {
            return;
        }

        if (!mUnlocked)
        {
            string tip = string.Empty;
            int require = EFUtility.GetHeroPreData().GetData(mObjectID).GetUnlockData(0);

            // Too few items only pushes a tip. Enough items opens a confirm dialog whose answer
            // goes to UnlockHeroHandle.
            if (require > XCItemDataManager.Instance.GetItemCount(EFUtility.GetHeroPreData().GetData(mObjectID).unlockAndUpInfo.itemCode))
            {
                tip = string.Format(COCLocalization.L.HM_SoulLimit, require);
                EFGlobal.instance.popupTips.PushTip(tip);
            }
            else
            {
                EFGlobal.instance.dialogUI.InitComplex(UnlockHeroHandle, string.Format(COCLocalization.L.HM_NeedSoulTips, require));
            }
        }
        else
        {
            if (mState != null)
            {
                if (mState.isHealth)
                {
                    GoToSub();
                }
                else
                {
                    // With the HasHeroRecover toggle off, the gem prompt opens straight away. With
                    // it on, the recovery panel opens only if the player owns any blood item,
                    // otherwise the same gem prompt is used.
                    if (!GameSettingAssets.Instance.HasToggle(GameSettingAssets.ToggleConfig.TType.HasHeroRecover))
                    {
                        // The gem price comes from the remaining recover time, and the discount is
                        // computed from that price for this hero.
                        int itemCount = EFUtility.ConvertTrainTimeToGem(mState.recoverTime);
                        int gemDiscount = XCPlayerManager.instance.GetHeroRecoverDiscount(mObjectID, itemCount);
                        XCGameManager.instance.gemPrompUI.RecoverHeroHP(mObjectID, gemDiscount, itemCount);
                        return;
                    }

                    if (XCItemDataManager.Instance.GetBloodItemAllCount() > 0)
                    {
                        mHeroUI.recoverUI.gameObject.SetActive(true);
                        mHeroUI.recoverUI.Init(mObjectID, mState);
                    }
                    else
                    {
                        int itemCount = EFUtility.ConvertTrainTimeToGem(mState.recoverTime);
                        int gemDiscount = XCPlayerManager.instance.GetHeroRecoverDiscount(mObjectID, itemCount);
                        XCGameManager.instance.gemPrompUI.RecoverHeroHP(mObjectID, gemDiscount, itemCount);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Receives the dialog's answer. On yes, it sends the unlock request with the guid of the item
    /// matching the hero's unlock item code. The server callback then asks HeroUI to unlock and
    /// refresh.
    /// </summary>
    private void UnlockHeroHandle(bool ret)
    {
        if (ret)
        {
            new EmpireForce.EvtUnlockHero(mObjectID,
                                          XCItemDataManager.Instance.GetItemByCode(
                                              EFUtility.GetHeroPreData().GetData(mObjectID).unlockAndUpInfo.itemCode).
                                              item_guid, UnlockHeroServerCallback);
        }
    }

    private void UnlockHeroServerCallback(bool ret)
    {
        if (ret)
        {
            mHeroUI.UnlockAndRefresh(mObjectID);
        }
    }

    /// <summary>
    /// Works only for unlocked cards that have a state. A healthy hero clears the timer and mask.
    /// Otherwise the mask fill is 1 - ratio, so a ratio of 0.25 gives a fill of 0.75.
    /// </summary>
    private void Update()
    {
        if (!mUnlocked)
        {
            return;
        }
        if (mState == null)
        {
            return;
        }

        if (mState != null && mState.isHealth)
        {
            lblTime.text = string.Empty;
            mask.fillAmount = 0;
        }
        else
        {
            lblTime.text = EFUtility.ConvertToString(mState.recoverTime);
            mask.fillAmount = 1 - mState.ratio;
        }
    }

    private void OnClickUnDefence()
    {
        mHeroUI.FireDefence(mObjectID);
    }

    private void OnClickUnAttack()
    {
        mHeroUI.FireAttack(mObjectID);
    }

    /// <summary>
    /// Only a healthy hero can be hired. At the roster cap it is still accepted if it is already in
    /// the roster, otherwise a max-heroes tip is shown.
    /// </summary>
    private void OnClickDefence()
    {
        if (mState.isHealth)
        {
            if (mHeroUI.CheckOverMaxDefenceHero() && !mHeroUI.CheckHeroAlreadyDefence(mObjectID))
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.HM_MaxHeros);
            }
            else
            {
                mHeroUI.HireDefence(mObjectID);
            }
        }
    }

    private void OnClickAttack()
    {
        if (mState.isHealth)
        {
            if (mHeroUI.CheckOverMaxFightHero() && !mHeroUI.CheckHeroAlreadyFight(mObjectID))
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.HM_MaxHeros);
            }
            else
            {
                // Unlike defence, the attack toggle is flipped here directly, and only when
                // HireAttack reports success.
                if (mHeroUI.HireAttack(mObjectID))
                {
                    goFight.SetActive(false);
                    goUnFight.SetActive(true);
                }
            }
        }
    }
}
