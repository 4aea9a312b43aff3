/*
 * Runs the heads-up display for a city siege. Init reads the city's maximum defense and current
 * HP, both sides' names, levels and guild banners, and builds one troop card per military entry
 * before starting the battle. LateUpdate polls the countdown at a fixed interval and ends the
 * battle at zero; the end dialog can also end it. Ending stops the scene and the game manager,
 * keeps only the cards found in the consumed-troop table, hides this HUD, and hands damage, stars,
 * plunder and both HP percentages to CityResultUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CityBattleUI : BattleUI
{
    public UISlider HPBar;
    public UILabelEx cityName;
    public UILabelEx cityPercent;

	public UILabel txtOwnerName;
	public UILabel txtOwnerLevel;
	public GameObject OwnerGuildObject;
	public UILabel txtOwnerGuildName;
	public UISprite OwnerGuildFlag;
	public UILabel txtAttackName;
	public UILabel txtAttackLevel;
	public GameObject AttackGuildObject;
	public UILabel txtAttackGuildName;
	public UISprite AttackGuildFlag;

    public int CityHPMax;
    public int CityHPOrg;
    public int CityHPCur;
    float mOrgPercent;
    /// <summary>
    /// Current HP as a 0..1 fraction, set by UpdateHPBar and passed to the result screen.
    /// </summary>
    CWorseFloat mCurPercent = 0f;

    /// <summary>
    /// CityHPOrg is fixed here, and every later UpdateHPBar call measures its loss from it.
    /// </summary>
    public void InitCityBattleUI()
    {
        CWCityData cityData = XCPlayerManager.instance.CityBattleCityData;
        CityHPMax = cityData.mTierData.m_MaxDefense;
        CityHPCur = XCPlayerManager.instance.CityBattleHP;
        CityHPOrg = XCPlayerManager.instance.CityBattleHP;
        XCBattleSceneManager xCBattleSceneManager = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        UpdateEnemyResource(xCBattleSceneManager.canRobGoldCount, xCBattleSceneManager.canRobFoodCount);
        UpdateHPBar(0f);
        cityName.text = string.Format(COCLocalization.L.IBT_CITY_HPBAR, cityData.TierName, cityData.Name);
        // For example, 600 of 1000 gives 0.6. This overwrites the value that UpdateHPBar(0) just
        // stored.
        mOrgPercent = (float)CityHPCur / (float)CityHPMax;
        mCurPercent = mOrgPercent;

		// The opponent fills the owner panel, and the guild panel appears only if the opponent has
		// a guild.
		if (XCPlayerManager.instance.Opponent != null)
		{
			txtOwnerName.text = XCPlayerManager.instance.Opponent.GetNickName();
			txtOwnerLevel.text = EFUtility.PlayerExp2Level(XCPlayerManager.instance.Opponent.GetExp()).ToString();
			
			if (XCPlayerManager.instance.Opponent.GuildInfo.HasGuild)
			{
				OwnerGuildObject.SetActive(true);
				txtOwnerGuildName.text = XCPlayerManager.instance.Opponent.GuildInfo.GuildName;
				// The banner sprite name is "ES" followed by the banner id.
				OwnerGuildFlag.spriteName = "ES" + XCPlayerManager.instance.Opponent.GuildInfo.BannerId;
			}
			else
			{
				OwnerGuildObject.SetActive(false);
			}
		}

		if (XCPlayerManager.instance.Player != null)
		{
			txtAttackName.text = XCPlayerManager.instance.Player.GetNickName();
			txtAttackLevel.text = EFUtility.PlayerExp2Level(XCPlayerManager.instance.Player.GetExp()).ToString();
			
			if (XCPlayerManager.instance.Player.GuildInfo.HasGuild)
			{
				AttackGuildObject.SetActive(true);
				txtAttackGuildName.text = XCPlayerManager.instance.Player.GuildInfo.GuildName;
				AttackGuildFlag.spriteName = "ES" + XCPlayerManager.instance.Player.GuildInfo.BannerId;
			}
			else
			{
				AttackGuildObject.SetActive(false);
			}
		}

        CityInternalInit();
        // The troop cards are built before the battle is told to start.
        EFGameManager.instance.StartRealyBattle();

    }

    void OnEnable()
    {
    }
    
    void OnDisable()
    {
    }

    public void LateUpdate()
    {
        float t = Time.time;

        // update interval
        if (t - mLastUpdateTime >= m_UpdateInterval)
        {
            mLastUpdateTime = t;
			
            // update battle remain time
            m_BattleRemainTimeText.text = EFUtility.ConvertToString((int)EFGameManager.instance.GetBattleCountDownTime());

            // check battle end
            if(EFGameManager.instance.GetBattleCountDownTime() <= 0f)
            {
                OnCityBattleEnd();
            }
        }
    }

    public void OnConfirmCityBattleEnd(bool ret)
    {
        if (ret)
        {
            OnCityBattleEnd();
        }
    }

    /// <summary>
    /// Called from the countdown check and from the confirmed end dialog.
    /// </summary>
    public void OnCityBattleEnd()
    {
        // stop battle
        XCBattleSceneManager xcBattleSceneManager = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        xcBattleSceneManager.EndBattle();
        EFGameManager.instance.EndBattle();

        // save consumed troop count
        Transform grid = mTroopsGridTransform;
        int count = grid.childCount;
        List<SoldierCard_Camp> aliveCards = new List<SoldierCard_Camp>(count);
        for (int i = 0; i < count; ++i)
        {
            SoldierCard_Camp card = grid.GetChild(i).GetComponent<SoldierCard_Camp>();
            WorseInt value = 0;
            // A card survives only if its id is in the consume table, and that count replaces the
            // card's count. Any other card is destroyed.
            if (xcBattleSceneManager.consume.TryGetValue(card.Id, out value))
            {
                card.UpdateCount(value);
                aliveCards.Add(card);
            }
            else
            {
                GameObject.Destroy(card.gameObject);
            }
        }

        // The HUD is hidden before the result screen is created and filled.
        gameObject.SetActive(false);
        CityResultUI result = CityResultUI.instance;
        result.Init(xcBattleSceneManager.overallDamageRatio,
                xcBattleSceneManager.star,
                xcBattleSceneManager.goldPlundered,
                xcBattleSceneManager.foodPlundered,
                aliveCards.ToArray(),
                mCurPercent,
                mOrgPercent);
    }

    void CityInternalInit()
    {
        m_BattleRemainPrefix.text = COCLocalization.L.IBT_BATTLEENDSIN + ":";
        mTroopsGridTransform = m_TroopsGrid.transform;

        m_Selection.SetActive(false);
        mSelectionTransform = m_Selection.transform;
        // The selection offset includes the grid's own position, so the highlight lines up with
        // the cards.
        mSelectionOffset = m_SelectionOffset + mTroopsGridTransform.localPosition;

        // overall damage star
        for (int i = 0; i != m_OverallDamageStars.Length; ++i)
        {
            // Every overall-damage star starts fully gray.
            m_OverallDamageStars[i].grayScale = 1f;
        }

        AvatarPredefinedData avatarPre = EFUtility.GetAvatarPredefinedData();
        XCBattleSceneManager manager = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        PlayerData player = XCPlayerManager.instance.Player;
        int legacyUILayer = LayerMask.NameToLayer("LegacyUI");

        SoldierCard_Camp firstCard = null;
        var drag = mTroopsGridTransform.parent.parent.GetComponent<UIDraggablePanel>();
        foreach (var pair in manager.military)
        {
            SoldierCard_Camp card = CocUIUtility.CreateInstance<SoldierCard_Camp>(m_SoldierCardPrefab, mTroopsGridTransform);
            // The small castle card shows the player's guild banner and a fixed count of 1.
            if (pair.Key == EFObjectID.BID_SmallCastle)
            {
                string icon = "ES" + XCPlayerManager.instance.Player.GuildInfo.BannerId.ToString();
                card.Init(this, pair.Key, 1, 0, icon);
            }
            else if (pair.Key > EFObjectID.HID_Watchtower1
                        && pair.Key < EFObjectID.HID_Barbarian2
                        )// heros
            {
                // The icon is the id name with the "HID_" prefix removed.
                string icon = pair.Key.ToString().Replace("HID_", string.Empty);
                card.Init(this, pair.Key, pair.Value, 0, icon);
            }
            else if (pair.Key > EFObjectID.TID_Abundance
                        && pair.Key < EFObjectID.TID_Orcleader1)
            {
                string icon = EFUtility.GetTemplePreData().GetData(pair.Key).iconName;
                card.Init(this, pair.Key, pair.Value, 0, icon);
            }
            else
            {
                // Ordinary troops use the avatar data name and the player's level for that id.
                AvatarBasePredefinedData avatarData = avatarPre.GetData(pair.Key);
                card.Init(this, pair.Key, pair.Value, player.GetSoldierLevel(pair.Key), avatarData.name);
            }
            card.SetLayer(legacyUILayer);

			CocUIUtility.SetDraggablePanel(card, drag);

            if (firstCard == null)
            {
                firstCard = card;
            }
        }

        // The grid is laid out after all cards exist, so their positions are set.
        m_TroopsGrid.Reposition();
        if (firstCard != null)
        {
			// The first card is selected automatically, except in tutorial mode.
			if(!TutRoot.sTutorialMode)
			{
            	OnSoldierCardSelected(firstCard);
			}
        }
        m_BattleStarAnimation.Init();
    }
    
    /// <summary>
    /// Asks for confirmation first; only a true result ends the battle.
    /// </summary>
    public void OnClickEnd()
    {
        EFGlobal.instance.dialogUI.InitComplex(
                                                new DialogUI.deResult(
                                                    OnConfirmCityBattleEnd),
                                                    COCLocalization.L.IBT_ENDBATTLE_DC_MESSAGE,
                                                    COCLocalization.L.IBT_ENDBATTLE_DC_TITLE
                                                    );
    }

    // ui control - bottom
    public void UpdateHPBar(float damagePercent)
    {
        // Defense loss is always subtracted from the starting HP. For example, with 600 of 1000
        // and a loss of 200, the fill is 0.4.
        CityHPCur = CityHPOrg - CityWarData.ConvertDamagePercent2DefenseLoss(damagePercent);
        HPBar.sliderValue = (float)CityHPCur / (float)CityHPMax;
        // Negative HP clamps the bar to 0, so the percentage text never goes below 0.
        if (HPBar.sliderValue < 0.0f)
            HPBar.sliderValue = 0.0f;
        mCurPercent = HPBar.sliderValue;
        cityPercent.text = string.Format("{0:F2}%", (float)mCurPercent * 100f);

        // Below 0.3 uses the brown sprite, below 0.5 the orange one, and otherwise blue. The 0.4
        // example above therefore shows orange.
        if (HPBar.sliderValue < 0.3f)
        {
            HPBar.foreground.gameObject.GetComponent<UISprite>().spriteName = "V2-ProgressBrown";
        }
        else if (HPBar.sliderValue < 0.5f)
        {
            HPBar.foreground.gameObject.GetComponent<UISprite>().spriteName = "V2-ProgressOrage";
        }
        else
        {
            HPBar.foreground.gameObject.GetComponent<UISprite>().spriteName = "V2-ProgressBlue";
        }
    }
}
