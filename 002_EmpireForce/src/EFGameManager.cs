/*
 * Runs the client side of the game's server traffic. It sends request events through WorseAgent
 * and takes every reply in snsReceived, which picks a handler by the target mode in toMode and by
 * the event's type. Many replies send the next request, so one action becomes a chain: in build
 * mode the fast battle log leads to battle IDs, battle results, mails, items and the next award
 * time, and the last of these sets IsLoadDataComplete. ChangeGameMode sets isLock and starts a
 * switch, and the reply that finishes it calls changeModeCompleteDelegate and clears isLock.
 * Update saves on a timer in build mode and, in battle, runs the view and battle countdowns
 * against the server timestamp. The build and battle timers share one field, deltaTime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Server logic manager in game 
/// mainly implement multiplayer logic and all data communication between server and client.
/// </summary>
public class EFGameManager : MonoBehaviour
{
    /// <summary>
    /// Called with the target mode once that mode's data is in place. It is called from
    /// snsReceived, GoToBuildMode and the local-battle branch of GoToBattleMode.
    /// </summary>
    public delegate void ChangeModeCompleteDelegate(GameMode toGameMode);
    public ChangeModeCompleteDelegate changeModeCompleteDelegate;

    /// <summary>
    /// Called in a battle-type mode after the opponent's build data has loaded, right after
    /// changeModeCompleteDelegate.
    /// </summary>
    public delegate void SearchOpponentComplete();
    public SearchOpponentComplete searchOpponentComplete;

    /// <summary>
    /// Called when the view phase ends, either from Update when BattleViewTime has passed or from
    /// StartRealyBattle.
    /// </summary>
    public delegate void RealBattleStart();
    public RealBattleStart realBattleStart;

    /// <summary>
    /// Called from Update on every frame once BattleTime has passed in the real battle, not just
    /// once, so a subscriber sees it repeat until the mode changes.
    /// </summary>
    public delegate void RealBattleTimeEnd();
    public RealBattleTimeEnd realBattleTimeEnd;

    public delegate void SingleEnergyCheckComplete(bool ret);

    /// <summary>
    /// Chooses which request GoToBattleMode sends. Only NormalBattle, AppointBattle and
    /// ChallengeBattle get the view and battle timers in Update.
    /// </summary>
    public enum BattleType
    {
        NormalBattle,
        AppointBattle,
        LocalBattle,
        CityBattle,
        PvPBattle,
        ChallengeBattle,
        WarBattle
    }

    // Singleton
    private static EFGameManager _instance = null;
    // Received data max count.
    private const int SearchQueueMax = 10;
    // Search queue used to store search opponents.
    public Queue<string> searchQueue = new Queue<string>(SearchQueueMax + 1);
    /// <summary>
    /// Seconds with no touch or key input before Update asks for a reset. It is measured with
    /// Time.realtimeSinceStartup, so it keeps counting while Time.timeScale is zero.
    /// </summary>
    public float m_NoOpInterval = 300f;

    // Timer
    private float deltaTime;
    /// <summary>
    /// Starts at 5, above the 4-second threshold in Update, so the first build-mode frame in a sea
    /// area plays the sea sound at once.
    /// </summary>
    private float SeaTime = 5f;
    /// <summary>
    /// Build mode plays the bird sound each time this passes 15 seconds.
    /// </summary>
    private float BirdTime = 0.0f;
    /// <summary>
    /// Seconds between periodic saves in build mode. NeedSaveMapData sets deltaTime to this value
    /// so the next build frame goes over it and saves.
    /// </summary>
    private float BuildSendInterval = 15f;
    /// <summary>
    /// Seconds between battle uploads while a real battle is running.
    /// </summary>
    private float BattleSendInterval = 40f;
    // Battle mode variables.
    public float BattleViewTime = 5f;
    /// <summary>
    /// Compared with differences of EFGlobal.ServerTimeStamp, so it is in that timestamp's units,
    /// as is BattleViewTime.
    /// </summary>
    public float BattleTime = 30f;
    /// <summary>
    /// Server timestamp at which the opponent's map finished loading. While it is 0, Update does
    /// not start the view countdown.
    /// </summary>
    private int WaitStartTime = 0;
    /// <summary>
    /// Server timestamp at which the real battle began. While it is 0, Update does not check for
    /// the end of battle time.
    /// </summary>
    private int BattleStartTime = 0;
    /// <summary>
    /// True during the viewing phase before the real battle starts. GoToBattleMode and
    /// SearchNextOpponet set it back to true.
    /// </summary>
    private bool BattleViewMode = true;
    /// <summary>
    /// Set by StartRealyBattle. It gates periodic battle uploads, the achievement upload in
    /// EndBattle and the extra data sent by EndChallengeBattle.
    /// </summary>
    private bool isBattleRealyStart = false;
    /// <summary>
    /// Starts true, so no battle uploads run until GoToBattleMode clears it. EndBattle and
    /// EndChallengeBattle set it again.
    /// </summary>
    private bool isBattleRealyEnd = true;
    //Searching flag
    private bool isSearchNext = false;
    /// <summary>
    /// Chooses what a mail reply does: false (set by GetAllMails) goes on with the login chain;
    /// true (set by UpdateAllMails) only refreshes the inbox.
    /// </summary>
    private bool isUpdateMails = false;
    //Game Mode
    public GameMode toMode;
    /// <summary>
    /// toMode is the mode being switched to, and snsReceived routes every reply by it.
    /// ChangeGameMode moves the old toMode into fromMode.
    /// </summary>
    public GameMode fromMode;
    // Game mode changing flag
    public bool isLock = false;
    // Battle mode status
    public BattleType battleType = BattleType.NormalBattle;
    // Mails available flag
    public bool NeedNews = false;
    /// <summary>
    /// With NeedNews, these hold back the daily award. Update requests it only after the login
    /// chain has set IsLoadDataComplete and NeedDailyAward, and only while both NeedNews and
    /// NeedFastBattleLog are false.
    /// </summary>
    public bool NeedFastBattleLog = false;
    public bool NeedDailyAward = false;
    //Report flags
    public bool NeedUploadBattleData = false;
    /// <summary>
    /// Set true by the next-award-time reply, the last step of the build-mode login chain.
    /// </summary>
    public bool IsLoadDataComplete = false;
    // single play status
    internal WorseInt single = (WorseInt)(-1);
    //Listen To Army used to upgrade troops
    public List<ArmyDataEx2> mTrainDataList = new List<ArmyDataEx2>();

    // Button Lock
    public bool isBtnLock = false;
    /// <summary>
    /// Battle ID of the log entry being revenged. SetRevengeFlag marks the entries that match it.
    /// </summary>
    private string AttackBattleID = null;
    /// <summary>
    /// Keeps NeedUpdateAwardTime from sending a second request before the reply to the first
    /// arrives.
    /// </summary>
    private bool NeedUpdateRewardTime = false;
    // GemData
    public System.Delegate onGemCheckComplete;
    // record last op time, to check if any no op.
    private float mLastOpTime = 0f;

	/// <summary>
	/// Set through the camera's playSeaMusic callback. Only while it is true does Update play the
	/// sea sound.
	/// </summary>
	private bool IsSeaArea = false;
    //Troops Train Process
    public Training magicTrain = new Training.Magic();
    /// <summary>
    /// Both training objects are created again in Awake and are advanced each frame only in build
    /// mode.
    /// </summary>
    public Training armyTrain = new Training.Army();
    public bool mNeedUpdateTrainLevel = false;
    public bool mNeedUpdateFinishArmy = false;
    public bool mNeedUpdateFinishMagic = false;
    // Form upgrade
    private int formEditMapNo = 0;

    /// <summary>
    /// Same as the overload below, with Guid.Empty as the slot.
    /// </summary>
    public void AddToTrainData(EFObjectID objectID, ArmyDataEx2.DataType dataType, int num = 1)
    {
        AddToTrainData(objectID, dataType, System.Guid.Empty, num);
    }

    /// <summary>
    /// Merges only with the last entry of the list. Adding (A, T, g, 2) and then (A, T, g, 3)
    /// increases that entry's num to 5, but adding A, then B, then A again makes three entries,
    /// because the second A is not compared with the first.
    /// </summary>
    public void AddToTrainData(EFObjectID objectID, ArmyDataEx2.DataType dataType, Guid slotID, int num = 1)
    {
        bool isMerge = false;
        if (mTrainDataList.Count > 0)
        {
            ArmyDataEx2 v = mTrainDataList[mTrainDataList.Count - 1];
            if (v.mDateType == dataType && v.avatar_id == objectID && v.mSlotID == slotID)
            {
                v.num += num;
                isMerge = true;
            }
        }
        if (!isMerge)
        {
            ArmyDataEx2 data = new ArmyDataEx2(objectID, slotID, dataType, num);
            mTrainDataList.Add(data);
        }
    }

    /// <summary>
    /// Returns null, and logs, when no instance has run Awake yet.
    /// </summary>
    public static EFGameManager instance
    {
        get
        {
            if (_instance == null)
            {
                Debug.Log("SnsGameManager is singleton, please add the script to a gameobjec.");
            }
            return _instance;
        }
    }

    /// <summary>
    /// The first instance to wake becomes the singleton. A later one logs and returns without
    /// replacing it.
    /// </summary>
    void Awake()
    {
        if (_instance != null)
        {
            Debug.Log("SnsGameManager is singleton, please add the script only once!");
            return;
        }
        _instance = this;

        magicTrain = new Training.Magic();
        armyTrain = new Training.Army();
    }

    /// <summary>
    /// Registers snsReceived for all replies. Outside edit mode it decides tutorial mode, prompts
    /// for a name if needed and starts the login chain through GetNewsByLang.
    /// </summary>
    void Start()
    {
        WorseAgent.AddListener(this, snsReceived);

        deltaTime = 0f;
        IsLoadDataComplete = false;
        if (!EFGlobal.instance.isEditMode)
        {
            // Tutorial mode is on whenever the player's tutorial value is 0 or more.
            TutRoot.sTutorialMode = XCPlayerManager.instance.Player.GetTutorial() >= 0;
            InputNickName();
            GetNewsByLang();
        }
        EFCamera.instance.playSeaMusic = PlaySeaMusicDelegate;
        // Starts the idle clock now, so the first idle check counts from Start.
        mLastOpTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// Shows the name prompt when the current nickname needs replacing. The tutorial then starts
    /// from the prompt's done handler; otherwise it starts at once.
    /// </summary>
    public void InputNickName()
    {
        if (CheckEmptyNameFormat(XCPlayerManager.instance.Player.GetNickName()))
        {
            InputNameUI.instance.mDoneHandler = XCGameManager.instance.StartTutorial;
            InputNameUI.instance.Display(true, OnClickInputNameOK);
        }
        else
        {
            XCGameManager.instance.StartTutorial();
        }
    }

    /// <summary>
    /// Returns true, meaning a name must be entered, when the name is empty or longer than
    /// SearchQueueMax, which is 10. An 11-character name opens the prompt; a 10-character name does
    /// not.
    /// </summary>
    bool CheckEmptyNameFormat(string name)
    {
        if (name.Length > SearchQueueMax)
        {
            return true;
        }
        if (string.IsNullOrEmpty(name))
        {
            return true;
        }
        return false;
    }

    string tmpUserName = string.Empty;

    /// <summary>
    /// The return value tells the name prompt whether the name was accepted. The input is trimmed,
    /// and an empty result is refused.
    /// </summary>
    internal bool OnClickInputNameOK(string input)
    {
        string name = input.Trim();
        if (!string.IsNullOrEmpty(name))
        {
            // Stored before the checks because OnCheckNickName, which may be called later from the
            // ban dialog, reads it.
            tmpUserName = name;
            string badword = EFGlobal.instance.FindBanString(name);
            if (badword != string.Empty)
            {
                // A banned word opens a dialog that names it. The dialog's answer goes to
                // OnCheckNickName, and the prompt receives false for now.
                EFGlobal.instance.dialogUI.InitComplex(OnCheckNickName, string.Format(COCLocalization.L.WM_BANUSERNAME, badword));
                return false;
            }
            else
            {
                // Every character must be present in the dynamic font of the dialog's message
                // label. One missing character refuses the name with false and no message.
                DynamicStrokeFont dynamicStrokeFont = EFGlobal.instance.dialogUI.m_Message.font.dynamicFont;
                for (int i = 0; i != tmpUserName.Length; i++)
                {
                    if (!dynamicStrokeFont.HasCharacter(tmpUserName[i]))
                    {
                        return false;
                    }
                }
            }
            OnCheckNickName(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only a true answer saves the name, after CheckBanString, sends the data at once and hides
    /// the prompt.
    /// </summary>
    void OnCheckNickName(bool ret)
    {
        if (ret)
        {
            XCPlayerManager.instance.Player.SetNickName(EFGlobal.instance.CheckBanString(tmpUserName));
            BindAllSendData();
            InputNameUI.instance.Hide();
        }
    }

	void PlaySeaMusicDelegate (bool play)
    {
        IsSeaArea = play;
    }

    /// <summary>
    /// Sets the timer to BuildSendInterval so that on the next build frame it is, for example, 15 +
    /// 0.016, which is over 15, and BindAllSendData runs.
    /// </summary>
    public void NeedSaveMapData()
    {
        deltaTime = BuildSendInterval;
    }

    // Update is called once per frame
    void Update()
    {
        //Check if any no op.
        float time = Time.realtimeSinceStartup;
        // Any touch or key input resets the idle clock.
        if (UnityEngine.Input.touchCount > 0 || UnityEngine.Input.anyKey || UnityEngine.Input.anyKeyDown)
        {
            mLastOpTime = time;
        }
        else if (time - mLastOpTime >= m_NoOpInterval)
        {
            // Asks for a reset, passing the same code both as a number and as its string, on each
            // idle frame past the limit.
            EFGlobal.instance.MessageNeedReset(0xffff, 0xffff.ToString());
        }
        // The idle check above runs in every mode; everything below stops in edit mode or reset
        // mode.
        if (EFGlobal.instance.isEditMode || EFGlobal.isInResetMode)
        {
            return;
        }
        switch (XCGameManager.instance.currentMode)
        {
            case GameMode.MODE_Build:
                {
                    // This local hides the field of the same name; the field is reached as
                    // this.deltaTime.
                    float deltaTime = Time.deltaTime;
                    //Send Data:time slice
                    this.deltaTime += deltaTime;
                    // Frame times add up. After a little more than 15 seconds the data is sent and
                    // the timer starts again from 0.
                    if (this.deltaTime > BuildSendInterval)
                    {
                        BindAllSendData();
                        this.deltaTime = 0.0f;
                    }
                    // Training queues advance only while in build mode.
                    magicTrain.UpdateTrain();
                    armyTrain.UpdateTrain();
                    BirdTime += deltaTime;
                    if (BirdTime > 15.0f)
                    {
                        XCMusicManager.instance.PlayBirdSE();
                        BirdTime = 0.0f;
                    }
                    SeaTime += deltaTime;
                    // SeaTime keeps adding up outside the sea area, so coming into one after more
                    // than 4 seconds plays the sound on the first frame there.
                    if (IsSeaArea && SeaTime > 4.0f)
                    {
                        SeaTime = 0.0f;
                        XCMusicManager.instance.PlaySeaSE();
                    }
                    // Daily award requests run once per login chain, after the news and fast
                    // battle log screens are closed.
                    if (IsLoadDataComplete && NeedDailyAward && !NeedFastBattleLog && !NeedNews)
                    {
                        GetPreWelfares();
                        NeedDailyAward = false;
                    }
                }
                break;
            case GameMode.MODE_Battle:
                // City, PvP, war and local battles skip the timers and periodic uploads below.
                if (battleType == BattleType.AppointBattle || 
                    battleType == BattleType.NormalBattle || 
                    battleType == BattleType.ChallengeBattle)
                {
                    if (BattleViewMode)
                    {
                        // Waits until the opponent's map has loaded (WaitStartTime > 0). With
                        // WaitStartTime 1000 and BattleViewTime 5, the view phase ends at server
                        // time 1006, since the check is strictly greater than.
                        if (WaitStartTime > 0 && (EFGlobal.ServerTimeStamp - WaitStartTime > BattleViewTime))
                        {
                            BattleViewMode = false;
                            if (realBattleStart != null)
                            {
                                realBattleStart();
                            }
                            // The battle clock starts at the moment the view phase ends by
                            // timeout.
                            BattleStartTime = Convert.ToInt32(EFGlobal.ServerTimeStamp);
                        }
                    }
                    else
                    {
                        // With BattleStartTime 1006 and BattleTime 30, realBattleTimeEnd fires on
                        // every frame from server time 1037 on.
                        if (BattleStartTime > 0 && (EFGlobal.ServerTimeStamp - BattleStartTime > BattleTime))
                        {
                            if (realBattleTimeEnd != null)
                            {
                                realBattleTimeEnd();
                            }
                        }
                    }
                    // Uploads run only between StartRealyBattle and the end of the battle.
                    if (isBattleRealyStart && !isBattleRealyEnd)
                    {
                        //Send Data:time slice
                        deltaTime += Time.deltaTime;
                        // NeedUploadBattleData forces an upload on this frame, whatever the timer
                        // shows.
                        if (deltaTime > BattleSendInterval || NeedUploadBattleData)
                        {
                            if (NeedUploadBattleData)
                            {
                                // A forced upload always includes achievement points.
                                SaveBattleDataImmediate(true);
                            }
                            else if (battleType != BattleType.ChallengeBattle)
                            {
                                // For other battle types, GameSettingAssets.hasBalltePan chooses
                                // the full upload with achievement points over the plain data
                                // send.
                                if (GameSettingAssets.Instance.hasBalltePan)
                                {
                                    SaveBattleDataImmediate(true);
                                }
                                else
                                {
                                    SaveBattleDataImmediate();
                                }
                            }
                            else if (GameSettingAssets.Instance.hasChallengePan)
                            {
                                // Challenge battles upload on the timer only when hasChallengePan
                                // is set, and only the plain send.
                                SaveBattleDataImmediate();
                            }
                            // The timer and the force flag are reset whether or not anything was
                            // sent.
                            deltaTime = 0.0f;
                            NeedUploadBattleData = false;
                        }
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns true when the current phase's time has already run out. The phase is chosen by
    /// isBattleRealyStart, not by BattleViewMode, so if Update ended the view phase by timeout and
    /// StartRealyBattle has not run, the wait clock is still the one checked. For example,
    /// BattleViewTime 5, WaitStartTime 1000 and now 1007 give waitDelta -2, so it returns true.
    /// </summary>
    public bool CheckUnPauseBattleNeedReset()
    {
        float waitDelta = BattleViewTime - (Convert.ToInt32(EFGlobal.ServerTimeStamp) - WaitStartTime);
        float delta = BattleTime - (Convert.ToInt32(EFGlobal.ServerTimeStamp) - BattleStartTime);
        if (isBattleRealyStart)
        {
            if (delta < 0f)
            {
                return true; 
            }
        }
        else
        {
            if (waitDelta < 0f)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Remaining view time, clamped to 0..BattleViewTime. With WaitStartTime still 0 the difference
    /// is the whole timestamp, so the result is 0.
    /// </summary>
    public float GetWaitCountDownTime()
    {
        float delta = BattleViewTime - (Convert.ToInt32(EFGlobal.ServerTimeStamp) - WaitStartTime);
        if(delta < 0)
        {
            delta = 0;
        }
        if (delta > BattleViewTime)
        {
            delta = BattleViewTime;
        }
        return delta;
    }

    /// <summary>
    /// Remaining battle time, clamped to 0..BattleTime in the same way, so it is 0 before
    /// BattleStartTime has been set.
    /// </summary>
    public float GetBattleCountDownTime()
    {
        float delta = BattleTime - (Convert.ToInt32(EFGlobal.ServerTimeStamp) - BattleStartTime);
        if (delta < 0)
        {
            delta = 0;
        }
        if (delta > BattleTime)
        {
            delta = BattleTime;
        }
        return delta;
    }

    /// <summary>
    /// Single receiver for all WorseAgent replies. A command-call reply is handled first in every
    /// mode; then toMode picks a block and the event type picks the branch inside it. Every path
    /// returns true.
    /// </summary>
    public bool snsReceived(WWWObject evt)
    {
        EvtSearchOpponent eSO = null;
        EvtGetAllBuildData eGABD = null;
        EvtGetRoleVar eGRV = null;
        EvtGetBattleLog eGBL = null;
        EvtChangeStatus eCS = null;
        EvtGetFastBattleLog eGFBL = null;
        EvtGetBattleIds eGBIds = null;
        EvtGetBattleResult eGBRes = null;
        EvtAttackAppointPlayer eAAP = null;
        EvtGetAllMail eGAM = null;
        EvtGetAllItems eGAI = null;
        EvtCmdCall cmdsCall = null;
        EvtRedCheck eChek = null;
        EvtBattleChallenge battleChallenge = null;
        // Runs before the mode check, so a gem-check callback fires whichever mode is active.
        if (evt is EvtCmdCall)
        {
            cmdsCall = evt as EvtCmdCall;
            bool ret = cmdsCall.getData();
            if (onGemCheckComplete != null)
            {
                // The callback is taken and cleared before it is called, so each registration
                // fires at most once and the callback may register a new one. An Action runs only
                // when the result is true; an Action<bool> always runs and receives the result.
                Delegate del = onGemCheckComplete;
                onGemCheckComplete = null;
                if (del is Action)
                {
                    if (ret) ((Action)del)();
                }
                else if (del is Action<bool>)
                {
                    ((Action<bool>)del)(ret);
                }
            }
        }
        // Battle-type modes: a status change, an opponent search, role data and the opponent's
        // build data are handled here.
        if (toMode == GameMode.MODE_Battle || toMode == GameMode.MODE_CITY_Battle || toMode == GameMode.MODE_PVP || toMode == GameMode.MODE_WAR)
        {
            if (evt is EvtChangeStatus)
            {
                eCS = evt as EvtChangeStatus;
                // After SearchNextOpponet the status reply starts a new search instead of handing
                // out rewards.
                if (isSearchNext)
                {
                    AutoMatchGame();
                }
                else
                {
                    // Differences are worked out before RecieveRewardItem changes the local
                    // stacks. A local stack of 3 and a server stack of 8 show +5; an item not held
                    // locally shows its whole stack.
                    List<EmpireForce.Item> itemList = eCS.getData();
                    ResultUI.instance.ClearMutilRef();//Clear before reciever
                    List<int> deltas = new List<int>();
                    foreach (var item in itemList)
                    {
                        int delta = 0;
                        EmpireForce.Item sItem = XCItemDataManager.Instance.SelfData.getItemByGuid(item.item_guid);
                        if (sItem != null)
                        {
                            delta = item.stack - sItem.stack;
                        }
                        else
                        {
                            delta = item.stack;
                        }
                        deltas.Add(delta);
                    }
                    // An empty item list shows no results and leaves the grid as it is.
                    if (itemList.Count > 0)
                    {
                        XCItemDataManager.Instance.RecieveRewardItem(itemList);
                        for (int i = 0; i < itemList.Count; i++)
                        {
                            ResultUI.instance.ResultCome(true, itemList[i], true, deltas[i]);
                        }
                        ResultUI.instance.RefreshGrid();
                    }
                }
            }
            else if (evt is EvtSearchOpponent)
            {
                eSO = evt as EvtSearchOpponent;
                // On success the opponent and battle points are stored, the opponent's role data
                // is requested, and the opponent goes into the search history.
                if (eSO.getData())
                {
                    XCPlayerManager.instance.Opponent.GUID = eSO.opponet_id;
                    XCPlayerManager.instance.battleData.BattleID = eSO.battle_id;
                    XCPlayerManager.instance.battleData.AttackPoints = eSO.attackPoints;
                    XCPlayerManager.instance.battleData.BeAttackPoints = eSO.beAttackPoints;
                    //Call next event to get another player's role data.
                    GetOpppnentRoleData();
                    //Add searched opponent to queue.
                    searchQueue.Enqueue(eSO.opponet_id);
                    // Keeps the latest 10 opponents: the 11th is enqueued first and then the
                    // oldest is dropped.
                    if (searchQueue.Count > SearchQueueMax)
                    {
                        //Remove oldest search result player if hold more than 10 search result.
                        searchQueue.Dequeue();
                    }
                }
                else
                {
                    // "-1" in Opponent.GUID marks that no opponent is set, which EndBattle checks.
                    // The lock is released so the player can act again. Codes other than -1, -2
                    // and -3 only release the lock.
                    XCPlayerManager.instance.Opponent.GUID = "-1";
                    isLock = false;
                    if (eSO.opponet_id == "-1")//No one is free now.
                    {
                        EFGlobal.instance.dialogUI.InitSimple(OnNoOpponentFind, COCLocalization.L.IRT_NO_OPPONENT);
                    }
                    else if (eSO.opponet_id == "-2")//Not in a right status(online offline), should never be this case.
                    {
						EFGlobal.instance.MessageNeedReset(COCLocalization.L.WM_STATUS_ERROR);
                    }
                    else if (eSO.opponet_id == "-3")//Not enough battle point
                    {
                        EFGlobal.instance.dialogUI.InitSimple(OnNoOpponentFind, COCLocalization.L.IRT_NO_OPPONENT3);
                    }
                }
            }
            else if (evt is EvtGetRoleVar)
            {
                // For PvP and war the single-player PvP map is loaded before the role data is
                // read.
                if (toMode == GameMode.MODE_PVP || toMode == GameMode.MODE_WAR)
                {
                    XCDataManager.instance.LoadSingleMap(-1, -1, SinglePlayData.Instance.PvpMap);
                }
                eGRV = evt as EvtGetRoleVar;
                eGRV.getData();
                // PvP and war finish here, with no build-data request. Normal battle asks for the
                // match layout, and city battle asks for the city-war layout.
                if (toMode == GameMode.MODE_PVP || toMode == GameMode.MODE_WAR)
                {
                    if (changeModeCompleteDelegate != null)
                    {
                        changeModeCompleteDelegate(toMode);
                    }
                    (EFCamera.instance.activeSceneManager as XCPVPSceneManager).InitHeroBattle();
                }
                else if (toMode == GameMode.MODE_Battle)
                {
                    GetOpponentMatchMapData();
                }
                else if(toMode == GameMode.MODE_CITY_Battle)
                {
                    GetOpponentCWMapData();
                }
            }
            else if (evt is EvtGetAllBuildData)
            {
                // Last step of a normal or city battle switch: recording starts, the opponent's
                // layout is converted and loaded, the mode change completes and the lock is
                // released.
                eGABD = evt as EvtGetAllBuildData;
                XCReplayManager.instance.StartRecord();
                XCPlayerManager.instance.Opponent.BuildData = EFGlobal.instance.ToLocalBuildFormat(eGABD.getData());
                XCDataManager.instance.LoadFromString(XCPlayerManager.instance.Opponent.BuildData);
                if (changeModeCompleteDelegate != null)
                {
                    changeModeCompleteDelegate(toMode);
                }
                if (searchOpponentComplete != null)
                {
                    searchOpponentComplete();
                }
                // This is the timestamp Update uses for the view countdown.
                WaitStartTime = Convert.ToInt32(EFGlobal.ServerTimeStamp);
                isLock = false;
            }
        }
        else if (toMode == GameMode.MODE_Friend)
        {
            // In friend mode the role reply pushes a FriendMap event that carries the friend's
            // troops; when that event comes back, it loads the map, adds the troops and finishes
            // the switch.
            if (evt is EvtGetRoleVar)
            {
                eGRV = evt as EvtGetRoleVar;
                eGRV.getData();
                WorseAgent.PushMessage(new EvtGetAllBuildData.FriendMap(eGRV.GetFriendTroops()));
            }
            else if (evt is EvtGetAllBuildData.FriendMap)
            {
                EvtGetAllBuildData.FriendMap efm = (EvtGetAllBuildData.FriendMap)evt;
                XCPlayerManager.instance.Opponent.BuildData = EFGlobal.instance.ToLocalBuildFormat(efm.getData());
                XCDataManager.instance.LoadFromString(XCPlayerManager.instance.Opponent.BuildData);
                efm.AddFriendTroops();
                if (changeModeCompleteDelegate != null)
                {
                    changeModeCompleteDelegate(GameMode.MODE_Friend);
                }

                isLock = false;
            }
        }
        else if (toMode == GameMode.MODE_Build)
        {
            // Login chain in build mode, started by GetNewsByLang in Start: fast battle log,
            // battle IDs, battle results, mails, items, then the next award time.
            if (evt is EvtGetFastBattleLog)
            {
                eGFBL = evt as EvtGetFastBattleLog;
                // The fast log window opens now only if no news is waiting. The flag is set either
                // way, which holds back the daily award.
                if (eGFBL.getData() && !TutRoot.sTutorialMode)
                {
                    if (!NeedNews)
                    {
                        XCGameManager.instance.FastLogUI.SetActive(true);
                    }
                    NeedFastBattleLog = true;
                }
                // Every fast log entry with ReputationPoint above 0 adds 1 to the battle-win
                // achievement. This runs whether or not getData succeeded.
                foreach (var battleLogItem in XCPlayerManager.instance.fastBattleLog)
                {
                    if (battleLogItem.ReputationPoint > 0)
                    {
                        AchievementPreData.UpdateAchievement((int)AchievementPreData.Key.WIN_BATTLE, 1);
                    }
                }
                GetBattleIds();
            }
            else if (evt is EvtGetBattleIds)
            {
                eGBIds = evt as EvtGetBattleIds;
                eGBIds.getData();
                GetBattleResult(eGBIds.BattleIDList);
            }
            else if (evt is EvtGetBattleResult)
            {
                eGBRes = evt as EvtGetBattleResult;
                eGBRes.getData();
                GetAllMails();
            }
            else if (evt is EvtGetAllMail)
            {
                eGAM = evt as EvtGetAllMail;
                eGAM.getData();
                // Only the login chain goes on to items and the task request. A refresh from
                // UpdateAllMails just redraws the inbox.
                if (!isUpdateMails)
                {
                    GetAllItems();
                    new EmpireForce.EvtEmpireTaskRequest();
                }
                else
                {
                    EmpireAndRankUI.instance.InboxRefreshed();
                }
            }
            else if (evt is EvtGetAllItems)
            {
                eGAI = evt as EvtGetAllItems;
                eGAI.getData();
                GetNextAwardTime();
            }
            else if (evt is EvtGetNextAwardTime)
            {
                EvtGetNextAwardTime eGNAT = evt as EvtGetNextAwardTime;
                eGNAT.getData();
                // Lets NeedUpdateAwardTime send a new request.
                NeedUpdateRewardTime = false;
                
                EFGlobal.instance.InitFeedBack();
                IsLoadDataComplete = true;
                // During the tutorial no daily award is queued.
                if (!TutRoot.sTutorialMode)
                {
                    NeedDailyAward = true;
                }
            }
            else if (evt is EvtAttackAppointPlayer)
            {
                eAAP = evt as EvtAttackAppointPlayer;
                // Revenge accepted: opponent, battle ID and points are stored, loot and time are
                // zeroed, and the transition starts.
                if (eAAP.getData())
                {
                    XCPlayerManager.instance.Opponent.GUID = eAAP.opponet_id;
                    XCPlayerManager.instance.battleData.BattleID = eAAP.battle_id;
                    XCPlayerManager.instance.battleData.AttackPoints = eAAP.attackPoints;
                    XCPlayerManager.instance.battleData.BeAttackPoints = eAAP.beAttackPoints;
                    XCPlayerManager.instance.battleData.LootGold = 0;
                    XCPlayerManager.instance.battleData.LootOil = 0;
                    XCPlayerManager.instance.battleData.BattleTime = 0;
                    OnRevengeClick();
                }
                else
                {
                    // On refusal the button lock is released. Each known target status shows its
                    // own tip; any other status shows nothing.
                    isBtnLock = false;
                    if (eAAP.target_status == "online")
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.GetString("SCM_NOATTACKFORONLINE"));
                    }
                    else if (eAAP.target_status == "onattack")
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.GetString("SCM_NOATTACKFORUNDERATTACK"));
                    }
                    else if (eAAP.target_status == "onshield")
                    {
                        EFGlobal.instance.popupTips.PushTip(string.Format(COCLocalization.L.GetString("SCM_NOATTACKFORSHIELD"), EFUtility.ConvertToString(eAAP.time)));
                    }
                }
            }
            else if (evt is EvtGetGem)
            {
                (evt as EvtGetGem).getData();
            }
            else if (evt is EvtRedCheck)
            {
                eChek = evt as EvtRedCheck;
                // A result of 0 is treated as success, and only then is the event score updated.
                if (eChek.getData() == 0)
                {
                    EmpireTaskExtraData.Instance.EventScore = (int)eChek.retRed;
                }
            }
            else if (evt is EvtGetGift)
            {
                int ret = (evt as EvtGetGift).getData();
                OptionUI.instance.mGiftCodeUI.CheckReturn(ret);
            }
            else if (evt is EvtGetActivities)
            {
                // The task list opens only on success, but the processing mask is hidden either
                // way.
                if (((EvtGetActivities)evt).getData())
                    DailyTaskUI.instance.ShowTask();
                ProcessingMask.Hide();
            }
            else if (evt is EvtGetActivitiesRange)
            {
                ((EvtGetActivitiesRange)evt).getData();
                DailyTaskUI.instance.ShowRank();
            }
            else if (evt is EvtGetActivitiesRankReward)
            {
                ((EvtGetActivitiesRankReward)evt).getData();
                ProcessingMask.Hide();
            }
            else if (evt is EvtGetActivitiesTaskReward)
            {
                ((EvtGetActivitiesTaskReward)evt).getData();
                ProcessingMask.Hide();
            }
            else if (evt is EvtGetActivitieConfig)
            {
                ((EvtGetActivitieConfig)evt).getData();
                ProcessingMask.Hide();
            }
            else if (evt is EvtGetWelfares)
            {
                ((EvtGetWelfares)evt).getData();
            }
            else if (evt is EvtGetWelfareReward)
            {
                ((EvtGetWelfareReward)evt).getData();
                ProcessingMask.Hide();
            }
            else if (evt is EvtJoinWelfare)
            {
                ((EvtJoinWelfare)evt).getData();
                ProcessingMask.Hide();
            }
            else if (evt is EvtSetHead)
            {
                ((EvtSetHead)evt).getData();
            }
            else if (evt is EvtUnlockHead)
            {
                ((EvtUnlockHead)evt).getData();
            }
            else if (evt is EvtGetLeagueLeadboard)
            {
                ((EvtGetLeagueLeadboard)evt).getData();
            }
            else if (evt is EvtBattleChallenge)
            {
                // The mask shown by StartChallengeBattle is hidden before the reply is read.
                ProcessingMask.Hide();
                battleChallenge = evt as EvtBattleChallenge;
                if (battleChallenge.getData())
                {
                    //Close EmpireAndRankUI.
                    EmpireAndRankUI.instance.SendMessage("OnCloseClick", SendMessageOptions.DontRequireReceiver);
                    XCPlayerManager.instance.Opponent.GUID = battleChallenge.opponet_id;
                    XCPlayerManager.instance.battleData.BattleID = battleChallenge.battle_id;
                    XCPlayerManager.instance.battleData.AttackPoints = battleChallenge.attackPoints;
                    XCPlayerManager.instance.battleData.BeAttackPoints = battleChallenge.beAttackPoints;
                    XCPlayerManager.instance.battleData.LootGold = 0;
                    XCPlayerManager.instance.battleData.LootOil = 0;
                    XCPlayerManager.instance.battleData.BattleTime = 0;
                    XCPlayerManager.instance.isSingleChallenge = battleChallenge.isSingle;

                    OnChallengeClick();
                }
                else
                {
                    // Codes -1 to -11 each show their own tip; any other failure code shows
                    // nothing.
                    if (battleChallenge.retCode == -1)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips1);
                    }
                    else if (battleChallenge.retCode == -2)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips2);
                    }
                    else if (battleChallenge.retCode == -3)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips3);
                    }
                    else if (battleChallenge.retCode == -4)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips4);
                    }
                    else if (battleChallenge.retCode == -5)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips5);
                    }
                    else if (battleChallenge.retCode == -6)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips6);
                    }
                    else if (battleChallenge.retCode == -7)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips7);
                    }
                    else if (battleChallenge.retCode == -8)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips8);
                    }
                    else if (battleChallenge.retCode == -9)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips9);
                    }
                    else if (battleChallenge.retCode == -10)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips10);
                    }
                    else if (battleChallenge.retCode == -11)
                    {
                        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.IBT_ChallengeTips11);
                    }
                }
            }
        }
        else if (toMode == GameMode.MODE_Replay)
        {
            if (evt is EvtGetBattleLog)
            {
                eGBL = evt as EvtGetBattleLog;
                if (eGBL.getData())
                {                    
                    XCReplayManager.instance.StartReplay();
                    // Loads whatever Opponent.BuildData holds after the log has been read, then
                    // completes the switch to replay.
                    XCDataManager.instance.LoadFromString(XCPlayerManager.instance.Opponent.BuildData);
                    if (changeModeCompleteDelegate != null)
                    {
                        changeModeCompleteDelegate(GameMode.MODE_Replay);
                    }
                    isLock = false;
                }
                else
                {
                    isLock = false;
                    // With no battle log, the lock is released and the dialog leads back to build
                    // mode.
                    DialogUI.InitSimpleA(XCGameManager.instance.ReplayToBuild, COCLocalization.L.IET_NOBATTLELOG2);
                }
            }
        }
        else if (toMode == GameMode.MODE_FORMEDIT)
        {
            // Form edit needs two replies: the layout goes into Player.BuildEditData, then hero
            // positions are requested, and their reply finishes the switch.
            if (evt is EvtGetAllBuildData)
            {
                eGABD = evt as EvtGetAllBuildData;
                XCPlayerManager.instance.Player.BuildEditData = EFGlobal.instance.ToLocalBuildFormat(eGABD.getData());
                GetEditHeroPos();
            }
            else if (evt is EmpireForce.EvtGetHeroPos)
            {
                ((EmpireForce.EvtGetHeroPos)evt).getData();
                XCDataManager.instance.InitEditBuildData();
                if (changeModeCompleteDelegate != null)
                {
                    changeModeCompleteDelegate(GameMode.MODE_FORMEDIT);
                }
                isLock = false;
            }
        }
        return true;
    }

    void GetEditHeroPos()
    {
        EmpireForce.EvtGetHeroPos heroPosEvent = new EmpireForce.EvtGetHeroPos();
        heroPosEvent.setData();
        WorseAgent.PushMessage(heroPosEvent);
    }
    #region Welfare
    /// <summary>
    /// Requests the welfare list with the flag set to true. Update calls it once the login chain
    /// has finished.
    /// </summary>
    void GetPreWelfares()
    {
        EvtGetWelfares eGetWelfares = new EvtGetWelfares();
        eGetWelfares.setData(true);
        WorseAgent.PushMessage(eGetWelfares);
    }
    #endregion


    #region Revenge
    /// <summary>
    /// Clears any active shield, marks the revenged log entry, and starts the fade.
    /// RevenageCloudFadeInEnd moves to battle when the fade ends.
    /// </summary>
    void OnRevengeClick()
    {
        if (XCPlayerManager.instance.Player.GetShieldTime() != 0)
        {
            EFGlobal.instance.ClearPlayerShield();
        }
        SetRevengeFlag();
        CloudFadeUI.instance.FadeIn();
        CloudFadeUI.instance.animEndDelegate = RevenageCloudFadeInEnd;
    }
    #endregion

    #region Challenge
    /// <summary>
    /// The fade-end callback moves from build mode to battle.
    /// </summary>
    void OnChallengeClick()
    {
        CloudFadeUI.instance.FadeIn();
        CloudFadeUI.instance.animEndDelegate = ChallengCloudFadeInEnd;
    }

    void ChallengCloudFadeInEnd()
    {
        XCGameManager.instance.BuildToBattle();
    }
    #endregion

    #region Battle City Battle

    /// <summary>
    /// Shows the processing mask and stores the target city before creating the begin-attack event.
    /// </summary>
    public void GoCityBattle(CWCityData city, int[] pathList)
    {
        ProcessingMask.Show();
        XCPlayerManager.instance.CityBattleCityData = city;
        new EmpireForce.EvtCityWarBeginAttack(city, pathList);
    }

    /// <summary>
    /// battleType is set before the fade so that GoToBattleMode takes the city-battle path when the
    /// switch arrives.
    /// </summary>
    public void OnMapBattleClick()
    {
        battleType = BattleType.CityBattle;
        CloudFadeUI.instance.FadeIn();
        CloudFadeUI.instance.animEndDelegate = MapBattleCloudFadeInEnd;
    }

    void MapBattleCloudFadeInEnd()
    {
        // Closes the battle choice window, then switches to city battle.
        BattleChooseUI.instance.SendMessage("Close", true);
        XCGameManager.instance.BuildToCityBattle();
    }
    #endregion

    #region PvP Battle

    public void OnPvPBattleClick()
    {
        battleType = BattleType.PvPBattle;
        CloudFadeUI.instance.FadeIn();
        CloudFadeUI.instance.animEndDelegate = PvPBattleCloudFadeInEnd;
    }

    void PvPBattleCloudFadeInEnd()
    {
        // Closes the battle choice window, then switches to PvP.
        BattleChooseUI.instance.SendMessage("Close", true);
        XCGameManager.instance.BuildToPVPBattle();
    }
    #endregion

    #region War Battle

    public void OnWarBattleClick()
    {
        battleType = BattleType.WarBattle;
        CloudFadeUI.instance.FadeIn();
        CloudFadeUI.instance.animEndDelegate = WarBattleCloudFadeInEnd;
    }

    void WarBattleCloudFadeInEnd()
    {
        // Closes the battle choice window, then switches to war.
        BattleChooseUI.instance.SendMessage("Close", true);
        XCGameManager.instance.BuildToWarBattle();
    }

    #endregion

    /// <summary>
    /// Marks every battle log entry whose BattleId equals AttackBattleID, set by
    /// AttackPlayerWithID.
    /// </summary>
    void SetRevengeFlag()
    {
        foreach (BattleLogData item in XCPlayerManager.instance.battleLog)
        {
            if (item.BattleId == AttackBattleID)
            {
                item.IsRevenged = true;
            }
        }
    }

    /// <summary>
    /// The button lock from AttackPlayerWithID is released only once the transition has begun.
    /// </summary>
    void RevenageCloudFadeInEnd()
    {
        XCGameManager.instance.BuildToBattle();
        isBtnLock = false;
    }

    public void OnFormEditClick(int no)
    {
        formEditMapNo = no;
        CloudFadeUI.instance.FadeIn();
        CloudFadeUI.instance.animEndDelegate = FormEditCloudFadeInEnd;
    }

    /// <summary>
    /// If a command call was sent, the switch waits for its reply in snsReceived, which calls
    /// FormEditCmdsCallEnd. If not, the switch runs at once. The result passed in does not change
    /// whether the switch happens.
    /// </summary>
    void FormEditCloudFadeInEnd()
    {
        EFGameManager GM = EFGameManager.instance;
        if (GM.UseGemCheck())
        {
            GM.onGemCheckComplete = new Action<bool>(FormEditCmdsCallEnd);
        }
        else
        {
            FormEditCmdsCallEnd(false);
        }
    }

    void FormEditCmdsCallEnd(bool b)
    {
        XCGameManager.instance.BuildToFormEdit(formEditMapNo);
    }

    /// <summary>
    /// Resets the battle state so that Update waits for a new map load, then sends the request that
    /// fits battleType.
    /// </summary>
    void GoToBattleMode()
    {
        isBattleRealyStart = false;
        isBattleRealyEnd = false;
        BattleViewMode = true;
        WaitStartTime = 0;
        switch (battleType)
        {
            case BattleType.NormalBattle:
                AutoMatchGame();
                break;
            case BattleType.AppointBattle:
                GetOpppnentRoleData();
                break;
            // A local battle needs no server data and completes the switch at once.
            case BattleType.LocalBattle:
                XCDataManager.instance.SetupLocalLevel();
                if (changeModeCompleteDelegate != null)
                {
                    changeModeCompleteDelegate(toMode);
                }
                isLock = false;
                break;
            case BattleType.CityBattle:
                // City battle requests role data with the city-war flag set.
                GetOpppnentRoleData(true);
                break;
            case BattleType.PvPBattle:
            case BattleType.WarBattle:
                GetOpppnentRoleData();
                // PvP and war release the lock right away; the role-data reply completes the
                // switch later.
                isLock = false;
                break;
            case BattleType.ChallengeBattle:

                GetOpppnentRoleData();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A friend visit is role data requested with mode 2; replies are then routed by toMode being
    /// MODE_Friend.
    /// </summary>
    void GoToFriendMode()
    {
        EFCamera.instance.SetGameMode(GameMode.MODE_Friend);
        VisitFriend();
    }
    /// <summary>
    /// Search next opponent used to dealing with search mode button hit.
    /// </summary>
    public void SearchNextOpponet()
    {
        // Ignored while a mode switch or search is still waiting for the server. The new search
        // itself is sent by snsReceived when the status-change reply arrives with isSearchNext
        // set.
        if (isLock)
        {
            return;
        }
        //Set battle lock to prevent too much hit before server response.
        isLock = true;
        //Prepare for getting another player's info.
        isSearchNext = true;
        // Both phase flags are reset, so the next opponent starts again in view mode.
        EFGlobal.instance.SetOpponentBattleEndStatus();
        isBattleRealyStart = false;
        BattleViewMode = true;
    }

    /// <summary>
    /// A local battle only sends data, and only if it really started. Other battles upload with
    /// achievement points if started, update the opponent when one was found, and end replay
    /// recording.
    /// </summary>
    public void EndBattle()
    {
        if (battleType == BattleType.LocalBattle)
        {
            if (isBattleRealyStart)
            {
                BindAllSendData();
            }
        }
        else
        {
            // In reset mode it returns before isBattleRealyEnd is set.
            if (EFGlobal.isInResetMode)
            {
                return;
            }
            if (isBattleRealyStart)
            {
                SaveBattleDataImmediate(true);
            }
            // "-1" is the marker set when a search failed.
            if (XCPlayerManager.instance.Opponent.GUID != "-1")
            {
                // Clearing isSearchNext makes the status reply hand out rewards instead of
                // searching again.
                isSearchNext = false;
                EFGlobal.instance.SetOpponentBattleEndStatus();
                if (isBattleRealyStart)
                {
                    EFGlobal.instance.SetOpponentRoleVar();
                }
            }
            XCReplayManager.instance.recordEnd = true;
        }
        isBattleRealyEnd = true;
    }

    /// <summary>
    /// Sends the earned star count to the server whether or not the real battle started, then ends
    /// recording.
    /// </summary>
    public void EndChallengeBattle(int star)
    {
        if (isBattleRealyStart)
        {
            BindAllSendData();
        }
        EvtBattleEndChallenge eEnd = new EvtBattleEndChallenge();
        eEnd.setData(star);
        WorseAgent.PushMessage(eEnd);
        XCReplayManager.instance.recordEnd = true;
        isBattleRealyEnd = true;
    }
    /// <summary>
    /// Change game mode, between build, battle and free mode/
    /// </summary>
    /// <param name="mode"></param>
    public void ChangeGameMode(GameMode mode)
    {
        // Ignored while a switch is pending. Switches to build mode complete at once through
        // GoToBuildMode; the others send requests and leave the lock set until their reply clears
        // it.
        if (isLock)
        {
            return;
        }
        //Lock changing mode before server's response.
        isLock = true;
        // The old target becomes the source, so the branches below can depend on the pair.
        fromMode = toMode;
        toMode = mode;
        Debug.Log("toMode" + toMode);
        if (toMode == GameMode.MODE_Build && fromMode == GameMode.MODE_Battle)
        {
            // The search history is cleared only when leaving a normal battle.
            searchQueue.Clear();
            EFCamera.instance.SetGameMode(GameMode.MODE_Build);
            GoToBuildMode();
        }
        else if (toMode == GameMode.MODE_Build && fromMode == GameMode.MODE_CITY_Battle)
        {
            EFCamera.instance.SetGameMode(GameMode.MODE_Build);
            GoToBuildMode();
        }
        else if (toMode == GameMode.MODE_Build && fromMode == GameMode.MODE_PVP)
        {
            EFCamera.instance.SetGameMode(GameMode.MODE_Build);
            GoToBuildMode();
        }
        else if (toMode == GameMode.MODE_Build && fromMode == GameMode.MODE_WAR)
        {
            EFCamera.instance.SetGameMode(GameMode.MODE_Build);
            GoToBuildMode();
        }
        else if (toMode == GameMode.MODE_Build && fromMode == GameMode.MODE_Friend)
        {
            EFCamera.instance.SetGameMode(GameMode.MODE_Build);
            GoToBuildMode();
        }
        else if (toMode == GameMode.MODE_Build && fromMode == GameMode.MODE_Replay)
        {
            EFCamera.instance.SetGameMode(GameMode.MODE_Build);
            GoToBuildMode();
        }
        else if (toMode == GameMode.MODE_Build && fromMode == GameMode.MODE_FORMEDIT)
        {
            EFCamera.instance.SetGameMode(GameMode.MODE_Build);
            GoToBuildMode();
        }
        else if (toMode == GameMode.MODE_Friend)
        {
            // Pending data is sent before leaving for a friend's base.
            BindAllSendData();
            GoToFriendMode();
        }
        else if (toMode == GameMode.MODE_Battle)
        {
            BindAllSendData();
            EFCamera.instance.SetGameMode(GameMode.MODE_Battle);
            GoToBattleMode();
        }
        else if (toMode == GameMode.MODE_Replay)
        {
            // Replay loads the log for the battle ID now in battleData.
            GetBattleLog(XCPlayerManager.instance.battleData.BattleID);
        }
        else if (toMode == GameMode.MODE_CITY_Battle)
        {
            BindAllSendData();
            EFCamera.instance.SetGameMode(GameMode.MODE_CITY_Battle);
            GoToBattleMode();
        }
        else if (toMode == GameMode.MODE_PVP)//PVP模式
        {
            BindAllSendData();
            EFCamera.instance.SetGameMode(GameMode.MODE_PVP);
            GoToBattleMode();
        }
        else if (toMode == GameMode.MODE_WAR)//WAR模式
        {
            BindAllSendData();
            EFCamera.instance.SetGameMode(GameMode.MODE_WAR);
            GoToBattleMode();
        }
        else if (toMode == GameMode.MODE_FORMEDIT)
        {
            EFCamera.instance.SetGameMode(GameMode.MODE_FORMEDIT);
            // The layout number comes from XCGameManager.FormMapNo.
            GetFormMapData();
        }
    }

    /// <summary>
    /// Dialog callback: goes back to build mode whatever answer is given.
    /// </summary>
    void OnNoOpponentFind(bool ret)
    {
        XCGameManager.instance.SendMessage("BattleToBuild", SendMessageOptions.DontRequireReceiver);
    }

    void OnErrorGameStatus(bool ret)
    {
    }

    /// <summary>
    /// A build switch needs no server data, so it completes and unlocks at once.
    /// </summary>
    void GoToBuildMode()
    {
        if (changeModeCompleteDelegate != null)
        {
            changeModeCompleteDelegate(GameMode.MODE_Build);
        }
        isLock = false;
    }

    /// <summary>
    /// Runs once per battle. If the view phase is still on, as when the player starts before the
    /// timeout, the battle clock starts now; if Update already ended the view phase, its start time
    /// is kept.
    /// </summary>
    public void StartRealyBattle()
    {
        if (!isBattleRealyStart)
        {
            if (EFGlobal.isInResetMode)
            {
                return;
            }
            isBattleRealyStart = true;
            if (BattleViewMode)
            {
                BattleStartTime = Convert.ToInt32(EFGlobal.ServerTimeStamp);
            }
            BattleViewMode = false;

            if (realBattleStart != null)
            {
                realBattleStart();
            }
            XCPlayerManager.instance.Player.InitBattleAcheivePoint();
            XCPlayerManager.instance.Opponent.InitBattleAcheivePoint();

            // Outside the tutorial, a map snapshot is saved for normal, appointed and challenge
            // battles only.
            if (!TutRoot.sTutorialMode)
            {
                if (instance.battleType == BattleType.NormalBattle || instance.battleType == BattleType.AppointBattle || instance.battleType == BattleType.ChallengeBattle)
                {
                    SaveBattleMap();
                }
            }
        }
    }

    void SaveBattleMap()
    {
        EvtSaveBattleMap eSBM = new EvtSaveBattleMap();
        eSBM.setData();
        WorseAgent.PushMessage(eSBM);
    }

    /// <summary>
    /// Asks for the player's own layout for form edit.
    /// </summary>
    void GetFormMapData()
    {
        EvtGetAllBuildData eGAB = new EvtGetAllBuildData();
        eGAB.setData(true, XCGameManager.instance.FormMapNo);
        WorseAgent.PushMessage(eGAB);
    }

    public void GetGemData()
    {
        EvtGetGem eGem = new EvtGetGem();
        eGem.setData();
        WorseAgent.PushMessage(eGem);
    }

    /// <summary>
    /// Asks for the opponent's layout in match form.
    /// </summary>
    void GetOpponentMatchMapData()
    {
        EvtGetAllBuildData eGAB = new EvtGetAllBuildData();
        eGAB.setData(false, EvtGetAllBuildData.LayoutType.Match);
        WorseAgent.PushMessage(eGAB);
    }

    /// <summary>
    /// Asks for the opponent's layout in city-war form.
    /// </summary>
    void GetOpponentCWMapData()
    {
        EvtGetAllBuildData eGAB = new EvtGetAllBuildData();
        eGAB.setData(false, EvtGetAllBuildData.LayoutType.CityWar);
        WorseAgent.PushMessage(eGAB);
    }

    /// <summary>
    /// Mode 1 is used for battles and mode 2 for friend visits. The city-war flag is set only by
    /// the city-battle path.
    /// </summary>
    void GetOpppnentRoleData(bool isCityWar = false, int mode = 1)
    {
        EvtGetRoleVar eGR = new EvtGetRoleVar();
        eGR.setData(mode, isCityWar);
        WorseAgent.PushMessage(eGR);
    }

    void AutoMatchGame()
    {
        EvtSearchOpponent eSO = new EvtSearchOpponent();
        eSO.setData();
        WorseAgent.PushMessage(eSO);
    }

    void GetFastBattleLogs()
    {
        EvtGetFastBattleLog eGFBL = new EvtGetFastBattleLog();
        eGFBL.setData();
        WorseAgent.PushMessage(eGFBL);
    }

    void GetBattleIds()
    {
        EvtGetBattleIds eGBIds = new EvtGetBattleIds();
        eGBIds.setData();
        WorseAgent.PushMessage(eGBIds);
    }

    void GetBattleResult(List<string> battleIDList)
    {
        EvtGetBattleResult eGBR = new EvtGetBattleResult();
        eGBR.setData(battleIDList);
        WorseAgent.PushMessage(eGBR);
    }

    void VisitFriend()
    {
        GetOpppnentRoleData(false, 2);
    }

    void GetBattleLog(string battleID)
    {
        EvtGetBattleLog eGBL = new EvtGetBattleLog();
        eGBL.setData(battleID);
        WorseAgent.PushMessage(eGBL);
    }

    /// <summary>
    /// The flag is read when the reply arrives, so whichever of GetAllMails or UpdateAllMails was
    /// called last decides how the reply is handled.
    /// </summary>
    public void GetAllMails()
    {
        EvtGetAllMail eGAM = new EvtGetAllMail();
        eGAM.setData(false);
        WorseAgent.PushMessage(eGAM);
        isUpdateMails = false;
    }

    public void UpdateAllMails(bool isLevelUp = false)
    {
        EvtGetAllMail eGAM = new EvtGetAllMail();
        eGAM.setData(isLevelUp);
        WorseAgent.PushMessage(eGAM);
        isUpdateMails = true;
    }

    public void GetAllItems()
    {
        EvtGetAllItems eGAI = new EvtGetAllItems();
        eGAI.setData();
        WorseAgent.PushMessage(eGAI);
    }

    /// <summary>
    /// Shows announcements when any are unread and marks NeedNews outside the tutorial. It always
    /// starts the login chain with the fast battle log request.
    /// </summary>
    public void GetNewsByLang()
    {
        if (XCPlayerManager.instance.announcemnets.Count > 0 && XCPlayerManager.instance.CheckNewsCount() > 0)
        {
            if (!TutRoot.sTutorialMode)
            {
                NeedNews = true;
            }
            AnnounceLog.instance.Display();
        }
        GetFastBattleLogs();
    }

    public void GetNextAwardTime()
    {
        EvtGetNextAwardTime eGNAT = new EvtGetNextAwardTime();
        eGNAT.setData();
        WorseAgent.PushMessage(eGNAT);
    }

    /// <summary>
    /// Sends at most one award-time request at a time; the reply clears the flag.
    /// </summary>
    public void NeedUpdateAwardTime()
    {
        if (!NeedUpdateRewardTime)
        {
            NeedUpdateRewardTime = true;
            GetNextAwardTime();
        }
    }

    /// <summary>
    /// The button lock blocks repeated attacks until a refused reply or the end of the transition
    /// releases it.
    /// </summary>
    public void AttackPlayerWithID(string uid, string battleID)
    {
        if (isBtnLock)
        {
            return;
        }
        isBtnLock = true;

        battleType = BattleType.AppointBattle;
        EvtAttackAppointPlayer eAAP = new EvtAttackAppointPlayer();
        eAAP.setData(uid, battleID);
        WorseAgent.PushMessage(eAAP);
        AttackBattleID = battleID;
    }

    /// <summary>
    /// Shows the processing mask until the challenge reply arrives.
    /// </summary>
    public void StartChallengeBattle(string uid,bool single)
    {
        ProcessingMask.Show();
        battleType = BattleType.ChallengeBattle;
        EvtBattleChallenge eBC = new EvtBattleChallenge();
        eBC.setData(uid, single);
        WorseAgent.PushMessage(eBC);
    }

    /// <summary>
    /// The local battle's end: the level's stars go into single (the rebirth count kept) and are
    /// saved with the purse, which the loot filled as it was taken.
    /// </summary>
    public void SetSingleLevelData(int star)
    {
        // Splits the stored value into a rebirth count and a played value; only the rebirth count
        // is kept.
        int played;
        int rebirth = RuntimeSingle.Unpack((int)single, out played);
        // For example, rebirth 2 and star 3 give 2 * StarsPerRebirth + 3.
        single = (WorseInt)(rebirth * RuntimeSingle.StarsPerRebirth + star);
        EvtSetRoleVar save = new EvtSetRoleVar();
        save.setData(true);
        save.AddData("single", (int)single);
        WorseAgent.PushMessage(save);
    }

    #region Check Red and Speed
    public void ServerCheckRed(int num)
    {
        EvtRedCheck eChek = new EvtRedCheck();
        eChek.setData(num);
        WorseAgent.PushMessage(eChek);
    }

    public void TrainSpeedUp(EvtSpeedup.SpeedUpType type)
    {
        EvtSpeedup eSpe = new EvtSpeedup(type);
        WorseAgent.PushMessage(eSpe);
    }

    #endregion

    /// <summary>
    /// Does nothing in reset mode, edit mode or the tutorial. isPlayer chooses the player's own
    /// layout or the opponent's, and the event is pushed only when setData reports true.
    /// </summary>
    public void SaveMapDataImmediate(bool isPlayer = true)
    {
        if (EFGlobal.isInResetMode)
        {
            return;
        }
        if (EFGlobal.instance.isEditMode)
        {
            return;
        }
        if (TutRoot.sTutorialMode)
        {
            return;
        }
        if (isPlayer)
        {
            EvtSetAndDeleteBuildDatas eSaveBP = new EvtSetAndDeleteBuildDatas();
            if (eSaveBP.setData(true))
            {
                WorseAgent.PushMessage(eSaveBP);
            }
        }
        else
        {
            EvtSetAndDeleteBuildDatas eSaveOP = new EvtSetAndDeleteBuildDatas();
            if (eSaveOP.setData(false))
            {
                WorseAgent.PushMessage(eSaveOP);
            }
        }
    }

    /// <summary>
    /// With the flag, the achievement points are computed and given in opposite signs: 12 gives the
    /// player +12 and the opponent -12. Then the shield, end-of-battle data and common data are
    /// sent. Outside challenge battles the opponent's layout and role data are sent as well, and
    /// finally the battle log. Without the flag, only the common data is sent.
    /// </summary>
    public void SaveBattleDataImmediate(bool needUploadAcheivementPoint = false)
    {
        if (EFGlobal.isInResetMode)
        {
            return;
        }

        XCBattleSceneManager xbs = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        if (needUploadAcheivementPoint)
        {
            int acheivePoint = xbs.CalcAcheivementPoint();
            XCPlayerManager.instance.Player.SetBattleAcheivePoint(acheivePoint);
            XCPlayerManager.instance.Opponent.SetBattleAcheivePoint(-acheivePoint);

            int playerAcheivePoint = XCPlayerManager.instance.Player.GetAcheivePoint();
            AchievementPreData.UpdateAchievementMax((int)AchievementPreData.Key.MAX_REPUTATION, playerAcheivePoint);
            // Challenge battles send no shield event.
            if (instance.battleType != BattleType.ChallengeBattle)
            {
                EvtSetBeAttackedShield eBA = new EvtSetBeAttackedShield();
                WorseAgent.PushMessage(eBA);
            }
            //Send shared data
            EvtEndBattle eEB = new EvtEndBattle();
            if (eEB.setData())
            {
                WorseAgent.PushMessage(eEB);
            }
            //Send other common data including mission and attachment.
            BindAllSendData();
            //Send player own build data.
            if (instance.battleType != BattleType.ChallengeBattle)
            {
                SaveMapDataImmediate(false);
                //Send opponent's common data.
                EFGlobal.instance.SetOpponentRoleVar();
            }
            
            //Save Battle Log
            EvtSaveBattleLog eSBL = new EvtSaveBattleLog();
            // The battle log is sent through WorseAgent.SendMessage, while the other events here
            // use PushMessage.
            if (eSBL.setData())
            {
                WorseAgent.SendMessage(eSBL);
            }
        }
        else
        {
            //Send other common data including mission and attachment.
            BindAllSendData();
        }


    }

    /// <summary>
    /// Gem check.
    /// </summary>
    public bool UseGemCheck()
    {
        // Returns true only when a command call was pushed; that call's reply in snsReceived then
        // runs onGemCheckComplete. It resets deltaTime, which delays the next timed save.
        if (EFGlobal.isInResetMode)
        {
            return false;
        }
        if (EFGlobal.instance.isEditMode)
        {
            return false;
        }
        if (TutRoot.sTutorialMode)
        {
            return false;
        }
        EvtCmdCall cmds = new EvtCmdCall();
        deltaTime = 0.0f;
        if (cmds.setData())
        {
            WorseAgent.PushMessage(cmds);
            return true;
        }
        return false;
    }

    public void GetGiftCode(string code)
    {
        EvtGetGift eGetGift = new EvtGetGift();
        eGetGift.setData(code);
        WorseAgent.PushMessage(eGetGift);
    }
    /// <summary>
    /// Bind all send data for trigger.
    /// </summary>
    /// <param name="isQuit"></param>
    public void BindAllSendData(bool isQuit = false)
    {
        // Skipped in reset mode, edit mode, the tutorial and while the processing mask is showing.
        if (EFGlobal.isInResetMode)
        {
            return;
        }
        if (EFGlobal.instance.isEditMode || ProcessingMask.IsActive)
        {
            return;
        }
        if (TutRoot.sTutorialMode)
        {
            return;
        }
        EvtCmdCall cmds = new EvtCmdCall();
        // Pushed only when setData reports true. When it reports false while quitting, an offline
        // event is created instead.
        if (cmds.setData(isQuit))
        {
            WorseAgent.PushMessage(cmds);
        }
        else if (isQuit)
        {
            new EvtOffline();
        }
        //Sync tasks
        if (EmpireTaskExtraData.IsNeedSync)
        {
            new EmpireForce.EvtEmpireTaskUpdate(false, null);
        }
        // deltaTime is shared, so this restarts both the build save timer and the battle upload
        // timer.
        deltaTime = 0.0f;
    }
    /// <summary>
    /// Bind Data when quit.
    /// </summary>
    public void QuitSave(bool isQuit)
    {
        // Nothing is sent in a battle. In build mode the tutorial sends its own command call and
        // other cases go through BindAllSendData. Queued messages are flushed in every mode
        // outside reset and edit mode.
        if (EFGlobal.isInResetMode)
        {
            return;
        }
        if (EFGlobal.instance.isEditMode)
        {
            return;
        }
        if (toMode == GameMode.MODE_Battle)
        {
            //No against app quit.
        }
        else if (toMode == GameMode.MODE_Build)
        {
            if (TutRoot.sTutorialMode)
            {
                EvtCmdCall cmds = new EvtCmdCall();
                if (cmds.setDataDurTutorial())
                {
                    WorseAgent.PushMessage(cmds);
                }
            }
            else
            {
				// The quit flag is passed only when the socket status is not normal; with isQuit
				// true and a normal socket it becomes false.
				BindAllSendData(isQuit&&!(XCSocketMessageCenter.instance.mStatus == XCSocketMessageCenter.SK_STATUS.normal));
            }
        }
        WorseAgent.FlushAllMessages();

    }
    void OnDestroy()
    {
        // The listener is removed only if the agent still exists.
        if (WorseAgent.IsCreated)
        {
            WorseAgent.RemoveListener(this);
        }
    }

    /// <summary>
    /// True from StartRealyBattle until GoToBattleMode or SearchNextOpponet reset it.
    /// </summary>
    public bool IsRealBattle
    {
        get
        {
            return isBattleRealyStart;
        }
    }
}
