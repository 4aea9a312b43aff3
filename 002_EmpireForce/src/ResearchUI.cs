/*
 * Builds the laboratory research screen. ResearchUI.Init fills a grid with one ResearchItemCard
 * for each open avatar and each open temple entry. Each card shows one of three states:
 * upgradable, blocked, or at max level. Tapping an upgradable card calls back into
 * ResearchUI.GoTOInfoMenu, which hides the grid and has ResearchInfoUI show the current stats, the
 * gain at the next level, and bars scaled against the top level. Player levels count from 1 and
 * index the upgradeData arrays as level - 1. Ids strictly between BID_Temple_Barbarian and
 * BID_Temple_Count are read as temple entries with magic levels, and all other ids as avatar
 * entries with soldier levels. Closing destroys every card, so the next Init starts from an empty
 * grid.
 */
using UnityEngine;
using System.Collections.Generic;
using EZ.Data;
using EZ.COC.Geometry;

/// <summary>
/// Detail panel for one research item. The same instance is reused, so every Init call sets all the
/// widgets its branch depends on, including whether the hp and detail sections are shown.
/// </summary>
public class ResearchInfoUI : MonoBehaviour {
    public UISprite m_Avatar;

    public UILabel m_Cost;
    public UIFilledSprite m_CostProgress;
    public UIFilledSprite m_ImproveCostProgress;
    public UISprite m_CostIcon;

    public UILabel m_Damage;
    public UIFilledSprite m_DamageProgress;
    public UIFilledSprite m_ImproveDamageProgress;

    public UILabel m_Hp;
    public UIFilledSprite m_HpProgress;
    public UIFilledSprite m_ImproveHpProgress;

    public UILabel m_MovementPrefix;
    public UILabel m_MovementValue;

    public UILabel m_DamageTypePrefix;
    public UILabel m_DamageTypeValue;

    public UILabel m_TargetTypePrefix;
    public UILabel m_TargetTypeValue;

    public UILabel m_FavoriteTargetPrefix;
    public UILabel m_FavoriteTargetValue;

    public UILabel m_HousingSpacePrefix;
    public UILabel m_HousingSpaceValue;

    public UILabel m_TrainingTimePrefix;
    public UILabel m_TrainingTimeValue;

    public UISprite m_ResearchIcon;
    public UILabel m_ResearchCost;
    public UILabel m_UpgradeTimePrefix;
    public UILabel m_UpgradeTimeValue;

    public GameObject hpPart;
    public GameObject detailPart;

    /// <summary>
    /// The id range check picks the temple branch or the avatar branch. Both branches read three
    /// upgradeData entries (current, next and last), so the player's level for this id must be at
    /// least 1.
    /// </summary>
    public void Init( EFObjectID id, int upgradeCost )
    {
        if( ( int )id > (int)EFObjectID.BID_Temple_Barbarian && ( int )id < (int)EFObjectID.BID_Temple_Count ) {
            TemplePreData data = EFUtility.GetTemplePreData();
            TemplePre pre = data.GetData( id );
            int curLevel = XCPlayerManager.instance.Player.GetMagicLevel( id );
            TempleUpgradeData curUpgradeData = pre.upgradeData[curLevel - 1];
            // The pre-increment followed by the clamp keeps the next index inside the array. For
            // example, with 5 entries and level 3, next is 4. With level 5, Clamp(6, 1, 5) gives
            // 5, so next equals current and every delta prints as +0.
            int nextLevel = Mathf.Clamp( ++curLevel, 1, pre.upgradeData.Length );
            TempleUpgradeData nextUpgradeData = pre.upgradeData[nextLevel - 1];
            TempleUpgradeData maxUpgradeData = pre.upgradeData[pre.upgradeData.Length - 1];

            m_Avatar.spriteName = pre.iconName;
            m_Avatar.MakePixelPerfect();

            // The label reads current value plus gain. For example, a current cost of 100 and a
            // next cost of 150 give "<label>:100+50".
            m_Cost.text = COCLocalization.L.ITT_TRAININGCOST + ":" + curUpgradeData.trainingCost.ToString() + "+" + ( ( int )nextUpgradeData.trainingCost - ( int )curUpgradeData.trainingCost ).ToString();
            // The two overlapping bars show current/max and next/max. Casting to float before
            // dividing avoids integer division, which would give 0. For example, 100 of 400 fills
            // 0.25 and 150 of 400 fills 0.375.
            m_CostProgress.fillAmount = ( float )( int )curUpgradeData.trainingCost / ( float )( int )maxUpgradeData.trainingCost;
            m_ImproveCostProgress.fillAmount = ( float )( int )nextUpgradeData.trainingCost / ( float )( int )maxUpgradeData.trainingCost;
            m_CostIcon.spriteName = CocUIUtility.ConvertResourceType2Constant( pre.trainingResource );
            m_CostIcon.MakePixelPerfect();

            // effectValue is read as a float, so the default case can show fractional values. The
            // Ice case truncates both numbers to int before formatting them.
            float curValue = ( float )curUpgradeData.effectValue;
            float deltaValue = ( float )nextUpgradeData.effectValue - curValue;
            string effectLabel;
            string effectText;
            // Only TMID_Ice gets a different caption, a freeze-time label formatted by
            // EFUtility.ConvertToString. Every other temple entry reuses the damage caption and
            // the damage bar.
            switch( id ) {
                case EFObjectID.TMID_Ice:
                    effectLabel = COCLocalization.L.IBI_FreezeTime;
                    effectText = EFUtility.ConvertToString( ( int )curValue ) + "+" + EFUtility.ConvertToString( ( int )deltaValue );
                    break;
                default:
                    effectLabel = COCLocalization.L.ITT_DAMAGE;
                    effectText = curValue.ToString() + "+" + deltaValue.ToString();
                    break;
            }

            m_Damage.text = effectLabel + ":" + effectText;
            m_DamageProgress.fillAmount = ( float )curUpgradeData.effectValue / ( float )maxUpgradeData.effectValue;
            m_ImproveDamageProgress.fillAmount = ( float )nextUpgradeData.effectValue / ( float )maxUpgradeData.effectValue;

            // The upgrade time is read from the current level's entry as days, hours and minutes,
            // with seconds passed as 0.
            m_UpgradeTimeValue.text = EFUtility.ConvertToString( ( int )curUpgradeData.m_UpgradeTimeDay, ( int )curUpgradeData.m_UpgradeTimeHour, ( int )curUpgradeData.m_UpgradeTimeMinute, 0 );

            m_ResearchIcon.spriteName = CocUIUtility.ConvertResourceType2Constant( pre.upgradeResource );
            m_ResearchIcon.MakePixelPerfect();
            // upgradeCost is displayed exactly as the caller passed it, not looked up from the
            // table here.
            m_ResearchCost.text = upgradeCost.ToString();

            // This branch fills no hp, movement or detail labels, so those sections are hidden
            // instead of showing values left over from an earlier avatar.
            hpPart.SetActive( false );
            detailPart.SetActive( false );
        } else {
            // Avatar branch: same lookup pattern as the temple branch, plus the hit-point bars and
            // the detail rows.
            AvatarPredefinedData data = EFUtility.GetAvatarPredefinedData();
            AvatarBasePredefinedData pre = data.GetData( id );
            int curLevel = XCPlayerManager.instance.Player.GetSoldierLevel( id );
            AvatarUpgradePredefinedData curUpgradeData = pre.upgradeData[curLevel - 1];
            int nextLevel = Mathf.Clamp( ++curLevel, 1, pre.upgradeData.Length );
            AvatarUpgradePredefinedData nextUpgradeData = pre.upgradeData[nextLevel - 1];
            AvatarUpgradePredefinedData maxUpgradeData = pre.upgradeData[pre.upgradeData.Length - 1];

            // The avatar sprite name is pre.name with "F" appended. The grid card and the
            // in-research icon use pre.name alone.
            m_Avatar.spriteName = pre.name + "F";
            m_Avatar.MakePixelPerfect();

            m_Cost.text = COCLocalization.L.ITT_TRAININGCOST + ":" + curUpgradeData.trainingCost.ToString() + "+" + ( ( int )nextUpgradeData.trainingCost - ( int )curUpgradeData.trainingCost ).ToString();
            m_CostProgress.fillAmount = ( float )( int )curUpgradeData.trainingCost / ( float )( int )maxUpgradeData.trainingCost;
            m_ImproveCostProgress.fillAmount = ( float )( int )nextUpgradeData.trainingCost / ( float )( int )maxUpgradeData.trainingCost;
            m_CostIcon.spriteName = CocUIUtility.ConvertResourceType2Constant( pre.trainingResource );
            m_CostIcon.MakePixelPerfect();

            // Damage and hit points follow the same current+gain text and current/max, next/max
            // bar layout as the cost row.
            m_Damage.text = COCLocalization.L.ITT_DAMAGE + ":" + curUpgradeData.attackValue.ToString() + "+" + ( ( int )nextUpgradeData.attackValue - ( int )curUpgradeData.attackValue ).ToString();
            m_DamageProgress.fillAmount = ( float )( int )curUpgradeData.attackValue / ( float )( int )maxUpgradeData.attackValue;
            m_ImproveDamageProgress.fillAmount = ( float )( int )nextUpgradeData.attackValue / ( float )( int )maxUpgradeData.attackValue;

            m_Hp.text = COCLocalization.L.ITT_HP + ":" + curUpgradeData.hitPoints.ToString() + "+" + ( ( int )nextUpgradeData.hitPoints - ( int )curUpgradeData.hitPoints ).ToString();
            m_HpProgress.fillAmount = ( float )( int )curUpgradeData.hitPoints / ( float )( int )maxUpgradeData.hitPoints;
            m_ImproveHpProgress.fillAmount = ( float )( int )nextUpgradeData.hitPoints / ( float )( int )maxUpgradeData.hitPoints;

            m_MovementPrefix.text = COCLocalization.L.ITT_MOVEMENT + ":";
            // Movement and the rows below show only the current value, with no gain and no bar.
            m_MovementValue.text = curUpgradeData.movementSpeed.ToString();

            m_DamageTypePrefix.text = COCLocalization.L.ITT_DAMAGETYPE + ":";
            m_DamageTypeValue.text = CocUIUtility.ConvertDamageType( pre.damageType );

            m_TargetTypePrefix.text = COCLocalization.L.ITT_TARGETTYPE + ":";
            m_TargetTypeValue.text = CocUIUtility.ConvertTargetType( pre.targets );

            m_FavoriteTargetPrefix.text = COCLocalization.L.ITT_FAVORITETARGET + ":";
            m_FavoriteTargetValue.text = CocUIUtility.ConvertFavoriteTarget( pre.favoriteTarget );

            m_HousingSpacePrefix.text = COCLocalization.L.ITT_HOUSINGSPACE + ":";
            m_HousingSpaceValue.text = pre.housingSpace.ToString();

            m_TrainingTimePrefix.text = COCLocalization.L.ITT_TRAININGTIME + ":";
            m_TrainingTimeValue.text = EFUtility.ConvertToString( pre.trainingTime );

            m_ResearchIcon.spriteName = CocUIUtility.ConvertResourceType2Constant( pre.upgradeResource );
            m_ResearchIcon.MakePixelPerfect();
            m_ResearchCost.text = upgradeCost.ToString();

            m_UpgradeTimeValue.text = EFUtility.ConvertToString( curUpgradeData.upgradeTimeDay, curUpgradeData.upgradeTimeHour, curUpgradeData.upgradeTimeMinute, 0 );

            // These sections are re-enabled explicitly because an earlier temple Init on this
            // shared instance may have hidden them.
            hpPart.SetActive( true );
            detailPart.SetActive( true );
        }
    }
}

/// <summary>
/// Grid card for one research item. Init or InitDisabled activates exactly one of enableRoot,
/// disableRoot and maxLevelRoot. OnClick later reads which of them is active to decide between
/// showing a tip and opening the info panel.
/// </summary>
public class ResearchItemCard : MonoBehaviour {
    public UISprite icon;
    public UISprite resourceIcon;
    public GameObject enableRoot;

    public GameObject disableRoot;
    public GameObject maxLevelRoot;
    public UILabelEx disableTip;
    public UILabel enableResNum;
    public UILabelEx maxLevelTip;

    public Color enableColor;
    public GameObject shineRoot;
    public UISprite bg;

    public UILabel txtLevel;

    /// <summary>
    /// Selects which player level getter and which data table the card reads.
    /// </summary>
    public enum ResearchType {
        Army,
        Magic,
    }
    public ResearchType researchType;

    private ResearchUI mRoot;
    private EFObjectID mObjectID;
    /// <summary>
    /// Message shown when a blocked or max-level card is tapped. It is set in every state except
    /// upgradable.
    /// </summary>
    private string mTapTip;

    /// <summary>
    /// Set only in the upgradable state and passed to GoTOInfoMenu. Otherwise they keep their
    /// defaults or earlier values.
    /// </summary>
    private Resource mUpgradeResource;
    private int mUpgradeCost;

    /// <summary>
    /// Checks run in a fixed order. Max level is checked first and returns early, so the laboratory
    /// requirement is read only for levels below the top. Then the laboratory level is compared
    /// with the current entry's requirement. Otherwise the card is upgradable and shows its cost.
    /// </summary>
    public void Init( ResearchUI root, EFObjectID obejectID, int laboratoryLevel, ResearchType type = ResearchType.Army )
    {
        mRoot = root;
        mObjectID = obejectID;
        researchType = type;

        if( type == ResearchType.Army ) {
            int curLevel = XCPlayerManager.instance.Player.GetSoldierLevel( obejectID );
            txtLevel.text = curLevel.ToString();

            AvatarBasePredefinedData pre = EFUtility.GetAvatarPredefinedData().GetData( obejectID );
            AvatarUpgradePredefinedData curUpgradeData = pre.upgradeData[curLevel - 1];

            icon.spriteName = pre.name;
            icon.MakePixelPerfect();
            resourceIcon.spriteName = CocUIUtility.ConvertResourceType2Constant( pre.upgradeResource );
            resourceIcon.MakePixelPerfect();

            // The top level equals the array length. For example, with 5 entries, level 5 is max.
            // This state keeps the card enabled and shining, so a tap still reaches OnClick and
            // shows the max-level tip.
            if( curLevel == pre.upgradeData.Length ) {
                enableRoot.SetActive( false );
                disableRoot.SetActive( false );
                maxLevelRoot.SetActive( true );
                maxLevelTip.text = COCLocalization.L.LAB_MAXLEVEL;
                mTapTip = COCLocalization.L.LAB_MAXLEVELWARING;
                GetComponent<UIDisabled2>().Enable();
                bg.color = enableColor;
                shineRoot.SetActive( true );
                return;
            }

            // The requirement is stored on the current level's entry. For example, with laboratory
            // 3 and a requirement of 4, the card is disabled and both tips are formatted with 4.
            if( laboratoryLevel < ( int )curUpgradeData.laboratoryLevel ) {
                enableRoot.SetActive( false );
                disableRoot.SetActive( true );
                maxLevelRoot.SetActive( false );
                disableTip.text = string.Format( COCLocalization.L.LAB_REQUIREHIGHLEVEL, curUpgradeData.laboratoryLevel );
                GetComponent<UIDisabled2>().Disable();
                mTapTip = string.Format( COCLocalization.L.LAB_REQUIREHIGHLEVELWARING, curUpgradeData.laboratoryLevel );
                bg.color = Color.white;
                shineRoot.SetActive( false );
            } else {
                enableRoot.SetActive( true );
                disableRoot.SetActive( false );
                maxLevelRoot.SetActive( false );
                mUpgradeResource = pre.upgradeResource;
                // The cost comes from the current level's entry, the same entry whose laboratory
                // requirement was just met.
                mUpgradeCost = ( int )curUpgradeData.upgradeCost;
                enableResNum.text = mUpgradeCost.ToString();
                GetComponent<UIDisabled2>().Enable();
                bg.color = enableColor;
                shineRoot.SetActive( true );
            }
        } else {
            // Magic branch: same three-state order, reading magic levels and temple data.
            int curLevel = XCPlayerManager.instance.Player.GetMagicLevel( obejectID );
            txtLevel.text = curLevel.ToString();

            TemplePreData data = EFUtility.GetTemplePreData();
            TemplePre pre = data.GetData( obejectID );
            TempleUpgradeData curUpgradeData = pre.upgradeData[curLevel - 1];

            resourceIcon.spriteName = CocUIUtility.ConvertResourceType2Constant( pre.upgradeResource );
            resourceIcon.MakePixelPerfect();

            icon.spriteName = pre.iconName;
            icon.MakePixelPerfect();

            if( curLevel == pre.upgradeData.Length ) {
                enableRoot.SetActive( false );
                disableRoot.SetActive( false );
                maxLevelRoot.SetActive( true );
                maxLevelTip.text = COCLocalization.L.LAB_MAXLEVEL;
                mTapTip = COCLocalization.L.LAB_MAXLEVELWARING;
                GetComponent<UIDisabled2>().Enable();
                bg.color = enableColor;
                shineRoot.SetActive( true );
                return;
            }

            if( laboratoryLevel < ( int )curUpgradeData.laboratoryLevel ) {
                enableRoot.SetActive( false );
                disableRoot.SetActive( true );
                maxLevelRoot.SetActive( false );
                disableTip.text = string.Format( COCLocalization.L.LAB_REQUIREHIGHLEVEL, curUpgradeData.laboratoryLevel );
                GetComponent<UIDisabled2>().Disable();
                mTapTip = string.Format( COCLocalization.L.LAB_REQUIREHIGHLEVELWARING, curUpgradeData.laboratoryLevel );
                // Blocked magic cards use a fixed tan background, while blocked army cards use
                // white.
                bg.color = new Color( 210f / 255f, 196f / 255f, 142f / 255f );
                shineRoot.SetActive( false );
            } else {
                enableRoot.SetActive( true );
                disableRoot.SetActive( false );
                maxLevelRoot.SetActive( false );
                // Stores the entry's trainingResource in mUpgradeResource. That is the value later
                // handed to GoTOInfoMenu, even though the resource icon above shows
                // upgradeResource.
                mUpgradeResource = pre.trainingResource;
                mUpgradeCost = ( int )curUpgradeData.upgradeCost;
                enableResNum.text = mUpgradeCost.ToString();
                GetComponent<UIDisabled2>().Enable();
                bg.color = enableColor;
                shineRoot.SetActive( true );
            }
        }

    }

    /// <summary>
    /// Used when the building that unlocks the item is below the required level. The card is always
    /// placed in the disabled state, with no max-level or laboratory check. The tip shows the
    /// required building level and name and doubles as the tap message.
    /// </summary>
    public void InitDisabled( ResearchUI root, EFObjectID objectID, ResearchType type = ResearchType.Army )
    {
        mRoot = root;
        mObjectID = objectID;
        researchType = type;

        // The player level is still read and shown on the card even though the item cannot be
        // researched yet.
        int curLevel = 0;
        if( type == ResearchType.Army )
        {
            curLevel = XCPlayerManager.instance.Player.GetSoldierLevel( objectID );
        } else {
            curLevel = XCPlayerManager.instance.Player.GetMagicLevel( objectID );
        }
        txtLevel.text = curLevel.ToString();

        if( researchType == ResearchType.Army ) {
            AvatarBasePredefinedData pre = EFUtility.GetAvatarPredefinedData().GetData( objectID );
            icon.spriteName = pre.name;
            icon.MakePixelPerfect();
            disableTip.text = string.Format( COCLocalization.L.ITT_LEVELLIMIT, pre.barrackLevel, pre.constructName );
        } else {
            TemplePre pre = EFUtility.GetTemplePreData().GetData( objectID );
            icon.spriteName = pre.iconName;
            icon.MakePixelPerfect();
            disableTip.text = string.Format( COCLocalization.L.ITT_LEVELLIMIT, pre.templeLevel, pre.constructName );
        }

        enableRoot.SetActive( false );
        disableRoot.SetActive( true );
        maxLevelRoot.SetActive( false );
        GetComponent<UIDisabled2>().Disable();
        mTapTip = disableTip.text;
        bg.color = new Color( 210f / 255f, 196f / 255f, 142f / 255f );
        shineRoot.SetActive( false );
    }

    /// <summary>
    /// NGUI click handler. While the laboratory is already researching, every card answers with the
    /// same busy tip before its own state is checked.
    /// </summary>
    private void OnClick()
    {
        if( mRoot.mLab.isResearch ) {
            PopupTips.Push( COCLocalization.L.MSG_InResearchNow );
            return;
        }

        // The state is read back from which root is active, so Init and InitDisabled must leave
        // exactly one root active.
        if( disableRoot.activeSelf || maxLevelRoot.activeSelf ) {
            EFGlobal.instance.popupTips.PushTip( mTapTip );
        } else {
            if( mRoot != null )
                mRoot.GoTOInfoMenu( mObjectID, mUpgradeResource, mUpgradeCost );
        }
    }
}

/// <summary>
/// Laboratory research window. Init builds the cards and the header state. GoTOInfoMenu swaps the
/// grid for the detail panel. The click handlers start research, finish it immediately, return to
/// the grid, or close the window.
/// </summary>
public class ResearchUI : MonoBehaviour {
    public GameObject contentRoot;

    public GameObject normalRoot;
    public GameObject isResearchRoot;
    
    public ResearchInfoUI infoRoot;

    public UILabelEx title;
    public UILabelEx totalTimePrefix;
    public UILabel totalTimeValue;
    public UILabel whatInResearch;
    public UILabel genNeed;
    public UISprite isResearchIcon;

    public UIGrid itemGrid;
    public ResearchItemCard itemCardPrefab;

    /// <summary>
    /// Set by Init. OnClick on every card and Update both read it, so Init must run before the
    /// window is shown.
    /// </summary>
    public Laboratory mLab;
    /// <summary>
    /// Item last opened in the info panel, set by GoTOInfoMenu and read by OnClickResearch.
    /// </summary>
    EFObjectID mResearchID;

    /// <summary>
    /// Init only appends to this list. OnCloseClick is what empties it, which keeps a reopened
    /// window from stacking duplicate cards.
    /// </summary>
    private List<ResearchItemCard> mItemCardList = new List<ResearchItemCard>();

    public void Init( Laboratory lab )
    {
        mLab = lab;

        // With no barrack, Init returns before building any card or setting the header, leaving
        // the window as it was.
        Barracks barracks = EFCamera.instance.buildSceneManager.GetHighestLevelBarrack();
        if( barracks == null ) {
            return;
        }
        
        infoRoot.gameObject.SetActive( false );
        contentRoot.SetActive( true );

        // One building level is compared against each avatar's barrackLevel. For example, with
        // level 4, an avatar needing 5 gets InitDisabled and one needing 3 gets the full Init.
        int buildingLevel = XCPlayerManager.instance.mArmyData.GetMaxBuildingLevel();

        foreach( AvatarBasePredefinedData pre in EFUtility.GetAvatarPredefinedData().GetData().Values ) {
            if( pre.isOpen ) {
                ResearchItemCard card = CocUIUtility.CreateInstance<ResearchItemCard>( itemCardPrefab, itemGrid.transform );
                if(buildingLevel >= (int)pre.barrackLevel)
                    card.Init( this, pre.id, mLab.level, ResearchItemCard.ResearchType.Army );
                else
                    card.InitDisabled(this,pre.id,ResearchItemCard.ResearchType.Army);
                // Naming each card after its id keeps the instances distinguishable in the
                // hierarchy.
                card.name = pre.id.ToString();
                mItemCardList.Add( card );
            }
        }

        // The same variable is reused for the magic building level, compared against each temple
        // entry's templeLevel.
        buildingLevel = XCPlayerManager.instance.mMagicData.GetMaxBuildingLevel();
        foreach( TemplePre pre in EFUtility.GetTemplePreData().GetDict().Values ) {
            if (pre.isOpen)
            {
                ResearchItemCard card = CocUIUtility.CreateInstance<ResearchItemCard>( itemCardPrefab, itemGrid.transform );
                if( buildingLevel >= (int)pre.templeLevel )
                    card.Init( this, pre.magicID, mLab.level, ResearchItemCard.ResearchType.Magic );
                else
                    card.InitDisabled( this, pre.magicID, ResearchItemCard.ResearchType.Magic );
                card.name = pre.magicID.ToString();
                mItemCardList.Add( card );
            }
        }

        // The grid is repositioned once, after every card has been parented, so the layout covers
        // all of them.
        itemGrid.Reposition();

        // While a research is running, the header shows the remaining time, its gem price, and the
        // item with the level it will reach.
        if( mLab.isResearch ) {
            normalRoot.SetActive( false );
            isResearchRoot.SetActive( true );

            totalTimeValue.text = mLab.researchLeftTimeText;
            // The gem price is computed once here from the remaining time. Update refreshes only
            // the time text.
            genNeed.text = EFUtility.ConvertTimeToGem( mLab.researchLeftTime ).ToString();

            int curLevel = 0;
            // The same id range rule as ResearchInfoUI.Init decides whether the running research
            // reads magic or soldier levels.
            if( ( int )mLab.researchID > (int)EFObjectID.BID_Temple_Barbarian && ( int )mLab.researchID < (int)EFObjectID.BID_Temple_Count ) {
                curLevel = XCPlayerManager.instance.Player.GetMagicLevel( mLab.researchID );
            } else {
                curLevel = XCPlayerManager.instance.Player.GetSoldierLevel( mLab.researchID );
            }

            // curLevel + 1 is the level the running research will reach. For example, a troop at
            // level 2 shows level 3.
            whatInResearch.text = string.Format( COCLocalization.L.ITT_ResearchInfo, CocUIUtility.ConvertToObjectName( mLab.researchID ), ( curLevel + 1 ) );
            if( ( int )mLab.researchID > (int)EFObjectID.BID_Temple_Barbarian && ( int )mLab.researchID < (int)EFObjectID.BID_Temple_Count ) {
                isResearchIcon.spriteName = EFUtility.GetTemplePreData().GetData( mLab.researchID ).iconName;
            } else {
                isResearchIcon.spriteName = EFUtility.GetAvatarPredefinedData().GetData( mLab.researchID ).name;
            }
            isResearchIcon.MakePixelPerfect();
            normalRoot.SetActive( false );
            isResearchRoot.SetActive( true );
        } else {
            normalRoot.SetActive( true );
            isResearchRoot.SetActive( false );
        }
    }

    /// <summary>
    /// Records the chosen id, then swaps the grid out for the detail panel and fills that panel
    /// from the id and cost.
    /// </summary>
    public void GoTOInfoMenu( EFObjectID objectID, Resource upgradeResource, int upgradeCost )
    {
        mResearchID = objectID;
        contentRoot.SetActive( false );
        infoRoot.gameObject.SetActive( true );

        infoRoot.Init( objectID, upgradeCost );
    }

    /// <summary>
    /// Starts research on the item last opened in the info panel, but only when the active scene
    /// manager is an XCBuildSceneManager. The window closes in either case.
    /// </summary>
    private void OnClickResearch()
    {
        XCBuildSceneManager buildSceneManager = EFCamera.instance.activeSceneManager as XCBuildSceneManager;
        if( buildSceneManager != null )
            buildSceneManager.Research( mResearchID );

        OnCloseClick();
    }

    /// <summary>
    /// Completes the running research through the build scene manager when one is active, then
    /// closes the window.
    /// </summary>
    private void OnFinishNow()
    {
        XCBuildSceneManager buildSceneManager = EFCamera.instance.activeSceneManager as XCBuildSceneManager;
        if( buildSceneManager != null )
            buildSceneManager.FinishNow_Research();

        OnCloseClick();
    }

    /// <summary>
    /// Destroys every card and clears the list before hiding the window, so the next Init rebuilds
    /// the grid from scratch.
    /// </summary>
    private void OnCloseClick()
    {
        foreach( ResearchItemCard card in mItemCardList ) {
            Destroy( card.gameObject );
        }
        mItemCardList.Clear();

        gameObject.SetActive( false );
    }

    /// <summary>
    /// Returns from the info panel to the grid. The cards are kept and not rebuilt.
    /// </summary>
    private void OnReturnClick()
    {
        contentRoot.SetActive( true );
        infoRoot.gameObject.SetActive( false );
    }

    /// <summary>
    /// Refreshes the remaining-time text every frame while a research runs. It reads mLab, so the
    /// window must not update before Init has set it.
    /// </summary>
    void Update()
    {
        if( mLab.isResearch ) {
            totalTimeValue.text = mLab.researchLeftTimeText;
        }
    }
}
