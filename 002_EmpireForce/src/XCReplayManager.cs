/*
 * Records and replays battles by counting frames. StartRecord stores a seed taken from server time
 * in the shared BattleData and gives it to RandomManager, and SetRecordData appends spawn records
 * while recording is active. StartReplay restores that seed, and FixedUpdateLogic re-issues each
 * record on the frame that matches its ReleaseTime. UpdateFrame advances the frame counter shared
 * by both modes and ends whichever mode is running. Its name and FixedUpdateLogic's are not Unity
 * message names, so other code has to call them.
 */
using UnityEngine;

public class XCReplayManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake only.
    /// </summary>
    static XCReplayManager _instance = null;
    bool isRecording = false;
    bool isReplay = false;
    int currentRecordNo = 0;
    int mFixedUpdateCount = 0;
    int mReplayFrameCountTotal = 0;
    bool mRecordEnd = false;
    BattleData ptrBattleData = null;

    public delegate void ReplayComplete();
    public ReplayComplete replayComplete = null;
    public delegate void ReplayStart();
    public ReplayStart replayStart = null;
    public static XCReplayManager instance
    {
        get
        {
            if (null == _instance)
            {

            }

            return _instance;
        }
    }
    
    public delegate void ReplayUpdate(int leftTime);
    public ReplayUpdate replayUpdate = null;
    /// <summary>
    /// Any assignment resets the counter to 0, whatever value is assigned.
    /// </summary>
    public int fixedUpdateCount
    {
        get
        {
            return mFixedUpdateCount;
        }
        set
        {
            mFixedUpdateCount = 0;
        }
    }

    public bool recordEnd
    {
        set
        {
            mRecordEnd = value;
        }
    }

    /// <summary>
    /// Keeps the first instance; later components do not replace it.
    /// </summary>
    void Awake()
    {
        if (null != _instance)
            return;
        _instance = this;
    }

    public void FixedUpdateLogic()
    {


        if (isReplay)
        {
            if (replayUpdate != null)
            {
                // Remaining frames, clamped to 0 to total, are turned into seconds by multiplying
                // by the current deltaTime and rounding up. Example: 500 frames at 0.02 gives 10.
                int leftFrames = Mathf.Clamp(mReplayFrameCountTotal - mFixedUpdateCount, 0, mReplayFrameCountTotal);
                replayUpdate(Mathf.CeilToInt(leftFrames * Time.deltaTime));
            }

            // Dispatches every record whose ReleaseTime equals the current frame and stops at the
            // first that does not match. This relies on entries being stored in frame order, as
            // appending during recording does.
            while (currentRecordNo < ptrBattleData.BattleReplayData.Count)
            {
                RecordData record = ptrBattleData.BattleReplayData[currentRecordNo] as RecordData;
                if (mFixedUpdateCount == record.ReleaseTime)
                {
                    // The first record dispatched also starts the replay battle.
                    if (currentRecordNo == 0)
                    {
                        (EFCamera.instance.activeSceneManager as XCReplaySceneManager).StartBattle();
                    }
                    EFObjectID objectID = (EFObjectID)record.data.objectID;
                    // IDs strictly between the two temple bounds are replayed as magic casts at
                    // the record's leftTopPos, converted to world space. Any other ID is created
                    // as an object, followed by an AI update.
                    if ((int)objectID > (int)EFObjectID.BID_Temple_Barbarian && (int)objectID < (int)EFObjectID.BID_Temple_Count)
                    {
                        (EFCamera.instance.activeSceneManager as XCReplaySceneManager).ReplayCastMagic(
                            objectID, 
                            EFUtility.MapPosToWorldPos(
                                EFUtility.OneDimenToTwoDimen(record.data.leftTopPos, ObjectType.OT_Avatar), 
                                ObjectType.OT_Avatar)
                            );
                    }
                    else
                    {
                        EFCamera.instance.activeSceneManager.OnCreate(record.data);
                        (EFCamera.instance.activeSceneManager as XCReplaySceneManager).UpdateAI();
                    }
                    currentRecordNo++;
                }
                else
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The counter advances in either mode. The replay ends on the first frame where the counter
    /// exceeds BattleTime, and recording ends once recordEnd has been set.
    /// </summary>
    public void UpdateFrame()
    {
        if (isRecording || isReplay)
            mFixedUpdateCount++;


        if (isReplay && mFixedUpdateCount > mReplayFrameCountTotal)
            EndReplay();

        if (isRecording && mRecordEnd)
            EndRecord();
    }


    public void StartRecord()
    {
        isRecording = true;
        mRecordEnd = false;

        // Uses the shared BattleData from XCPlayerManager and clears any earlier replay records
        // from it.
        ptrBattleData = XCPlayerManager.instance.battleData;
        ptrBattleData.BattleReplayData.Clear();
        ptrBattleData.RandSeed = (int)EFGlobal.ServerTimeStamp;

        EFGlobal.instance.SetBattleTime();
        mFixedUpdateCount = 0;
        // The same seed is saved in BattleData, so StartReplay can restore it.
        RandomManager.instance.seed = ptrBattleData.RandSeed;
        EFFileLog.instance.StartBattle();

    }

    /// <summary>
    /// Records arriving while not recording are dropped.
    /// </summary>
    public void SetRecordData(RecordData data)
    {
        if (isRecording)
            ptrBattleData.BattleReplayData.Add(data);
    }

    /// <summary>
    /// If the active scene is not a battle scene, this returns with recording still active.
    /// </summary>
    public void EndRecord()
    {

        XCBattleSceneManager sceneManager = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
        if (sceneManager == null)
            return;

        sceneManager.EndBattle();
        isRecording = false;
        EFCamera.instance.activeSceneManager.DebugObjectState();
        EFFileLog.instance.EndBattle();

    }

    /// <summary>
    /// replayStart runs before any replay state is reset.
    /// </summary>
    public void StartReplay()
    {
        if (this.replayStart != null)
            this.replayStart();
        ptrBattleData = XCPlayerManager.instance.battleData;
        mReplayFrameCountTotal = ptrBattleData.BattleTime;
        RandomManager.instance.seed = ptrBattleData.RandSeed;
        isReplay = true;
        EFGlobal.instance.SetReplayTime();
        currentRecordNo = 0;
        mFixedUpdateCount = 0;
		EFFileLog.instance.StartReplay();
    }

    /// <summary>
    /// If the active scene is not a replay scene, this returns with the replay still active and
    /// replayComplete not invoked.
    /// </summary>
    public void EndReplay()
    {
        XCReplaySceneManager sceneManager = EFCamera.instance.activeSceneManager as XCReplaySceneManager;
        if (sceneManager == null)
            return;
        sceneManager.EndBattle();
        isReplay = false;
        if (this.replayComplete != null)
            this.replayComplete();
        EFCamera.instance.activeSceneManager.DebugObjectState();
		EFFileLog.instance.EndReplay();
    }

    public void OnClickReplayReturn()
    {
        EndReplay();
    }
    
}
