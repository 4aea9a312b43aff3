/*
 * Runs the battle HUD for three cases, chosen in OnEnable: a recorded replay, a local
 * single-player battle, or an online battle. The online case subscribes to EFGameManager's start,
 * timeout and search delegates. Both Init overloads share InternalInit, which resets the labels,
 * grays the stars and builds one troop card per entry in the scene's military. Star progress flows
 * from UpdateOverallDamageStars through PlayStarAnimation into BattleStarAnimation, which reports
 * back through StarAnimationEnd. After a timeout, LateUpdate waits for the pending star animations
 * plus kEndbattleCountdown seconds, then OnBattleEnd opens the results and deactivates this
 * object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleUI : MonoBehaviour {
    public UILabel m_EnemyLevel;
    public UILabel m_EnemyName;

    public UILabel m_OverallDamagePercent;
    public UISprite[] m_OverallDamageStars;

    public UIGrid m_TroopsGrid;
    public GameObject m_Selection;
    public Vector3 m_SelectionOffset;
    public SoldierCard_Camp m_SoldierCardPrefab;
    public float m_UpdateInterval;
    protected float mLastUpdateTime;
    protected bool mBattleStarted;
    protected bool mBattleEnded;
    const float kEndbattleCountdown = 1.0f;
    /// <summary>
    /// Seconds still to wait after the battle has ended and all star animations are done; it is
    /// reset to kEndbattleCountdown in InternalInit.
    /// </summary>
    protected float mEndbattleCountdown;

    protected Transform mTroopsGridTransform;

    public BattleStarAnimation m_BattleStarAnimation;
    protected Transform mSelectionTransform;
    protected Vector3 mSelectionOffset;
    protected SoldierCard_Camp _selected;
    /// <summary>
    /// Star animations accepted by BattleStarAnimation but not yet reported back. The end of battle
    /// waits while this is above zero.
    /// </summary>
    protected int mPlayingStarAnimationCount;

    public UILabel m_EnemyGold;
    public UILabel m_EnemyFood;

    public UILabel m_PointVictory;
    public UILabel m_PointDefeat;
    public UILabel m_FindNextCostText;
    public GameObject m_FindNextButton;
    public UILabel m_BattleRemainTimeText;
    public UILabel m_BattleRemainPrefix;

    public GameObject m_NormalAndSingleBattleElements;
    public GameObject m_NormalBattleElements;
    public GameObject m_EmpireChallengeElements;
    public GameObject m_HandHintElements;
    public GameObject m_BattleStartElements;
    public Transform m_CooldownElements;

    public EmpireChallengeResourceBar[] m_EmpireChallengeResourceBars;
    public UISprite m_EmpireChallengeEnemyResourceIcon;
    public UILabel m_EmpireChallengeEnemyResourceValue;

    protected bool mIsLocalBattle;
    // Shown as the replay screen (XCGameManager.ReplayUI): the recorded fight plays by itself.
    protected bool mIsReplay;
    protected EmpireChallengeResourceBar mCurrentEmpireChallengeResourceBar;
    /// <summary>
    /// Gold and food the player held when a local battle began. They are passed to the results
    /// screen.
    /// </summary>
    protected int mEmpireChallengeRobbedValue;

    protected int mSinglePlayStartGold;
    protected int mSinglePlayStartFood;
	
    //Empire
    public GameObject EmpireInfo;
    public UILabel EmpireName;
    public UISprite EmpireBanner;
    
    public UISprite logoIcon;


    /// <summary>
    /// Local battle layout: there is no countdown and no find-next button, and the normal-battle
    /// and challenge elements stay hidden.
    /// </summary>
    public void Init(int enemyLevel, string enemyName, int enemyGold, int enemyFood) {
        InternalInit(enemyLevel, enemyName);
        UpdateEnemyResource(enemyGold, enemyFood);
        // ui layout setting
        m_BattleRemainPrefix.gameObject.SetActive(false);
        m_BattleRemainTimeText.gameObject.SetActive(false);
        m_FindNextButton.SetActive(false);

        m_NormalAndSingleBattleElements.SetActive(true);
        m_NormalBattleElements.SetActive(false);
        m_EmpireChallengeElements.SetActive(false);
        foreach (var each in m_EmpireChallengeResourceBars) {
            each.gameObject.SetActive(false);
        }
        var opponent = XCPlayerManager.instance.Opponent;
        if (opponent.GuildInfo.HasGuild) {
            EmpireInfo.gameObject.SetActive(true);
            EmpireName.text = opponent.GuildInfo.GuildName;
            EmpireBanner.spriteName = "ES" + opponent.GuildInfo.BannerId;
        } else {
            EmpireInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Online battle layout: it shows the victory and defeat points and a countdown whose prefix
    /// reads "starts in" until OnBattleStart switches it to "ends in".
    /// </summary>
    public void Init(int enemyLevel, string enemyName, int enemyGold, int enemyFood, int pointVictory, int pointDefeat) {
        InternalInit(enemyLevel, enemyName);
        UpdateEnemyResource(enemyGold, enemyFood);
        m_PointVictory.text = pointVictory.ToString();
        m_PointDefeat.text = pointDefeat.ToString();

        m_BattleRemainPrefix.text = COCLocalization.L.IBT_BATTLESTARTSIN + ":";
        m_BattleRemainPrefix.gameObject.SetActive(true);
        m_BattleRemainTimeText.text = string.Empty;
        m_BattleRemainTimeText.gameObject.SetActive(true);
        // The match cost comes from the player's town center level. The button appears only for a
        // normal battle.
        m_FindNextCostText.text = EFUtility.GetMatchCost(XCPlayerManager.instance.Player.GetTownCenterLevel()).ToString();
        m_FindNextButton.SetActive(EFGameManager.instance.battleType == EFGameManager.BattleType.NormalBattle);

        m_NormalAndSingleBattleElements.SetActive(true);
        m_NormalBattleElements.SetActive(true);
        m_EmpireChallengeElements.SetActive(false);
        foreach (var each in m_EmpireChallengeResourceBars) {
            each.gameObject.SetActive(false);
        }
        var opponent = XCPlayerManager.instance.Opponent;
        if (opponent.GuildInfo.HasGuild) {
            EmpireInfo.gameObject.SetActive(true);
            EmpireName.text = opponent.GuildInfo.GuildName;
            EmpireBanner.spriteName = "ES" + opponent.GuildInfo.BannerId;
        } else {
            EmpireInfo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shared setup for both Init overloads. It must run before LateUpdate, OnBattleEnd or card
    /// selection, which all use the transforms and flags set here.
    /// </summary>
    void InternalInit(int enemyLevel, string enemyName) {
        m_EnemyLevel.text = enemyLevel.ToString();
        m_EnemyName.text = enemyName;

        m_OverallDamagePercent.text = "0%";
        for (int i = 0; i != m_OverallDamageStars.Length; ++i) {
            m_OverallDamageStars[i].grayScale = 1;
        }

        mTroopsGridTransform = m_TroopsGrid.transform;
        m_Selection.SetActive(false);
        mSelectionTransform = m_Selection.transform;
        // Card positions are relative to the grid, so the grid's own offset is added once here and
        // reused by OnSoldierCardSelected.
        mSelectionOffset = m_SelectionOffset + mTroopsGridTransform.localPosition;
        m_HandHintElements.SetActive(true);
        m_BattleStartElements.SetActive(false);
        // The cooldown group sits at -40 before the battle starts and is moved to -127 by
        // OnBattleStart.
        m_CooldownElements.localPosition = new Vector3(0, -40, 0);

        var avatarPre = EFUtility.GetAvatarPredefinedData();

        var battleSceneManager = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        var player = XCPlayerManager.instance.Player;

        int layer = LayerMask.NameToLayer("LegacyUI");
        SoldierCard_Camp firstSoldierCard = null;
        var draggablePanel = mTroopsGridTransform.parent.GetComponent<UIDraggablePanel>();
        // Each military entry gets a card, and its label source depends on the id kind. An avatar
        // uses its predefined name and the player's soldier level. A hero uses its id text with
        // "HID_" removed, so "HID_X" becomes "X". The small castle uses the player's banner sprite
        // with a fixed count of 1. Anything else uses the temple data icon name.
        foreach (var kvp in battleSceneManager.military) {
            var card = CocUIUtility.CreateInstance<SoldierCard_Camp>(m_SoldierCardPrefab, mTroopsGridTransform);
            var id = kvp.Key;
            if (EFUtility.IsAvatar(id)) {
                var data = avatarPre.GetData(id);
                card.Init(this, id, (int)kvp.Value, player.GetSoldierLevel(id), data.name);
            } else if (EFUtility.IsHero(id)) {
                var name = id.ToString().Replace("HID_", string.Empty);
                card.Init(this, id, (int)kvp.Value, 0, name);
            } else if (id == EFObjectID.BID_SmallCastle) {
                var name = "ES" + XCPlayerManager.instance.Player.GuildInfo.BannerId;
                card.Init(this, id, 1, 0, name);
            } else {
                var name = EFUtility.GetTemplePreData().GetData(id).iconName;
                card.Init(this, id, (int)kvp.Value, 0, name);
            }
            card.SetLayer(layer);
            card.SetDraggablePanel(draggablePanel);
            if (firstSoldierCard == null) {
                firstSoldierCard = card;
            }
        }
        m_TroopsGrid.Reposition();
        // Any exception from ResetPosition is swallowed, so the rest of the setup still runs.
        try {
            draggablePanel.ResetPosition();
        } catch {
        }

        mBattleStarted = false;
        mBattleEnded = false;
        mEndbattleCountdown = kEndbattleCountdown;
        mPlayingStarAnimationCount = 0;
        // The first card is preselected outside tutorial mode, which also asks XCGameManager to
        // create its avatar.
        if (firstSoldierCard != null && !TutRoot.sTutorialMode) {
            OnSoldierCardSelected(firstSoldierCard);
        }
        m_BattleStarAnimation.Init();
		
		var targetPlayerData = XCPlayerManager.instance.Opponent;
        LogoData.Instance.SetLogoDataIcon(logoIcon, targetPlayerData.CurLogo);

    }



    void OnEnable() {
        if (XCGameManager.instance.currentMode == GameMode.MODE_Replay) {
            InitReplay();
            return;
        }
        mIsReplay = false;
        EFGameManager battleManager = EFGameManager.instance;
        PlayerData player = XCPlayerManager.instance.Player;
        PlayerData opponent = XCPlayerManager.instance.Opponent;
        XCBattleSceneManager battleSceneManager = EFCamera.instance.activeSceneManager as XCBattleSceneManager;

        if (battleManager.battleType == EFGameManager.BattleType.LocalBattle) {
            mIsLocalBattle = true;

            // Subscribe to the start event only; a local battle has no timeout or opponent search
            // hooks.
            if (battleManager.realBattleStart != null) {
                battleManager.realBattleStart += OnBattleStart;
            } else {
                battleManager.realBattleStart = OnBattleStart;
            }

            int rebirth, star;
            rebirth = RuntimeSingle.Unpack((int)battleManager.single, out star);
            // The enemy level for a local battle is derived from the unpacked rebirth and star
            // values. For example, rebirth 0 and star 2 give 0 + 1 + 2 × 5 = 11, and rebirth 1 and
            // star 2 give 3 + 1 + 2 × 7 = 18.
            Init(3 * rebirth + 1 + star * (2 * rebirth + 5),
                opponent.GetNickName(),
                battleSceneManager.canRobGoldCount,
                battleSceneManager.canRobFoodCount);

            mSinglePlayStartGold = player.GetGold();
            mSinglePlayStartFood = player.GetFood();
        } else {
            mIsLocalBattle = false;

            if (EFGameManager.instance.realBattleStart != null) {
                EFGameManager.instance.realBattleStart += OnBattleStart;
            } else {
                EFGameManager.instance.realBattleStart = OnBattleStart;
            }
            if (EFGameManager.instance.realBattleTimeEnd != null) {
                EFGameManager.instance.realBattleTimeEnd += OnBattleTimeout;
            } else {
                EFGameManager.instance.realBattleTimeEnd = OnBattleTimeout;
            }
            // Removing the handler before adding it keeps a single copy across repeated enables,
            // since OnDisable does not remove this one.
            if (EFGameManager.instance.searchOpponentComplete != null) {
                EFGameManager.instance.searchOpponentComplete -= OnSearchOpponentComplete;
                EFGameManager.instance.searchOpponentComplete += OnSearchOpponentComplete;
            } else {
                EFGameManager.instance.searchOpponentComplete = OnSearchOpponentComplete;
            }
            // The three-star and zero-star attack points fill the victory and defeat labels.
            Init(EFUtility.PlayerExp2Level(opponent.GetExp()),
                opponent.GetNickName(),
                battleSceneManager.canRobGoldCount,
                battleSceneManager.canRobFoodCount,
                XCPlayerManager.instance.battleData.AttackPoints[(int)BattleDef.eStar.Three],
                XCPlayerManager.instance.battleData.AttackPoints[(int)BattleDef.eStar.Zero]);
        }
    }

    /// <summary>
    /// The replay screen: the attacker's name, the defender's resources, the stars and damage as
    /// the recorded fight makes them and the time left of the recording; there are no troops to
    /// drop. The end of the replay (or its return button) takes the player home.
    /// </summary>
    void InitReplay() {
        mIsReplay = true;
        mIsLocalBattle = false;
        PlayerData opponent = XCPlayerManager.instance.Opponent;
        m_EnemyLevel.text = EFUtility.PlayerExp2Level(opponent.GetExp()).ToString();
        m_EnemyName.text = opponent.GetNickName();
        UpdateEnemyResource(opponent.GetGold(), opponent.GetFood());
        m_OverallDamagePercent.text = "0%";
        for (int i = 0; i != m_OverallDamageStars.Length; ++i) {
            m_OverallDamageStars[i].grayScale = 1;
        }
        m_BattleStarAnimation.Init();
        mPlayingStarAnimationCount = 0;
        // The replay counts as already started. Its countdown text comes from OnReplayUpdate
        // instead of LateUpdate.
        mBattleStarted = true;
        mBattleEnded = false;
        m_BattleRemainPrefix.text = COCLocalization.L.IBT_BATTLEENDSIN + ":";
        m_BattleRemainPrefix.gameObject.SetActive(true);
        m_BattleRemainTimeText.text = string.Empty;
        m_BattleRemainTimeText.gameObject.SetActive(true);
        m_FindNextButton.SetActive(false);
        m_HandHintElements.SetActive(false);
        m_NormalAndSingleBattleElements.SetActive(true);
        m_NormalBattleElements.SetActive(false);
        m_EmpireChallengeElements.SetActive(false);
        EmpireInfo.gameObject.SetActive(opponent.GuildInfo.HasGuild);
        if (opponent.GuildInfo.HasGuild) {
            EmpireName.text = opponent.GuildInfo.GuildName;
            EmpireBanner.spriteName = "ES" + opponent.GuildInfo.BannerId;
        }
        // Plain assignment replaces any earlier replay handlers. OnDisable and OnReplayComplete
        // clear them again.
        XCReplayManager.instance.replayUpdate = OnReplayUpdate;
        XCReplayManager.instance.replayComplete = OnReplayComplete;
    }

    void OnReplayUpdate(int leftTime) {
        m_BattleRemainTimeText.text = EFUtility.ConvertToString(leftTime);
    }

    /// <summary>
    /// The replay is over or left (XCReplayManager.OnClickReplayReturn): home behind the cloud.
    /// </summary>
    void OnReplayComplete() {
        // The handlers are cleared first, so no further replay callbacks reach this screen during
        // the cloud fade.
        XCReplayManager.instance.replayUpdate = null;
        XCReplayManager.instance.replayComplete = null;
        CloudFadeUI.instance.FadeIn();
        CloudFadeUI.instance.animEndDelegate = CloudFadeInEnd_ReplayEnd;
    }

    void CloudFadeInEnd_ReplayEnd() {
        XCGameManager.instance.ReplayToBuild(true);
    }

    /// <summary>
    /// Runs on every deactivation, including the one at the end of OnBattleEnd. It removes the
    /// troop cards and the start and timeout handlers, and it shows the common UI again.
    /// </summary>
    public void OnDisable() {
        if (mIsReplay) {
            XCReplayManager.instance.replayUpdate = null;
            XCReplayManager.instance.replayComplete = null;
        }
        Utility.ClearChildren(mTroopsGridTransform);
        EFGameManager battleManager = EFGameManager.instance;
        if (battleManager.realBattleStart != null) {
            battleManager.realBattleStart -= OnBattleStart;
        }
        if (battleManager.realBattleTimeEnd != null) {
            battleManager.realBattleTimeEnd -= OnBattleTimeout;
        }

        XCGameManager.instance.commomUI.gameObject.SetActive(true);
    }
	
    public void LateUpdate() {
        float time = Time.time;
        // Online countdown text refreshes at most once per m_UpdateInterval. Before the start it
        // shows the wait countdown; afterwards it shows the battle countdown.
        if (!mIsLocalBattle && !mIsReplay && time - mLastUpdateTime >= m_UpdateInterval) {
            mLastUpdateTime = time;
            if (mBattleStarted) {
                m_BattleRemainTimeText.text = EFUtility.ConvertToString((int)EFGameManager.instance.GetBattleCountDownTime());
            } else {
                m_BattleRemainTimeText.text = EFUtility.ConvertToString((int)EFGameManager.instance.GetWaitCountDownTime());
            }
        }
        // The end of battle is held back until every star animation has reported, then one more
        // kEndbattleCountdown second passes. Because the countdown drops to zero or below,
        // OnBattleEnd fires once.
        if (mBattleEnded && mEndbattleCountdown > 0.0f && mPlayingStarAnimationCount == 0) {
            mEndbattleCountdown -= Time.deltaTime;
            if (mEndbattleCountdown <= 0.0f) {
                OnBattleEnd();
            }
        }
    }

    #region Controlling
    public void UpdateEnemyResource(int gold, int food) {
        m_EnemyGold.text = gold.ToString();
        m_EnemyFood.text = food.ToString();
    }

    public void UpdateEnemyGold(int enemyGold) {
        m_EnemyGold.text = enemyGold.ToString();
    }

    public void UpdateEnemyFood(int enemyFood) {
        m_EnemyFood.text = enemyFood.ToString();
    }
    public void UpdateBattleRemainTime(string remain) {
        m_BattleRemainTimeText.text = remain;
    }

    public void UpdateBattleRemainPrefix(string prefix) {
        m_BattleRemainPrefix.text = prefix;
    }

    public void UpdateOverallDamagePercent(int percent) {
        m_OverallDamagePercent.text = percent + "%";
    }

    /// <summary>
    /// This asks for stars 0 through count − 1, capped at the number of star sprites.
    /// BattleStarAnimation refuses stars already played or queued, so repeating the same count has
    /// no effect.
    /// </summary>
    public void UpdateOverallDamageStars(int count) {
        for (int i = 0, n = Mathf.Min(m_OverallDamageStars.Length, count); i < n; ++i) {
            PlayStarAnimation(i);
        }
    }

    public void HideFindNextButton() {
        m_FindNextButton.SetActive(false);
    }
    /// <summary>
    /// Called through realBattleStart. It hides the pre-battle hint and find-next button and shows
    /// the in-battle elements.
    /// </summary>
    public void OnBattleStart() {
        m_BattleRemainPrefix.text = COCLocalization.L.IBT_BATTLEENDSIN + ":";
        HideFindNextButton();
        mBattleStarted = true;
        m_HandHintElements.SetActive(false);
        m_BattleStartElements.SetActive(true);
        m_CooldownElements.localPosition = new Vector3(0, -127, 0);
    }

    public void OnBattleTimeout() {
        ReadyEndBattle();
    }

    /// <summary>
    /// Only marks the end; LateUpdate does the rest once star animations and the countdown finish.
    /// </summary>
    private void ReadyEndBattle() {
        if (!mBattleEnded) {
            mBattleEnded = true;
        }
    }

    /// <summary>
    /// Builds the results and closes the HUD. For a local battle the scene's EndBattle runs first.
    /// The battle is then ended by type and ResultUI is initialised with the cards that survive the
    /// reconciliation below.
    /// </summary>
    void OnBattleEnd() {
        XCBattleSceneManager battleSceneManager = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        if (mIsLocalBattle) {
            battleSceneManager.EndBattle();
        }

        var battleManager = EFGameManager.instance;
        var resultUI = ResultUI.instance;
        var player = XCPlayerManager.instance.Player;
        Transform troopsTransform = mTroopsGridTransform;
        int soldierCount = troopsTransform.childCount;
        WorseDictionary<EFObjectID, WorseInt> troopsCount = battleSceneManager.consume;
        var troops = new List<SoldierCard_Camp>(soldierCount);
        // Each card whose id appears in the scene's consume table is updated with that count and
        // kept for the results. Cards not in the table are destroyed. Destroy is deferred to the
        // end of the frame, so childCount and GetChild stay valid during the loop.
        for (int i = 0; i < soldierCount; ++i) {
            Transform trans = troopsTransform.GetChild(i);
            SoldierCard_Camp card = trans.GetComponent<SoldierCard_Camp>();
            WorseInt count;
            if (troopsCount.TryGetValue(card.Id, out count)) {
                card.UpdateCount((int)count);
                troops.Add(card);
            } else {
                Destroy(card.gameObject);
            }
        }
        switch (battleManager.battleType) {
            case EFGameManager.BattleType.LocalBattle:
                battleManager.SetSingleLevelData(battleSceneManager.star);
                // For a local battle the gold, food, gem and achievement flags are turned off. The
                // results get the starting resources instead of an achievement point value.
                player.NeedUpdateGold = false;
                player.NeedUpdateFood = false;
                player.NeedUpdateGem = false;
                player.NeedUpdateAcheivePoint = false;
                battleManager.EndBattle();
                resultUI.Init(battleSceneManager.star > 0 ? COCLocalization.L.IRT_VICTORY : COCLocalization.L.IRT_DEFEAT,
                    battleSceneManager.overallDamageRatio,
                    battleSceneManager.star,
                    battleSceneManager.goldPlundered,
                    battleSceneManager.foodPlundered,
                    mSinglePlayStartGold,
                    mSinglePlayStartFood,
                    troops.ToArray());
                break;
            case EFGameManager.BattleType.ChallengeBattle:
                EFGameManager.instance.EndChallengeBattle(battleSceneManager.star);
                // A challenge battle counts as a victory only with more than one star; the other
                // types need at least one.
                resultUI.Init(battleSceneManager.star > 1 ? COCLocalization.L.IRT_VICTORY : COCLocalization.L.IRT_DEFEAT,
                    battleSceneManager.overallDamageRatio,
                    battleSceneManager.star,
                    battleSceneManager.goldPlundered,
                    battleSceneManager.foodPlundered,
                    battleSceneManager.CalcAcheivementPoint(),
                    troops.ToArray());
                break;
            default:
                // normal battle here
                battleManager.EndBattle();
                resultUI.Init(battleSceneManager.star > 0 ? COCLocalization.L.IRT_VICTORY : COCLocalization.L.IRT_DEFEAT,
                    battleSceneManager.overallDamageRatio,
                    battleSceneManager.star,
                    battleSceneManager.goldPlundered,
                    battleSceneManager.foodPlundered,
                    battleSceneManager.CalcAcheivementPoint(),
                    troops.ToArray());
                break;
        }
        // Hiding this object triggers OnDisable, which clears the cards and unsubscribes.
        gameObject.SetActive(false);
    }

    void OnSearchOpponentComplete() {
        // init when enable
    }

    public void OnSoldierCardSelected(SoldierCard_Camp card) {
        m_Selection.SetActive(true);
        // The selection marker is placed over the card, shifted by the precomputed grid offset.
        mSelectionTransform.localPosition = card.transform.localPosition + mSelectionOffset;
        _selected = card;
        XCGameManager.instance.CreateAvatar(card.Id);
    }

    /// <summary>
    /// Runs when a card runs out. It acts only if auto-select is enabled in the saved config and
    /// the empty card is the selected one. It releases the current touch, then searches forward
    /// from the card and wraps around. For example, with 5 cards and the empty one at index 2, it
    /// tries 3, 4, 0, 1. If none has troops left, the selection stays where it was.
    /// </summary>
    internal void OnSoldierCardEmpty(SoldierCard_Camp card) {        
        if (!XCSaveDataManager.instance.configData.autoSelectNextSoldier) {
            return;
        }
        if (card != _selected) {
            return;
        }
        var battleSceneManager = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        battleSceneManager.OnRelease();
        EFCamera.instance.ResetTouches();
        var military = battleSceneManager.military;
        int n = mTroopsGridTransform.childCount;
        int current = card.transform.GetSiblingIndex();
        for (int i = current + 1; i < n; ++i) {
            if (SelectCardAtIndex(i, military)) {
                return;
            }
        }
        for (int i = 0; i < current; i++) {
            if (SelectCardAtIndex(i, military)) {
                return;
            }
        }
    }

    /// <summary>
    /// Selects the card at index i only if the military still holds more than zero of its id.
    /// </summary>
    private bool SelectCardAtIndex(int i, WorseDictionary<EFObjectID, WorseInt> military) {
        var item = mTroopsGridTransform.GetChild(i).GetComponent<SoldierCard_Camp>();
        WorseInt count;
        if (military.TryGetValue(item.Id, out count) && (int)count > 0) {
            OnSoldierCardSelected(item);
            return true;
        }
        return false;
    }

    public void OnFindNextClick() {
        if (TutRoot.sTutorialMode) { return; }
        EFCamera.instance.activeSceneManager.FindOpponent();
    }

    public void OnBattleEndClick() {
        if (TutRoot.sTutorialMode) { return; }
        // Once the battle has started, or in a local battle, leaving needs confirmation through
        // OnEndBattleConfirm.
        if (mBattleStarted || mIsLocalBattle) {
            EFGlobal.instance.dialogUI.InitComplex(OnEndBattleConfirm, COCLocalization.L.IBT_ENDBATTLE_DC_MESSAGE, COCLocalization.L.IBT_ENDBATTLE_DC_TITLE);
        } else {
            // Before an online battle starts, the player leaves directly: the cloud fades in, the
            // battle is ended by type, and the game returns to the base when the fade completes.
            var battleSceneManager = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
            CloudFadeUI.instance.FadeIn();
            CloudFadeUI.instance.animEndDelegate = CloudFadeInEnd_BattleEnd;
            if (EFGameManager.instance.battleType == EFGameManager.BattleType.ChallengeBattle) {
                EFGameManager.instance.EndChallengeBattle(battleSceneManager.star);
            } else {
                EFGameManager.instance.EndBattle();
            }
        }
    }

    void CloudFadeInEnd_BattleEnd() {
        XCGameManager.instance.BattleToBuild();
    }

    /// <summary>
    /// Only the selected card's count is refreshed; other cards are left as they are.
    /// </summary>
    public void OnCreateSoldier(EFObjectID id, int count) {
        if (_selected != null && _selected.Id == id) {
            _selected.UpdateCount(count);
        }
    }

    public void OnEndBattleConfirm(bool result) {
        // Skipped when the battle already ended, so results are not opened twice.
        if (result && !mBattleEnded) {
            OnBattleEnd();
        }
    }

    /// <summary>
    /// Only star animations that BattleStarAnimation accepts are counted; the count drops again in
    /// StarAnimationEnd.
    /// </summary>
    void PlayStarAnimation(int whichStar) {
        if (m_BattleStarAnimation.Play(whichStar)) {
            ++mPlayingStarAnimationCount;
        }
    }

    /// <summary>
    /// Called by BattleStarAnimation when a star's zoom finishes. A grayScale of 0 shows the star
    /// in colour, reversing the gray set by InternalInit.
    /// </summary>
    public void StarAnimationEnd(int whichStar) {
        --mPlayingStarAnimationCount;
        m_OverallDamageStars[whichStar].grayScale = 0.0f;
    }
    #endregion
}
