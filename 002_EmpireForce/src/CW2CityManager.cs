/*
 * Drives the city-war map screen: it builds one map node per city of the current world, draws the
 * links between them, moves the player's avatar along server-approved paths and shows the
 * countdowns, HP and status of the local player. Init and PreInit set the screen up, then Update
 * animates the walk leg by leg while LateUpdate polls the battle state of the current city and
 * refreshes the countdown once a second. Every server request is sent by constructing an
 * EmpireForce event object with a callback, and the callbacks move mLocalAvaterStatus between its
 * states. Player position, path and HP live in CityWar2Data.Instance.mPlayerData, which this class
 * reads and writes directly. Init must run Load before anything that calls GetCityData, because
 * lookups return null while mCities is empty.
 */
#define SCRIPT_DEBUGGER

using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CW2CityManager : MonoBehaviour
{
    /// <summary>
    /// Set to RequestData while a move request is waiting for the server, and back to Normal in its
    /// callback.
    /// </summary>
    public enum LockStatus {
        Normal,
        RequestData,
    }

    /// <summary>
    /// State of the local player on the map; the countdown text, HP recovery, city polling and the
    /// leave button all branch on it.
    /// </summary>
    public enum LocalAvaterStatus {
        Idle,
        Move,
        Choice,
        BeAttack,
        FightWaiting,
        Fight
    }


    //--prefab
    public CW2City m_PrefabCity;
    public Transform m_RootCity;
    
    public UISprite m_PrefabConnect;
    public Transform m_RootConnect;
    /// <summary>
    /// Read only by code that uses this manager, such as CW2City.
    /// </summary>
    public float m_ConnectWidth;

    public CW2CityOperationManager m_PrefabOperation;
    public Transform m_RootOperation;

    //--UI
    public UITexture m_TexMap;
    public UITexture m_TexCityMap;
    public BubbleUpEffect m_PrefabBubbleUpEffect;

    public Transform m_CityWarPanel;
    public CW2MiniMap m_MiniMapPanel;
    public CW2BattleSelect m_BattleSelect;
    public CW2Button btnLeftBattle;
    public UILabel m_LblCountdownWar;
    public UILabel m_LblCountdownBattle;
    public UISprite m_ForceLogo;
    public CW2PlayerInfo m_PlayerInfo;
    public GameObject m_PropRoot;
    public CW2FightInfo m_FightInfo;
    public CW2WaitInfo m_WaitInfo;

    public CW2UIPopup m_PopupCountdown;
    public CW2UIPopup m_PopupWarLog;

    public GameObject cityWarFrontLevelD;
    public GameObject cityWarFrontLevelU;
    public GameObject cityWarSelect;
    public GameObject flagPart;
    public GameObject emptyPart;
    public GameObject AvaterObject;
    public UISprite sprAvater;
    public UISprite sprForceLogo;

    public float mapScale;
    public GameObject cloud;
    public GameObject unionForceObject;
    public UISprite unionForceID;

    //--Datas
    private CW2City[] mCities;
    /// <summary>
    /// One link sprite per pair of connected cities, keyed by an unordered id pair so a link is
    /// found from either end.
    /// </summary>
    private Dictionary<ConnectPath, UISprite> mConnectionPath = new Dictionary<ConnectPath, UISprite>();

    private CW2City mSelectedCity;

    private float mLastUpdateStatusTime;
    /// <summary>
    /// Time.time of the last city status request; setting it to 0 makes LateUpdate ask again on its
    /// next pass.
    /// </summary>
    public float mLastUpdateChoiceTime;
    /// <summary>
    /// Chat camera depth saved in OnEnable so OnDisable can put it back.
    /// </summary>
    float _chatCameraDepth;
    /// <summary>
    /// Countdown for the leave button, lowered by one on each once-a-second status tick while in
    /// Choice; a negative value means the button is enabled.
    /// </summary>
    private float mLeftBattleTime;
    /// <summary>
    /// Seconds spent on the current walk leg; Update recomputes it each frame from mLastWalkTime.
    /// </summary>
    private float curMoveTime;

    public LocalAvaterStatus mLocalAvaterStatus;
    public LockStatus mLockStatus;


    /// <summary>
    /// Unordered pair of city ids: the constructor stores the smaller id first, so (7, 3) and (3,
    /// 7) become equal keys.
    /// </summary>
    private struct ConnectPath
    {
        private int id1;
        private int id2;
        public ConnectPath(int id1, int id2)
        {
            if (id1 > id2)
            {
                this.id1 = id2;
                this.id2 = id1;
            }
            else
            {
                this.id1 = id1;
                this.id2 = id2;
            }
        }
        /// <summary>
        /// XOR is symmetric and ignores the order of the pair; for example 3 ^ 7 = 4 for both
        /// directions.
        /// </summary>
        public override int GetHashCode()
        {
            return id1 ^ id2;
        }
        public override bool Equals(object obj)
        {
            ConnectPath other = (ConnectPath)obj;
            return this.id1 == other.id1 && this.id2 == other.id2;
        }
    }

    /// <summary>
    /// True when a link sprite was already recorded for this pair in either order.
    /// </summary>
    internal bool HasPathUI(int id1, int id2)
    {
        return mConnectionPath.ContainsKey(new ConnectPath(id1, id2));
    }

    internal void AddPathUI(int id1, int id2, UISprite ui)
    {
        // Dictionary.Add throws when the pair is already present, so callers check HasPathUI
        // first.
        mConnectionPath.Add(new ConnectPath(id1, id2), ui);
    }

    //--select
    public void SelectCity(CW2City city)
    {
        // Clicking the selected city again deselects it and closes its operation panel instead of
        // reopening it.
        if (mSelectedCity != null)
        {
            mSelectedCity.OnUnselected();
            if (mSelectedCity == city)
            {
                mSelectedCity = null;
                m_PropRoot.SetActive(false);
                CW2CityOperationManager.CloseAll();
                return;
            }
        }
        // A different city replaces the selection: the old one has already had OnUnselected called
        // above, then the new one gets its operation panel.
        if (city != null)
        {
            CW2CityOperationManager.OpenOrCreate(city, m_PrefabOperation, m_RootOperation);
            mSelectedCity = city;
            mSelectedCity.OnSelected();
        }
        else
        {
            mSelectedCity = null;
            m_PropRoot.SetActive(false);
            CW2CityOperationManager.CloseAll();
        }
    }

    /// <summary>
    /// Shows the wait panel or the fight panel depending on the runtime type of data; null hides
    /// both by hiding their shared root.
    /// </summary>
    public void SelectPlayer(object data)
    {
        if (data != null)
        {
            if (data is BattleWaitData)
            {
                m_WaitInfo.Init(data as BattleWaitData);
                m_WaitInfo.gameObject.SetActive(true);
                m_FightInfo.gameObject.SetActive(false);
            }
            else if (data is BattleFightData)
            {
                m_FightInfo.Init(data as BattleFightData);
                m_WaitInfo.gameObject.SetActive(false);
                m_FightInfo.gameObject.SetActive(true);
            }

            // Any other non-null type still shows the root, with whichever panel was active
            // before.
            m_PropRoot.SetActive(true);
        }
        else
        {
            m_PropRoot.SetActive(false);
        }
    }

    /// <summary>
    /// The screen is torn down only after the cloud has fully faded in, so the swap is hidden
    /// behind it.
    /// </summary>
    private void OnReturnClick()
    {
        CityWar2Data.CityWarUIOpenState = 2;
        CloudFadeUI.instance.animEndDelegate = OnCloudFadedIn_Return;
        CloudFadeUI.instance.FadeIn();
    }

    private void OnCloudFadedIn_Return()
    {
        // Clears the delegate so later fades do not call this handler again.
        CloudFadeUI.instance.animEndDelegate = null;

        // Each texture is detached from its widget before Resources.UnloadAsset so the widget no
        // longer refers to the unloaded asset.
        Object old;
        old = m_TexMap.mainTexture;
        m_TexMap.mainTexture = null;
        Resources.UnloadAsset(old);
        old = m_TexCityMap.mainTexture;
        m_TexCityMap.mainTexture = null;
        Resources.UnloadAsset(old);

        gameObject.SetActive(false);

        // The choose screen is told to take over before the cloud fades out again.
        BattleChooseUI.instance.OnCityWarReturn();

        CloudFadeUI.instance.FadeOut();
    }

    //close this ui, see startbabttleui reciece.
    private void OnCloseClick()
    {
        // Frees the two map textures the same way as the return path, but closes through the
        // parent's Close message without the cloud fade.
        Object old;
        old = m_TexMap.mainTexture;
        m_TexMap.mainTexture = null;
        Resources.UnloadAsset(old);
        old = m_TexCityMap.mainTexture;
        m_TexCityMap.mainTexture = null;
        Resources.UnloadAsset(old);

        gameObject.SetActive(false);

        transform.parent.SendMessage("Close", true);
    }

    void ChangeChatCameraDepth(float depth)
    {
        // SortCamera re-sorts the UI cameras so the new depth takes effect.
        XCChatManager.instance.m_ChatCamera.depth = depth;
        XCChatManager.instance.m_ChatCamera.gameObject.GetComponent<UICamera>().SortCamera();
    }

    public void OnMapClick()
    {
        SelectCity(null);
    }

    public void OnChoiceMapClick()
    {
        SelectPlayer(null);
    }

    private void OnHelpClick()
    {
        // -- 帮助界面
        HelpLog.Init(HelpLog.HelpType.War, true);
    }

    public void OnMiniMapClick()
    {
        m_MiniMapPanel.Display();
    }

    public void OnFouceClick()
    {
        // Centers the view on the city the player currently stands in.
        FocusCity((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID);
    }

    public void OnConfigClick()
    {
        PvPArrangeUI.instance.Show(false);
    }

    public void OnRankClick()
    {
        CW2RankAndTaskUI.instance.Init();
    }

    public void OnLeftClick()
    {
        // Asks for confirmation first; the actual leave request is sent from OnLeftClickHandle.
        EFGlobal.instance.dialogUI.InitComplex(OnLeftClickHandle, COCLocalization.L.CW_LeftTips);
    }

    void OnLeftClickHandle(bool ret) {
        // The dialog may answer after this component was destroyed; Unity's overloaded == makes a
        // destroyed component compare equal to null, so nothing is sent then.
        if (!ret || this == null) {
            return;
        }
        LeftCity((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID);
    }

    public void OnBuild(CW2City city, int defenseAdd)
    {
        // Floats a green "+N" above the built city, for example "+50" when defenseAdd is 50.
        BubbleUpEffect effect =
            CocUIUtility.CreateInstance<BubbleUpEffect>(
                m_PrefabBubbleUpEffect, 
                m_RootOperation, 
                city.mCachedTransform.localPosition,
                new Vector3(20f, 20f, 1f));
        effect.Init("+" + defenseAdd.ToString(), new Color(0f, 1f, 0f));
    }

    private void OnEnable()
    {
        // The guard keeps these hooks from touching the chat camera or socket in edit mode.
        if (!Application.isPlaying) return;

        // The chat camera is raised to depth 5 while the map is open; OnDisable restores the saved
        // depth.
        _chatCameraDepth = XCChatManager.instance.m_ChatCamera.depth;
        ChangeChatCameraDepth(5f);
        //聊天界面k关闭以后不能再请求数据
        XCSocketMessageCenter messageCenter = XCSocketMessageCenter.instance;
        if (null != messageCenter)
        {
            // Tells the socket layer that the city map is open.
            XCSocketMessageCenter.instance.OpenCityBattleMap();
        }
    }

    private void OnDisable()
    {
        if (!Application.isPlaying) return;

        ChangeChatCameraDepth(_chatCameraDepth);
        //聊天界面k关闭以后不能再请求数据
        XCSocketMessageCenter messageCenter = XCSocketMessageCenter.instance;
        // The close notice is sent only while the socket is connected.
        if (null != messageCenter && messageCenter.GetSocketStatus() == ExitGames.Client.Photon.PeerStateValue.Connected)
        {
            messageCenter.CloseCityBattleMap();
        }
    }

    public void UpdateStatusNow()
    {
        // Zeroing the stamp makes UpdateWarStatusCountdown run on its next call instead of waiting
        // for the one-second interval.
        mLastUpdateStatusTime = 0;
    }

    public void UpdateChoiceCityMyHp()
    {
        if (m_BattleSelect.gameObject.activeSelf)
        {
            // 10000 is the HP ceiling used in this file, so this passes a full bar.
            m_BattleSelect.UpdateMyHP(10000);
        }
    }

    /// <summary>
    /// Once a second at most: updates the battle and war countdowns, recovers HP, writes the status
    /// line and advances the leave button timer.
    /// </summary>
    private void UpdateWarStatusCountdown()
    {
        // Time.time gates the rate, while all countdowns use the server timestamp.
        if (Time.time - mLastUpdateStatusTime >= 1.0f)
        {
            long timeNow = EFGlobal.ServerTimeStamp;
            mLastUpdateStatusTime = Time.time;

            CityWar2Data data = CityWar2Data.Instance;
            int time = 0;

            switch (data.mWarStatus)
            {
                // Disabled and Require return early, so the war countdown, HP recovery and status
                // text stay frozen until the time is known again.
                case CityWar2Data.Status.Disabled:
                    m_LblCountdownBattle.text = COCLocalization.L.IET_REQ_CLOSED;
                    return;

                case CityWar2Data.Status.Require:
                    m_LblCountdownBattle.text = COCLocalization.L.MSG_WAITING;
                    return;

                case CityWar2Data.Status.Ready:
                    // Seconds until the phase ends; for example an end of 1000 at server time 940
                    // shows 60.
                    time = (int)(data.mBattleEndTime - timeNow);
                    if (time < 0)
                    {
                        m_LblCountdownBattle.text = COCLocalization.L.MSG_WAITING;
                        // Once the phase time has passed, the status drops to Require and new
                        // times are requested, which holds the screen at the waiting text.
                        data.mWarStatus = CityWar2Data.Status.Require;
                        new EmpireForce.EvtCityWar2RequestTime(OnRequestTimeCallBack);
                    }
                    else
                    {
                        m_LblCountdownBattle.text = string.Format(COCLocalization.L.CW_NextBattle2, EFUtility.ConvertToString(time));
                    }
                    break;

                case CityWar2Data.Status.War:
                    time = (int)(data.mBattleEndTime - timeNow);
                    if (time < 0)
                    {
                        m_LblCountdownBattle.text = COCLocalization.L.MSG_WAITING;
                        data.mWarStatus = CityWar2Data.Status.Require;
                        new EmpireForce.EvtCityWar2RequestTime(OnRequestTimeCallBack);
                    }
                    else
                    {
                        m_LblCountdownBattle.text = string.Format(COCLocalization.L.CW_EndBattle2, EFUtility.ConvertToString(time));
                    }
                    break;
            }

            time = (int)(data.mWarEndTime - timeNow);
            // When the whole war has ended the player's force is cleared and the choose screen is
            // re-initialised.
            if (time <= 0)
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_WarEndTips);
                XCPlayerManager.instance.Player.FORCE_ID = EFObjectID.FCID_NONE;
                CloudFadeUI.instance.FadeOut();
				BattleChooseUI.instance.Init();
            }
            else
            {
                m_LblCountdownWar.text = string.Format(COCLocalization.L.CW_EndWar2, EFUtility.ConvertToString(time));
            }

            bool mayRecover = true;

            // While the post-attack wait is still running, HP does not recover.
            if (mLocalAvaterStatus == LocalAvaterStatus.FightWaiting)
            {
                int leftWait = GetLastBattleTime();
                if (leftWait > 0)
                {
                    mayRecover = false;
                }
            }

            CW2PlayerData mine = data.mPlayerData;

            if (mLocalAvaterStatus != LocalAvaterStatus.Fight && 
                mLocalAvaterStatus != LocalAvaterStatus.BeAttack && 
                mayRecover)
            {
                // A last-recover time ahead of the server clock is pulled back to now so the
                // elapsed time cannot go negative.
                if (mine.mLastRecoverTime > timeNow)
                    mine.mLastRecoverTime = timeNow;
                // Linear recovery from the last server value; for example 4000 HP, 30 s elapsed
                // and 100 per second gives 7000, capped at 10000.
                int recoverredHp = mine.mLastRecoverHP + (int)(timeNow - mine.mLastRecoverTime) * (int)CityWar2PredefinedData.Instance.m_RecHpPerSec;
                if (recoverredHp > 10000)
                    recoverredHp = 10000;
                mine.mCurHP = recoverredHp;
            }

            string status;
            switch (mLocalAvaterStatus)
            {
                case LocalAvaterStatus.Move:
                    status = string.Format(COCLocalization.L.CW_TipWalk, GetCityName(mine.avaterMoveTargetCity));
                    break;

                case LocalAvaterStatus.Idle:
                    status = string.Format(COCLocalization.L.CW_TipIdle, GetCityName((int)mine.mCurPosCityID));
                    break;

                case LocalAvaterStatus.Choice:
                    status =
                        string.Format(
                            mine.isAttackForce ? COCLocalization.L.CW_TipAttack : COCLocalization.L.CW_TipDefence,
                            GetCityName((int)mine.mCurPosCityID)
                        );
                    break;

                case LocalAvaterStatus.FightWaiting:
                    int waitTime = GetLastBattleTime();
                    // When the wait has run out the player returns to Choice and the city is
                    // refetched at once; the status line is blank for this tick.
                    if (waitTime < 0)
                    {
                        mLocalAvaterStatus = LocalAvaterStatus.Choice;
                        UpdateCurrentCityNow();

                        status = string.Empty;
                    }
                    else
                    {
                        // The remaining wait in seconds is shown, for example 50 when the attack
                        // was 100 s ago.
                        status = string.Format(COCLocalization.L.CW_TipFight, waitTime);
                    }
                    break;

                case LocalAvaterStatus.BeAttack:
                    status = string.Format(COCLocalization.L.CW_TipBeAttack, GetCityName((int)mine.mCurPosCityID));
                    break;

                default:
                    status = GetCityName((int)mine.mCurPosCityID);
                    break;
            }

            m_PlayerInfo.UpdateStatusAndHp(status);

            // Only in Choice does the leave timer count down, one step per tick.
            if (mLocalAvaterStatus == LocalAvaterStatus.Choice &&
                mLeftBattleTime >= 0)
            {
                mLeftBattleTime -= 1;
                if (mLeftBattleTime < 0)
                {
                    btnLeftBattle.SetEnable(true);
                }
                else
                {
                    btnLeftBattle.SetEnable(false);
                    // The button fills as the wait passes; with m_BattleLeftTime 10 and 4 left it
                    // is filled to 0.6.
                    btnLeftBattle.FillButton(1f - (mLeftBattleTime / (float)CityWar2PredefinedData.Instance.m_BattleLeftTime));
                }
            }
        }
    }

    public void UpdateCurrentCityNow()
    {
        // Forces the next LateUpdate pass to request the current city's status.
        mLastUpdateChoiceTime = 0;
    }

    //--mono
    private void LateUpdate()
    {
        // Nothing runs until Load has built the city nodes.
        if (mCities != null)
        {
            // The city is polled only in the battle-related states, at the interval given by
            // m_ChoiceRefreshTime; GetCityStatus restamps the time so the polls stay spaced.
            if (mLocalAvaterStatus == LocalAvaterStatus.Choice ||
                mLocalAvaterStatus == LocalAvaterStatus.BeAttack ||
                mLocalAvaterStatus == LocalAvaterStatus.FightWaiting)
            {
                if (Time.time - mLastUpdateChoiceTime >= CityWar2PredefinedData.Instance.m_ChoiceRefreshTime)
                {
                    GetCityStatus((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, false);
                }
            }
            UpdateWarStatusCountdown();
        }
    }

    //--process
    public void SelectForce(EFObjectID forceID)
    {
        // The force join request carries the sum of the levels of all of the player's heroes.
        int totalLevel = 0;
        foreach (KeyValuePair<EFObjectID, HeroData> pair in XCPlayerManager.instance.Player.heroDict)
        {
            totalLevel += pair.Value.level;
        }
        new EmpireForce.EvtCityWar2AddPower(forceID, totalLevel, SelectComplete);
    }

    public void SelectComplete(bool ret)
    {
        if (ret)
        {
            // Once the server accepts the force, the map for world 0 is built.
            Init(0);
        }
    }

    public void BeginAttack(int cityID, string defenceID)
    {
        // Attacks need at least 30% HP; below that a tip is shown and nothing is sent.
        if (CityWar2Data.Instance.mPlayerData.GetHPPercent() < 0.3f)
        {
            PopupTips.Push(string.Format(COCLocalization.L.CW_JoinCityError04, 30));
        }
        else
        {
            new EmpireForce.EvtCityWar2BeginAttack(cityID, defenceID, BeginAttackComplete);
        }
    }

    public void BeginAttackComplete(bool ret)
    {
        if (ret)
        {
            // Accepted: the player enters the fight and the battle scene is started.
            mLocalAvaterStatus = LocalAvaterStatus.Fight;
            EFGameManager.instance.OnWarBattleClick();
        }
        else
        {
            // Refused: the city's battle is asked for at once, and the status follows it.
            UpdateCurrentCityNow();
        }
    }

    public string GetCityName(int cityID)
    {
        // Reads the name from the node returned by GetCityData.
        return GetCityData(cityID).name;
    }

    //--Interface
    public void PreInit(bool open)
    {
        // With open false only the empty placeholder is shown.
        if (open)
        {
            // Resets any walk left over from before: the path is emptied and the avatar stops
            // moving.
            AvaterObject.SetActive(false);

            emptyPart.SetActive(false);
            flagPart.SetActive(false);
            if (CityWar2Data.Instance.mPlayerData != null)
            {
                CityWar2Data.Instance.mPlayerData.mPathList.Clear();
                CityWar2Data.Instance.mPlayerData.isAvaterMove = false;
            }
            mLocalAvaterStatus = LocalAvaterStatus.Idle;

            // Without force data the forces are requested first, and the callback re-enters
            // PreInit.
            if (CityWar2Data.Instance.forceData == null)
            {
                m_CityWarPanel.gameObject.SetActive(false);
                new EmpireForce.EvtCityWar2GetPowers(PreInit);
            }
            else
            {
                flagPart.SetActive(true);
                // A player without a force gets the force selection screen; a player with one goes
                // straight to Init.
                if (XCPlayerManager.instance.Player.FORCE_ID == EFObjectID.FCID_NONE)
                {
                    cityWarSelect.gameObject.SetActive(true);

                    cityWarFrontLevelU.SetActive(false);
                    cityWarFrontLevelD.SetActive(false);

                    //-- 存在盟友军
                    if (CityWar2Data.Instance.mUnionForce != EFObjectID.FCID_NONE)
                    {
                        unionForceObject.SetActive(true);
                        unionForceID.spriteName = EFUtility.GetForceIcon(CityWar2Data.Instance.mUnionForce);
                    }
                    else
                    {
                        unionForceObject.SetActive(false);
                    }
                    CloudFadeUI.instance.FadeOut();
                }
                else
                {
                    cityWarSelect.gameObject.SetActive(false);

                    cityWarFrontLevelD.SetActive(true);
                    cityWarFrontLevelU.SetActive(true);
                    Init(0);
                }
            }
        }
        else
        {
            emptyPart.SetActive(true);
            flagPart.SetActive(false);
        }
    }



    /// <summary>
    /// Builds or refreshes the map for worldId, or defers to the server when data is missing; an
    /// out-of-range world clears the current world and throws.
    /// </summary>
    public void Init(int worldId)
    {
        __Debug_Push__(0x104);
        cityWarSelect.gameObject.SetActive(false);
        m_BattleSelect.gameObject.SetActive(false);
        cloud.SetActive(false);
        btnLeftBattle.SetEnable(false);

        // -- logo
        LogoData.Instance.SetLogoDataIcon(sprAvater, XCPlayerManager.instance.Player.CurLogo);
        sprAvater.MakePixelPerfect();
        sprForceLogo.spriteName = EFUtility.GetForceIcon(XCPlayerManager.instance.Player.FORCE_ID);

        // Records which world screen is open, offset by 100.
        CityWar2Data.CityWarUIOpenState = 100 + worldId;

        CityWar2Data data = CityWar2Data.Instance;
        CW2WorldData world = null;

        m_CityWarPanel.gameObject.SetActive(true);

        if (worldId < 0 || worldId >= data.mWorlds.Length)
        {
            data.mCurrentWorld = null;
            throw new System.Exception("Wrong world " + worldId);
        }
        else
        {
            world = data.mWorlds[worldId];
        }

        // Missing server data hides the cities and requests them; the callback re-enters Init.
        if (data.NeedServerData || data.mPlayerData == null || world == null)
        {
            m_RootCity.gameObject.SetActive(false);

            new EmpireForce.EvtCityWar2RequestCities(Init);
        }
        else
        {

            // A change of world destroys every city node and link sprite, so Load builds them
            // anew.
            if (data.mCurrentWorld != world)
            {
                if (mCities != null)
                {
                    foreach (var v in mCities)
                    {
                        Destroy(v.gameObject);
                    }

                    mCities = null;
                    __Debug_Push__(0x101);
                }
                foreach (UISprite connectPath in mConnectionPath.Values)
                {
                    Destroy(connectPath.gameObject);
                }

                mConnectionPath.Clear();
                m_ForceLogo.spriteName = EFUtility.GetForceIcon(XCPlayerManager.instance.Player.FORCE_ID);
            }

            m_PlayerInfo.Init();

            data.mCurrentWorld = world;

            // The visible height is treated as 640 units; on 1136x640 the aspect is 1.775,
            // viewWidth is 1136 and mapScale is 1136 / 1024, about 1.11.
            float aspect = (float)Screen.width / (float)Screen.height;
            float viewWidth = 640 * aspect;
            mapScale = viewWidth / 1024;
            m_TexMap.mainTexture = Resources.Load<Texture2D>("UI/Map/MapCityWar");
            {
                // The map quad is scaled and its UV rectangle widened by the same m_MapRatio, so
                // the texture repeats rather than stretches.
                m_TexMap.cachedTransform.localScale =
                    new Vector3(
                                viewWidth * CityWar2PredefinedData.Instance.m_MapRatio,
                                viewWidth * CityWar2PredefinedData.Instance.m_MapRatio,
                                1);

                m_TexMap.uvRect = new Rect(0, 0, CityWar2PredefinedData.Instance.m_MapRatio, CityWar2PredefinedData.Instance.m_MapRatio);
            }

            m_TexCityMap.mainTexture = Resources.Load<Texture2D>("UI/Map/WarMap");
            m_TexCityMap.uvRect = new Rect(0, 0, 1, 1);
            AvaterObject.SetActive(true);

            m_RootCity.gameObject.SetActive(true);
            gameObject.SetActive(true);
            CW2UIPopup.Popup(m_PopupCountdown);

            // Clears any selection left from an earlier visit before the cities are rebuilt.
            mSelectedCity = null;
            m_PropRoot.SetActive(false);
            CW2CityOperationManager.CloseAll();
            // Load must come before FocusCity, SetAvaterPos and mBfs.Init, which all read mCities.
            Load(mapScale);

            FocusCity((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID);

            // Starting far in the past makes the following UpdateWarStatusCountdown call run
            // immediately.
            mLastUpdateStatusTime = -5.0f;
            new EmpireForce.EvtCityWar2RequestTime(OnRequestTimeCallBack);
            UpdateWarStatusCountdown();

            // Tasks are fetched only when none are cached.
            if (data.Tasks.Count == 0)
            {
                new EmpireForce.EvtGetPowerTask(OnGetTaskCallBack);
            }

            SetAvaterPos((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, (int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, 0);

            cityWarFrontLevelD.SetActive(true);
            cityWarFrontLevelU.SetActive(true);
            m_MiniMapPanel.gameObject.SetActive(false);

            //for avatar jump path
            mBfs.Init(mCities, CheckCityReachable);

            // In a battle-related state the city status is fetched and its callback fades the
            // cloud out; otherwise the cloud fades out now.
            if (BattleChooseUI.instance.m_CityWar2Root.mLocalAvaterStatus == CW2CityManager.LocalAvaterStatus.Choice ||
                BattleChooseUI.instance.m_CityWar2Root.mLocalAvaterStatus == CW2CityManager.LocalAvaterStatus.FightWaiting ||
                BattleChooseUI.instance.m_CityWar2Root.mLocalAvaterStatus == CW2CityManager.LocalAvaterStatus.BeAttack)
            {
                GetCityStatus((int)data.mPlayerData.mCurPosCityID, true);
            }
            else
            {
                CloudFadeUI.instance.FadeOut();
            }

            cloud.SetActive(true);
            StartCoroutine(PlayEffect());
        }
    }

    /// <summary>
    /// After a short delay the draggable panel is pulled back within the map's bounds.
    /// </summary>
    IEnumerator PlayEffect() {
        yield return new WaitForSeconds(0.3f);

        var dgPnl = m_CityWarPanel.GetComponent<UIDraggablePanel>();

        dgPnl.RestrictWithinBounds(true);
    }

    private void OnGetTaskCallBack(bool ret)
    {

    }

    private void OnRequestTimeCallBack()
    {

    }

    //--process
    private void FocusCity(int cityID)
    {
        // The same 640-unit height as Init, so the clip width matches the screen aspect.
        float aspect = (float)Screen.width / (float)Screen.height;
        float viewWidth = 640 * aspect;


        CW2City city = GetCityData(cityID);

        var panel = m_CityWarPanel.GetComponent<UIPanel>();
        panel.clipping = UIDrawCall.Clipping.SoftClip;
        if (city != null)
        {
            float y = city.mCachedTransform.localPosition.y;
            float x = city.mCachedTransform.localPosition.x;
            // Moving the panel by the negated city position and centering the clip range on the
            // city puts the city in the middle of the view.
            m_CityWarPanel.localPosition = new Vector3(-x, -y, 0);
            panel.clipRange = new Vector4(x, y, viewWidth, 640);
            panel.Refresh();

        }

        // Runs even when the city is missing, so the view is still kept within bounds.
        var dgPnl = m_CityWarPanel.GetComponent<UIDraggablePanel>();
        dgPnl.RestrictWithinBounds(true);
    }

    //-- 检测kuang
    private bool CheckCityReachable(CW2City city)
    {
        // Predicate given to mBfs.Init: true for cities of the player's own force.
        return city.m_Data.mForceID == XCPlayerManager.instance.Player.FORCE_ID;
    }

    /// <summary>
    /// Places the avatar between two cities by the fraction percent, clamped to the end cities;
    /// percent 0.25 from (0,0) to (100,40) gives (25,10).
    /// </summary>
    public void SetAvaterPos(int startCity, int endCity, float percent)
    {
        Vector3 pos;
        if (percent <= 0.0f)
        {
            pos = GetCityData(startCity).gameObject.transform.localPosition;
        }
        else if (percent >= 1.0f)
        {
            pos = GetCityData(endCity).gameObject.transform.localPosition;
        }
        else
        {
            Vector3 pos1 = GetCityData(startCity).gameObject.transform.localPosition;
            Vector3 pos2 = GetCityData(endCity).gameObject.transform.localPosition;
            pos = (pos2 - pos1)*percent + pos1;
        }
        // The z of -39 is kept for the avatar whatever the cities' depth.
        AvaterObject.transform.localPosition = new Vector3(pos.x, pos.y, -39);
    }

    // 判断开始点到重点的路径
    public bool TestAvaterMove(int TargetCityID) {
        // A move is rejected outright when neither the current city nor the target belongs to the
        // player's force.
        var city1 = GetCityData((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID).m_Data;
        var city2 = GetCityData(TargetCityID).m_Data;
        if (city1.mForceID != XCPlayerManager.instance.Player.FORCE_ID && city2.mForceID != XCPlayerManager.instance.Player.FORCE_ID) {
            return false;
        }

        // Otherwise the move is possible exactly when mBfs.Search finds a path.
        int[] ret = mBfs.Search((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, TargetCityID);
        if (ret == null) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Plans a walk to TargetCityID; the server is asked only when the avatar is standing still,
    /// while a walk in progress is only re-planned locally.
    /// </summary>
    public void AvaterMove(int TargetCityID)
    {
        int[] path;
        if (mLocalAvaterStatus == LocalAvaterStatus.Move)
        {
            // Retargeting to the city the current leg ends at trims the path to that leg, so the
            // avatar stops there.
            if (CityWar2Data.Instance.mPlayerData.avaterMoveEndCity == TargetCityID)
            {
                if (CityWar2Data.Instance.mPlayerData.mPathList.Count > 2)
                {
                    CityWar2Data.Instance.mPlayerData.mPathList.RemoveRange(2, CityWar2Data.Instance.mPlayerData.mPathList.Count - 2);
                }
            }
            else
            {
                // A new target is searched from the end of the current leg; the leg in progress is
                // kept and the new route appended.
                path = mBfs.Search(CityWar2Data.Instance.mPlayerData.avaterMoveEndCity, TargetCityID);
                if (path == null)
                {
                    EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_NotReachTips, Color.red);
                }
                else
                {
                    if (path.Length > 1)
                    {
                        CityWar2Data.Instance.mPlayerData.avaterMoveTargetCity = TargetCityID;
                        if (CityWar2Data.Instance.mPlayerData.mPathList.Count > 2)
                        {
                            CityWar2Data.Instance.mPlayerData.mPathList.RemoveRange(2, CityWar2Data.Instance.mPlayerData.mPathList.Count - 2);
                        }

                        // The appended route is sent to the server only on arrival, when Update
                        // resets the status to Idle and calls this method again.
                        for (int i = 0; i < path.Length; ++i)
                        {
                            CityWar2Data.Instance.mPlayerData.mPathList.Add(path[i]);
                        }
                    }
                }
            }
        }
        else
        {
            // Standing still: the path is searched from the current city and replaces the old one.
            path = mBfs.Search((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, TargetCityID);
            if (path == null)
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_NotReachTips, Color.red);
            }
            else
            {

                // A path of one entry is the current city itself, so no move is sent.
                if (path.Length > 1)
                {
                   
                    CityWar2Data.Instance.mPlayerData.avaterMoveTargetCity = TargetCityID;
                    CityWar2Data.Instance.mPlayerData.mPathList.Clear();
                    for (int i = 0; i < path.Length; ++i)
                    {
                        CityWar2Data.Instance.mPlayerData.mPathList.Add(path[i]);
                    }

                    // The lock marks the request in flight until AvaterMoveCallBack clears it.
                    mLockStatus = LockStatus.RequestData;
                    new EmpireForce.EvtCityWar2Move(AvaterMoveCallBack);
                }
            }
        }
    }

    private void AvaterMoveCallBack(bool ret)
    {
        if(ret)
        {
            // The first two path entries are the current leg; Update animates between them.
            CityWar2Data.Instance.mPlayerData.avaterMoveStartCity = CityWar2Data.Instance.mPlayerData.mPathList[0];
            CityWar2Data.Instance.mPlayerData.avaterMoveEndCity = CityWar2Data.Instance.mPlayerData.mPathList[1];
            CityWar2Data.Instance.mPlayerData.isAvaterMove = true;
            curMoveTime = 0.0f;
            // The leg's start uses real time, so the walk is not affected by Time.timeScale.
            CityWar2Data.Instance.mPlayerData.mLastWalkTime = Time.realtimeSinceStartup;
        }
        else
        {
            // Refused: the path is dropped and the target becomes the city the player stands in.
            CityWar2Data.Instance.mPlayerData.mPathList.Clear();
            CityWar2Data.Instance.mPlayerData.avaterMoveTargetCity = (int)CityWar2Data.Instance.mPlayerData.mCurPosCityID;
            // Refused: the player may be held in the battle of the city he stands in.
            GetCityStatus((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, true);
        }
        mLockStatus = LockStatus.Normal;
    }


    //-- real move
    private void Update()
    {
        if (CityWar2Data.Instance.mPlayerData != null && CityWar2Data.Instance.mPlayerData.isAvaterMove)
        {
            curMoveTime = Time.realtimeSinceStartup - CityWar2Data.Instance.mPlayerData.mLastWalkTime;
            // For example with m_MoveTime 5 and 2 s elapsed the avatar is drawn 0.4 of the way
            // along the leg.
            if (curMoveTime > CityWar2PredefinedData.Instance.m_MoveTime)
            {
                CityWar2Data.Instance.mPlayerData.isAvaterMove = false;
                // Dropping the first entry makes the leg's end city the new current position.
                CityWar2Data.Instance.mPlayerData.mPathList.RemoveAt(0);
                CityWar2Data.Instance.mPlayerData.mCurPosCityID = CityWar2Data.Instance.mPlayerData.mPathList[0];
                
                // More entries left: the status goes to Idle so AvaterMove sends a fresh server
                // request for the rest of the route.
                if (CityWar2Data.Instance.mPlayerData.mPathList.Count > 1)
                {
                    mLocalAvaterStatus = LocalAvaterStatus.Idle;
                    AvaterMove(CityWar2Data.Instance.mPlayerData.avaterMoveTargetCity);
                }
                else
                {
                    ReachCity((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID);
                }
            }
            else
            {
                // The status is set to Move on every frame of the walk.
                mLocalAvaterStatus = LocalAvaterStatus.Move;
                SetAvaterPos(CityWar2Data.Instance.mPlayerData.avaterMoveStartCity, CityWar2Data.Instance.mPlayerData.avaterMoveEndCity, curMoveTime / CityWar2PredefinedData.Instance.m_MoveTime);
            }
        }
    }

    public void ReachCity(int cityID)
    {
        // The server confirms the arrival; the callback snaps the avatar to the city.
        new EmpireForce.EvtCityWar2Reach(cityID, ReachCityCallBack);
    }

    public void ReachCityCallBack(bool ret)
    {
        if(ret)
        {
            // Both answers leave the avatar idle and placed exactly on the current city.
            mLocalAvaterStatus = LocalAvaterStatus.Idle;
            SetAvaterPos((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, (int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, 0);
        }
        else
        {
            mLocalAvaterStatus = LocalAvaterStatus.Idle;
            SetAvaterPos((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, (int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, 0);
        }
    }



    public void JoinCity(int cityID)
    {
        // The callback receives the city id back along with the result.
        new EmpireForce.EvtCityWar2JoinCity(cityID, JoinCityCallBack);
    }

    public void JoinCityCallBack(bool ret, int cityID)
    {
        if(ret)
        {
            // Joining puts the player in Choice and fetches the city with isFirstInit set, which
            // starts the leave timer.
            mLocalAvaterStatus = LocalAvaterStatus.Choice;
            GetCityStatus(cityID, true);
        }
    }

    public void LeftCity(int cityID)
    {
        new EmpireForce.EvtCityWar2LeftCity(cityID, LeftCityCallBack);
    }

    public void LeftCityCallBack(bool ret)
    {
        if (ret)
        {
            // Leaving returns to Idle and hides the player panel and the battle list.
            mLocalAvaterStatus = LocalAvaterStatus.Idle;
            m_PropRoot.SetActive(false);
            m_BattleSelect.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the player to cityID locally, without a server request, and updates the view, the
    /// avatar and the minimap.
    /// </summary>
    public void ResponeOnCity(int cityID)
    {
        m_BattleSelect.gameObject.SetActive(false);
        CityWar2Data.Instance.mPlayerData.mCurPosCityID = (WorseInt)cityID;
        mLocalAvaterStatus = LocalAvaterStatus.Idle;
        FocusCity(cityID);
        SetAvaterPos((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, (int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, 0);
        m_MiniMapPanel.UpdateAvatarPos();
    }

    public void GetCityStatus(int cityID, bool isFirstInit)
    {
        // The stamp is set when the request is sent, so LateUpdate waits a full interval before
        // polling again.
        mLastUpdateChoiceTime = Time.time;
        new EmpireForce.EvtCityWar2GetCity(cityID, GetCityStatusCallBack, isFirstInit);
    }

    public void GetCityStatusCallBack(bool ret, int cityID, bool isFirstInit)
    {
        if(ret)
        {
            // The status follows the server's answer: attacked by another player, waiting after
            // an attack, or free to attack.
            mLocalAvaterStatus = GetLastBattleTime() > 0 ? LocalAvaterStatus.FightWaiting : LocalAvaterStatus.Choice;
            foreach (BattleFightData fight in CityWar2Data.Instance.mPlayerData.mFightCardList)
            {
                // A fight card whose eUid is this player's GUID means the player is under attack,
                // which wins over the other states.
                if (fight.eUid == XCPlayerManager.instance.Player.GUID)
                    mLocalAvaterStatus = LocalAvaterStatus.BeAttack;
            }
            m_BattleSelect.gameObject.SetActive(true);
            m_BattleSelect.Init(cityID);
            CloudFadeUI.instance.FadeOut();

            // Only the first fetch after joining sets the leave timer: it runs when the other side
            // has cards, and is 0 otherwise so the button enables on the next tick.
            if (isFirstInit)
            {
                mLeftBattleTime = 0;
                btnLeftBattle.SetEnable(false);
                if (CityWar2Data.Instance.mPlayerData.isAttackForce)
                {
                    if (CityWar2Data.Instance.mPlayerData.mDefenceCardList.Count > 0)
                    {
                        mLeftBattleTime = (int)CityWar2PredefinedData.Instance.m_BattleLeftTime;
                    }
                }
                else
                {
                    if (CityWar2Data.Instance.mPlayerData.mAttackCardList.Count > 0)
                    {
                        mLeftBattleTime = (int)CityWar2PredefinedData.Instance.m_BattleLeftTime;
                    }
                }
            }

            UpdateWarStatusCountdown();
        }
    }

    /// <summary>
    /// City ids start at 1 and map to index id - 1; a missing array, an out-of-range index, an
    /// empty slot or an id mismatch each logs the debug trail and returns null.
    /// </summary>
    public CW2City GetCityData(int cityID)
    {
        CW2City[] cities = mCities;
        if (cities == null)
        {
            __Debug_Flush__("cities");
            return null;
        }

        int index = cityID - 1;
        if (index < 0 || index >= cities.Length)
        {
            __Debug_Flush__("cities OFR " + index + ", " + cities.Length);
            return null;
        }

        CW2City city = cities[index];
        if (city == null)
        {
            __Debug_Flush__("city " + cityID + "," + object.ReferenceEquals(cityID, null));
            return null;
        }

        if (city.m_Data.mCityId != cityID)
        {
            __Debug_Flush__("city INE " + cityID + "," + city.m_Data.mCityId);
            return null;
        }

        return city;
    }

    /// <summary>
    /// Recolours every link starting from the city the player stands in.
    /// </summary>
    public void InitConnections()
    {
        ConnectionRefresher refresher = new ConnectionRefresher();
        refresher.View(this, (int)CityWar2Data.Instance.mPlayerData.mCurPosCityID);
    }

    /// <summary>
    /// Walks the city graph breadth-first from the player's city and colours each link green when
    /// it can be walked and brown otherwise.
    /// </summary>
    class ConnectionRefresher
    {
        HashSet<CW2City> _viewed = new HashSet<CW2City>();
        Queue<CW2City> _ready = new Queue<CW2City>();
        Queue<CW2City> _unmove = new Queue<CW2City>();

        void _View(CW2CityManager mgr, CW2City city, bool check, bool startFromMyForceCity, EFObjectID myForceId)
        {
            // A city is marked viewed when it is expanded, so the link between two cities is
            // coloured by whichever end is expanded first.
            _viewed.Add(city);
            foreach (CW2City next in city.m_Connections)
            {
                if (_viewed.Contains(next))
                    continue;

                bool movable = false;
                Queue<CW2City> queue = _unmove;
                if (check)
                {
                    bool my = next.m_Data.mForceID == myForceId;
                    // A neighbour is walkable when it belongs to the player's force, or when the
                    // walk started in one of the player's cities and its tier is not 0.
                    movable = my || (startFromMyForceCity && next.m_Data.mTier != 0);
                    // Own-force neighbours go to the ready queue; with check false everything goes
                    // to the other queue and is coloured brown.
                    queue = my ? _ready : _unmove;
                }
                queue.Enqueue(next);

                UISprite sprite;
                if (mgr.mConnectionPath.TryGetValue(
                    new ConnectPath(city.m_Data.mPredefinedData.m_Id, next.m_Data.mPredefinedData.m_Id),
                    out sprite))
                {
                    sprite.color = movable ? new Color(0, 1, 0, 0.8f) : new Color(0.34f, 0.28f, 0.21f, 0.8f);
                }
            }
        }

        internal void View(CW2CityManager mgr, int startCityId)
        {
            CW2City city = mgr.GetCityData(startCityId);
            if (city == null)
                return;

            EFObjectID my = XCPlayerManager.instance.Player.FORCE_ID;
            bool startFromMyForceCity = city.m_Data.mForceID == my;

            _View(mgr, city, true, startFromMyForceCity, my);

            // All ready cities, which are reached only through the player's own cities, are
            // expanded before any others.
            while (_ready.Count > 0)
            {
                _View(mgr, _ready.Dequeue(), true, startFromMyForceCity, my);
            }

            // The rest are expanded with check false, so links met only from there stay brown.
            while (_unmove.Count > 0)
            {
                _View(mgr, _unmove.Dequeue(), false, startFromMyForceCity, my);
            }

            // Clearing the set lets the same refresher be used again.
            _viewed.Clear();
        }
    }

    public BFS mBfs = new BFS();

    /// <summary>
    /// Creates the city nodes once for the current world, then refreshes every city's look and the
    /// link colours on each call.
    /// </summary>
    public void Load(float scale)
    {
        CW2WorldData world = CityWar2Data.Instance.mCurrentWorld;
        if (world != null)
        {
            __Debug_Push__(0x102);
            int count = world.mCities.Count;
            if (mCities == null || mCities.Length == 0)
            {
                mCities = new CW2City[count];
                __Debug_Push__(0x100);
                foreach (CW2CityData cityData in world.mCities.Values)
                {
                    // The slot comes from the predefined id minus 1, so the code relies on the ids
                    // covering 1 to count.
                    int index = cityData.mPredefinedData.m_Id - 1;
                    mCities[index] = CocUIUtility.CreateInstance<CW2City>(m_PrefabCity, m_RootCity);
                    __Debug_Push__(index + 1);
                    mCities[index].m_Data = cityData;
                }

                // All nodes are initialised before any connection is built, since connections
                // refer to other nodes.
                for (int i = 0; i < count; i++)
                {
                    mCities[i].Init(this, scale);
                }

                for (int i = 0; i < count; i++)
                {
                    mCities[i].InitConnection();
                }
            }

            for (int i = 0; i < count; i++)
            {
                mCities[i].InitAppearance();
            }

            InitConnections();
        }
        else {
            __Debug_Push__(0x103);
        }
    }

    /// <summary>
    /// Seconds left of the 150-second wait after the player's last attack; negative once it has
    /// passed.
    /// </summary>
    public int GetLastBattleTime()
    {
        return 150 - (int)(EFGlobal.ServerTimeStamp - CityWar2Data.Instance.mPlayerData.mLastAttackTime);
    }

    /// <summary>
    /// Refreshes one city's appearance and, when asked, the link colours.
    /// </summary>
    public void UpdateCityAppearance(int cityID, bool updateConnection)
    {
        CW2City city = GetCityData(cityID);
        city.InitAppearance();
        if (updateConnection)
        {
            InitConnections();
        }
    }

    /// <summary>
    /// Ring buffer of 192 trace codes that __Debug_Flush__ sends with a stack trace.
    /// </summary>
    private int[] __debug_status__ = new int[96 + 96];
    int __debug_p__;
    bool __debug_loop__;

    public void __Debug_Push__(int op)
    {
        // On reaching the end the write position wraps to 0 and the loop flag records that older
        // entries are being overwritten.
        if (__debug_p__ == __debug_status__.Length)
        {
            __debug_p__ = 0;
            __debug_loop__ = true;
        }
        __debug_status__[__debug_p__++] = op;
    }

    public void __Debug_PushCD__(int city)
    {
        if (city >= 1 && city <= 96)
        {
            // City ids 1 to 96 are stored ORed with 0x80, so city 5 is stored as 133.
            __Debug_Push__(city | 0x80);
        }
        else
        { ScriptDebugger.SendLog("Error push city: " + city); }
    }

    public void __Debug_Flush__(string text)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // After wrapping, entries from the write position to the end are the oldest and are
        // written first, so the trail reads oldest to newest.
        if (__debug_loop__)
        {
            for (int i = __debug_p__; i < __debug_status__.Length; ++i)
            {
                builder.Append(__debug_status__[i]).Append(',');
            }
        }
        for (int i = 0; i < __debug_p__; ++i)
        {
            builder.Append(__debug_status__[i]).Append(',');
        }
        // Sent only when at least one code was recorded; the last character, a trailing comma, is
        // dropped.
        if (builder.Length > 1)
        {
            System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace();
            ScriptDebugger.SendLog(text + "\n" + trace.ToString() + "\n" + builder.ToString(0, builder.Length - 1));
        }
    }
}
