/*
 * Fills one defence battle log card from a BattleLogData and routes its buttons. Init writes the
 * enemy, result, loot and star fields and creates up to 14 soldier cards, choosing each sprite
 * name by id range. Replay compares the logged game version with the current one and with an
 * allowed-version list, and asks the player to confirm when neither matches. It then fades clouds
 * in and switches the game to replay when the fade ends. Revenge needs an army and warns before an
 * active shield is lost. Clicks and drags are forwarded to the owning panel by SendMessage.
 */
using UnityEngine;

public class BattleLogCardUI : InboxCardUI
{
    public UILabel  m_EnemyName;
    public UILabel  m_EnemyEmpireName;
    public UISprite m_EnemyEmpireBanner;
    public Transform    m_MenuIcon;
    public UILabel  m_EnemyEP;
    public UILabel  m_EnemyGotGold;
    public UILabel  m_EnemyGotFood;
    public UILabel  m_BattleResult;
    public UISprite m_BattleResultBackground;
    public UILabel  m_BattleTimeAgo;
    public UILabel  m_EPDelta;
    public GameObject m_BtnReplay;
    public GameObject m_BtnRevenge;
    public UIGrid   m_SoldierCardGrid;
    public SoldierCard_Camp m_SoldierCardPrefab;

    public GameObject mCannotReplay;
    public GameObject mCannotRevenge;

    public GameObject[] stars;
    public UILabel destroyPercent;
    public UISprite m_LogoIcon;

	EmpireAndRankUI mMessageReceiver;
    BattleLogData mData;

    public void Init(EmpireAndRankUI root, BattleLogData data)
    {
		mMessageReceiver = root;
        mData = data;

        m_EnemyName.text = data.EnemyName;
        // A null guild id means the enemy has no empire, so the empire name is cleared and the
        // banner hidden.
        if (data.EnemyGuildId == null)
        {
            m_EnemyEmpireName.text = string.Empty;
            m_EnemyEmpireBanner.gameObject.SetActive(false);
        }
        else
        {
            m_EnemyEmpireName.text = data.EnemyGuildName;
            m_EnemyEmpireBanner.gameObject.SetActive(true);
            m_EnemyEmpireBanner.spriteName = "ES" + data.EnemyGuildBannerId.ToString();
            m_EnemyEmpireBanner.MakePixelPerfect();
        }

        // Places the menu icon 10 units right of the rendered end of the enemy name, using the
        // label's scale times its relative width.
        Vector3 pos = m_MenuIcon.localPosition;
        Transform tr = m_EnemyName.cachedTransform;
        pos.x = tr.localPosition.x + tr.localScale.x * m_EnemyName.relativeSize.x + 10;
        m_MenuIcon.localPosition = pos;

        m_EnemyEP.text = data.EnemyReputationPoint.ToString();
        m_EnemyGotGold.text = data.EnemyGotGold.ToString();
        m_EnemyGotFood.text = data.EnemyGotFood.ToString();
        // A zero reputation change counts as a win, the same as a gain, for both the text and the
        // background tint.
        m_BattleResult.text = (data.ReputationPointDelta >= 0) ? COCLocalization.L.IET_DEFENSERESULTWIN : COCLocalization.L.IET_DEFENSERESULTDEFEAT;
        m_BattleResultBackground.color = (data.ReputationPointDelta >= 0) ? new Color(0.94f, 0.94f, 0.94f) : new Color(0.94f, 0.86f, 0.86f);
        long now = EFGlobal.ServerTimeStamp;
        // The seconds elapsed since the battle (server time minus the log's time stamp) are
        // formatted into the localized time-ago text.
        m_BattleTimeAgo.text = string.Format(COCLocalization.L.IET_BATTLETIMEAGO, EFUtility.ConvertToString((int)(now - data.TimeStamp)));
        m_EPDelta.text = data.ReputationPointDelta.ToString();

        m_BtnRevenge.SetActive(!data.IsRevenged);
        mCannotRevenge.SetActive(data.IsRevenged);

        m_BtnReplay.SetActive(true);
        mCannotReplay.SetActive(false);

        destroyPercent.text = data.DestroyPercent + "%";
        
        // index counts down once per star, so with Star 2 and three star objects the first two are
        // shown and the third is hidden.
        int index = data.Star;
        foreach (GameObject star in stars)
        {
            star.SetActive((index--) > 0);
        }
        
        Transform parent = m_SoldierCardGrid.transform;
        // At most 14 soldier cards are created, and army entries beyond that are not shown.
        int copyCount = Mathf.Min(14, data.EnemyArmy.Count);

        AvatarPredefinedData avatarData = EFUtility.GetAvatarPredefinedData();
        for (int i = 0; i != copyCount; ++i)
        {
            SoldierCard_Camp card = CocUIUtility.CreateInstance(m_SoldierCardPrefab, parent);
            
            ArmyData army = data.EnemyArmy[i];
            EZProtocol.EFObjectID id = (EZProtocol.EFObjectID)army.avatar_id;
            // Ids in the ranges 601..606 and 801..806 take their sprites from other sources:
            // the enum name without "HID_", or the temple icon. The small castle uses its level as
            // a banner index.
            if (id == EZProtocol.EFObjectID.BID_SmallCastle)
            {
                string spriteName = "ES" + army.level.ToString();
                card.Init(null, id, army.num, 0, spriteName);
            }
            else if ((int)id > (int)EZProtocol.EFObjectID.HID_Watchtower1 && (int)id < (int)EZProtocol.EFObjectID.HID_Barbarian2)
            {
                string spriteName = id.ToString().Replace("HID_", string.Empty);
                card.Init(null, id, army.num, 0, spriteName);
            }
            else if ((int)id > (int)EZProtocol.EFObjectID.BID_Temple_Barbarian && (int)id < (int)EZProtocol.EFObjectID.BID_Temple_Count)
            {
                card.Init(null, id, army.num, army.level, EFUtility.GetTemplePreData().GetData(id).iconName);
            }
            else
            {
                card.Init(null, id, army.num, army.level, avatarData.GetData(id).name);
            }
        }
        
        LogoData.Instance.SetLogoDataIcon(m_LogoIcon, data.EnemyLogoID);
        GetComponent<UIDragPanelContents>().draggablePanel = transform.parent.parent.GetComponent<UIDraggablePanel>();
    }

    /// <summary>
    /// Returns true when the logged version matches the current version in its first three dot
    /// parts, or when it appears in the replay version control list. A null logged version always
    /// yields false.
    /// </summary>
    bool CheckCanReplay()
    {
        // Check version
        string currentVersion = Config.Version;
        ReplayVersionControl data = EFUtility.GetReplayVersonControlData();
        
        if (mData.Version != null)
        {
            if (CompareSubversion(currentVersion, mData.Version)
                || (data != null && data.versions.Contains(mData.Version)))
            {
                return true;
            }
        }
        return false;
    }
    
    void OnReplayClick()
    {
        if (CheckCanReplay())
        {
            this.GoReplayHandle(true);
        }
        else
        {
            // The dialog passes the player's answer to GoReplayHandle, so a confirmed replay still
            // starts.
            EFGlobal.instance.dialogUI.InitComplex(new DialogUI.deResult(this.GoReplayHandle), COCLocalization.L.MSG_CannotReplayTips);
        }
    }
    
    void GoReplayHandle(bool ret)
    {
        if (ret)
        {
            CloudFadeUI.instance.FadeIn();
            // The delegate is set right after starting the fade; CloudFadeInEnd runs when the fade
            // animation ends.
            CloudFadeUI.instance.animEndDelegate = CloudFadeInEnd;
        }
    }
    
    void CloudFadeInEnd()
    {
        // The battle id and opponent name are stored on the player manager before switching to
        // replay, and the panel is then asked to close.
        XCPlayerManager.instance.battleData.BattleID = mData.BattleId;
        XCPlayerManager.instance.Opponent.SetNickName(mData.EnemyName);
        
        XCGameManager.instance.BuildToReplay();

        mMessageReceiver.SendMessage("OnCloseClick", SendMessageOptions.DontRequireReceiver);
    }
    
    void OnRevengeClick()
    {
        if (!EFCamera.instance.buildSceneManager.HasArmy)
        {
            EFGlobal.instance.popupTips.PushTipDefault(COCLocalization.L.SCM_NOARMY);
            return;
        }
        
        // Attacking while the shield time is still ahead of server time would drop the shield. The
        // player confirms first, and OnClickRevenageContinue attacks only on a yes.
        if (XCPlayerManager.instance.Player.GetShieldTime() > EFGlobal.ServerTimeStamp)
        {
            EFGlobal.instance.dialogUI.InitComplex(OnClickRevenageContinue, COCLocalization.L.GetString("WM_LOSTSHIELD"), COCLocalization.L.GetString("WM_SHIELDACTIVE"));
            return;
        }
        else
        {
            EFGameManager.instance.AttackPlayerWithID(mData.EnemyId, mData.BattleId);
        }
    }
    
    void OnClickRevenageContinue(bool ret)
    {
        if (ret)
        {
            EFGameManager.instance.AttackPlayerWithID(mData.EnemyId, mData.BattleId);
        }
    }

    void OnClick()
    {
		// Stores the card's world position for the popup before asking the panel to show it for
		// this log.
		EmpirePopupUI.sClickPosition = transform.position;
        mMessageReceiver.SendMessage("OnShowPopup", mData);
    }

    void OnDrag()
    {
        mMessageReceiver.SendMessage("HidePopup", SendMessageOptions.DontRequireReceiver);
    }
	
	// 比对子版本
    bool CompareSubversion(string current, string logged)
    {
        string[] currentParts = current.Split('.');
        string[] loggedParts = logged.Split('.');
        if (currentParts.Length < 3 || loggedParts.Length < 3)
        {
            return false;
        }
        for (int i = 0; i < 3; i ++)
        {
            if (currentParts[i] != loggedParts[i])
            {
                return false;
            }
        }
        return true;
    }
}
