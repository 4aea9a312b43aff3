/*
 * Army overview window. Each enable clears and rebuilds four grids with capacity labels: stored
 * troops, stored spells, heroes with a nonzero attack slot, and castle troops. It then sets up the
 * castle's troop request. The request button moves between the Full, InInterval and Request
 * states, which choose the labels shown and the button's gray. Update counts down the interval
 * from server time and returns to Request when it ends, and the castle's full event switches to
 * Full. Clicking while Full or InInterval only shows a tip.
 */
using UnityEngine;
using EmpireForce;

public class ViewUI : MonoBehaviour
{
    public UIGrid       troopCardRoot;
    public UIGrid       heroCardRoot;
    public UIGrid       spellCardRoot;
    public UIGrid       castleCardRoot;

    public UILabelEx    lblTroop;
    public UILabelEx    lblHero;
    public UILabelEx    lblSpell;
    public UILabelEx    lblCastle;

    public UILabel      txtGem;


    public SoldierCard_View     cardPrefab;
    public SoldierCard_ViewHero heroPrefab;

    // Castle
    EmpireCastle                mCastle;
    /// <summary>
    /// Set only by NextRequest, CastleFull and CanRequest. OnEnable runs InitRequestArmy, so the
    /// state is worked out again each time the window opens.
    /// </summary>
    BORequestArmy.State         mState;

    public UILabelEx            lblInfo;
    public UILabelEx            lblNext;
    public UILabelEx            lblTime;

    public UISprite             btnBG;

    void OnEnable()
    {
        Utility.ClearChildren(troopCardRoot.transform);
        Utility.ClearChildren(heroCardRoot.transform);
        Utility.ClearChildren(spellCardRoot.transform);
        Utility.ClearChildren(castleCardRoot.transform);

        foreach (ArmyData data in XCPlayerManager.instance.mArmyData.storageList)
        {
            CocUIUtility.CreateInstance(cardPrefab, troopCardRoot.transform).Init((EFObjectID)data.avatar_id, data.num, data.level, SoldierCard_View.CardType.Solider);
        }
        {
            Training train = EFGameManager.instance.armyTrain;
            lblTroop.text = string.Format(COCLocalization.L.IET_ArmyViewTroops, train.GetCurStorageCapacity(), train.GetMaxStorageCapacity());
        }
        troopCardRoot.Reposition();

        foreach (ArmyData data in XCPlayerManager.instance.mMagicData.storageList)
        {
            CocUIUtility.CreateInstance<SoldierCard_View>(cardPrefab, spellCardRoot.transform).Init((EFObjectID)data.avatar_id, data.num, data.level, SoldierCard_View.CardType.Spell);
        }
        {
            Training train = EFGameManager.instance.magicTrain;
            lblSpell.text = string.Format(COCLocalization.L.IET_ArmyViewSpells, train.GetCurStorageCapacity(), train.GetMaxStorageCapacity());
        }
        spellCardRoot.Reposition();

        int attackHeroCount = 0;
        foreach (HeroData data in XCPlayerManager.instance.Player.heroDict.Values)
        {
            // Heroes with slotAttackIndex 0 are left out of both the grid and the count.
            if (data.slotAttackIndex != 0)
            {
                CocUIUtility.CreateInstance(heroPrefab, heroCardRoot.transform).Init((EFObjectID)data.objectID, data.level);
                attackHeroCount++;
            }
        }

        // Without a shrine the label reads 0 of 0, however many hero cards were created.
        if (EFCamera.instance.buildSceneManager.shrine != null)
        {
            int heroMax = EFCamera.instance.buildSceneManager.shrine.GetHeroAttackCount();
            lblHero.text = string.Format(COCLocalization.L.IET_ArmyViewHeroes, attackHeroCount, heroMax);
        }
        else
        {
            lblHero.text = string.Format(COCLocalization.L.IET_ArmyViewHeroes, 0, 0);
        }
        heroCardRoot.Reposition();

        // mCastle must be set here, because InitRequestArmy and the castle grid below both read
        // it.
        mCastle = EFCamera.instance.buildSceneManager.empireCastle;

        // Castle
        InitRequestArmy();
        System.Collections.Generic.List<ArmyData> castleDatas = mCastle.militaryList;
        for (int i = 0; i < castleDatas.Count; ++i)
        {
            ArmyData castleData = castleDatas[i];
            CocUIUtility.CreateInstance(cardPrefab, castleCardRoot.transform).Init((EFObjectID)castleData.avatar_id, castleData.num, castleData.level, SoldierCard_View.CardType.Castle);
        }

        lblCastle.text = string.Format(COCLocalization.L.IET_ArmyViewCastal, EFCamera.instance.buildSceneManager.empireCastle.curHoursed, EFCamera.instance.buildSceneManager.empireCastle.housingSpace);
        castleCardRoot.Reposition();
    }

    void OnRequestArmyClick()
    {
        if (mState == BORequestArmy.State.Full)
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.SCM_CASTLEFULL);
        }
        else if (mState == BORequestArmy.State.InInterval)
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.SCM_WAITFORDONATE);
        }
        else {
            if (mCastle != null)
            {
                // Sends the current and maximum housing. The request time is then stamped with
                // server time, so Update's countdown starts from the full interval.
                EFGlobal.instance.RequestArmy(mCastle.curHoursed, mCastle.housingSpace);
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.SCM_TROOPREQUEST);
                
                mCastle.lastRequestTime = (int)EFGlobal.ServerTimeStamp;

                NextRequest();
                mCastle.ClearHint();
            }
        }
    }

    void OnHeroConfigClick()
    {
        // With a shrine this opens hero setup; without one it closes the army window and opens the
        // bag instead.
        if (EFCamera.instance.activeSceneManager.shrine != null)
        {
            HeroUI.Init(EFObjectID.ID_None);
        }
        else
        {
            ArmyUI.instance.OnCloseClick();
            XCGameManager.instance.buildUI.OnBagClick();
        }
    }

    void OnTriConfigClick()
    {
        PvPArrangeUI.instance.Show(false);
    }

    void Update()
    {
        if (mState == BORequestArmy.State.InInterval)
        {
            // Time left is the interval minus the time elapsed; e.g. an interval of 1200 with 300
            // seconds elapsed leaves 900. At 0 or below, the button returns to Request.
            int intervalLeft = mCastle.requestInterval - ((int)EFGlobal.ServerTimeStamp - mCastle.lastRequestTime);
            lblTime.text = EFUtility.ConvertToString(intervalLeft);

            if (intervalLeft <= 0)
            {
                CanRequest();
            }
        }

        // Gems are refreshed every frame, whatever the request state.
        txtGem.text = XCPlayerManager.instance.Player.GetGem().ToString();
    }

    public void InitRequestArmy()
    {
        // The handler is installed only when the castle has none, so an existing handler is left
        // in place.
        if (mCastle.castleFullEventHandler == null)
        {
            mCastle.castleFullEventHandler = CastleFullEventHandler;
        }

        // A full castle wins over the interval check. Otherwise, a request made less than
        // requestInterval seconds ago keeps the countdown running.
        if (mCastle.fullHoused)
        {
            CastleFull();
        }
        else if ((int)EFGlobal.ServerTimeStamp - mCastle.lastRequestTime < mCastle.requestInterval)
        {
            NextRequest();
        }
        else
        {
            CanRequest();
        }
    }

    void NextRequest()
    {
        lblInfo.gameObject.SetActive(false);
        lblNext.gameObject.SetActive(true);
        lblTime.gameObject.SetActive(true);

        lblNext.localizationId = "PM_NEXTREQUEST";

        mState = BORequestArmy.State.InInterval;

        // Both blocked states set gray to 1, and only CanRequest sets it back to 0.
        btnBG.grayScale = 1;
    }

    void CastleFull()
    {
        lblInfo.gameObject.SetActive(true);
        lblNext.gameObject.SetActive(false);
        lblTime.gameObject.SetActive(false);

        lblInfo.localizationId = "PM_CASTLEFULL";

        mState = BORequestArmy.State.Full;

        btnBG.grayScale = 1;
    }

    void CanRequest()
    {
        lblInfo.gameObject.SetActive(true);
        lblNext.gameObject.SetActive(false);
        lblTime.gameObject.SetActive(false);

        lblInfo.localizationId = "PM_REQUESTARMY";

        mState = BORequestArmy.State.Request;

        btnBG.grayScale = 0;
    }

    void CastleFullEventHandler()
    {
        CastleFull();
    }
}
