using System.Collections.Generic;
using System.Text;
using UnityEngine;
using EZProtocol;

/// <summary>
/// The daily events window: the events running, an event's ranking and its rewards, and the
/// discount events. Its tabs and buttons act on the event picked (the first one until another is
/// picked).
/// </summary>
public class DailyTaskUI : MonoBehaviour
{
    public static DailyTaskUI instance;

    // Wired in the scene.
    public GameObject m_TaskPanel;
    public GameObject m_RankPanel;
    public GameObject m_RewardPanel;
    public UILabel m_TaskList;
    public UILabel m_RankList;
    public UILabel m_RewardList;
    public DailyEventCard m_DiscountEvents;

    // Filled by event.getActivityRange.
    public List<TaskRankData> taskRankData = new List<TaskRankData>();
    public int RankCount;

    private int mPicked;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opened at the home base: the events running and the discount events (they come with the
    /// achievements) are asked for; their replies show them.
    /// </summary>
    void OnEnable()
    {
        if (EFGameManager.instance == null || !EFGameManager.instance.IsLoadDataComplete)
            return;
        ProcessingMask.Show();
        EvtGetActivities list = new EvtGetActivities();
        list.setData();
        WorseAgent.PushMessage(list);
        EvtGetAllMissions missions = new EvtGetAllMissions();
        missions.setData();
        WorseAgent.PushMessage(missions);
        WorseAgent.AddListener(this, OnDiscountEvents);
    }

    bool OnDiscountEvents(WWWObject evt)
    {
        if (!(evt is EvtGetAllMissions))
            return true;
        ((EvtGetAllMissions)evt).getData();
        m_DiscountEvents.Init();
        return false;
    }

    void OnDestroy()
    {
        if (WorseAgent.IsCreated)
            WorseAgent.RemoveListener(this);
    }

    void OnCloseClick()
    {
        gameObject.SetActive(false);
    }

    void OnNextClick()
    {
        mPicked++;
        ShowTask();
    }

    void OnTaskClick()
    {
        ShowTask();
    }

    void OnRankClick()
    {
        if (PickedId() == null)
            return;
        EvtGetActivitiesRange range = new EvtGetActivitiesRange();
        range.setData(PickedId());
        WorseAgent.PushMessage(range);
    }

    void OnRewardClick()
    {
        if (PickedId() == null)
            return;
        ProcessingMask.Show();
        EvtGetActivitieConfig config = new EvtGetActivitieConfig();
        config.setData(PickedId());
        WorseAgent.PushMessage(config);
    }

    /// <summary>
    /// Opens the score chests reached.
    /// </summary>
    void OnChestClick()
    {
        if (PickedId() == null)
            return;
        ProcessingMask.Show();
        EvtGetActivitiesTaskReward chest = new EvtGetActivitiesTaskReward();
        chest.setData(PickedId());
        WorseAgent.PushMessage(chest);
    }

    void OnRankRewardClick()
    {
        if (PickedId() == null)
            return;
        ProcessingMask.Show();
        EvtGetActivitiesRankReward rank = new EvtGetActivitiesRankReward();
        rank.setData(PickedId());
        WorseAgent.PushMessage(rank);
    }

    /// <summary>
    /// The id of the event picked, null while none runs.
    /// </summary>
    string PickedId()
    {
        List<DailyTaskPreData> tasks = XCPlayerManager.instance.mDailyTaskList;
        return tasks.Count > 0 ? ((int)tasks[mPicked % tasks.Count].taskID).ToString() : null;
    }

    void ShowPanel(GameObject panel)
    {
        gameObject.SetActive(true);
        m_TaskPanel.SetActive(panel == m_TaskPanel);
        m_RankPanel.SetActive(panel == m_RankPanel);
        m_RewardPanel.SetActive(panel == m_RewardPanel);
    }

    /// <summary>
    /// The events running, with the player's score, rank and time left.
    /// </summary>
    public void ShowTask()
    {
        ShowPanel(m_TaskPanel);
        StringBuilder sb = new StringBuilder();
        List<DailyTaskPreData> tasks = XCPlayerManager.instance.mDailyTaskList;
        for (int i = 0; i < tasks.Count; i++)
        {
            DailyTaskPreData t = tasks[i];
            if (sb.Length > 0)
                sb.Append('\n');
            int left = t.endTime - (int)EFGlobal.ServerTimeStamp;
            sb.Append(i == mPicked % tasks.Count ? "> " : "").Append(COCLocalization.L.GetString("DAILY_" + t.taskID.ToString()))
              .Append("  ").Append((int)t.curScore)
              .Append("  #").Append((int)t.rank)
              .Append("  ").Append(EFUtility.ConvertToString(left));
        }
        m_TaskList.text = sb.ToString();
    }

    /// <summary>
    /// The ranking just fetched (taskRankData of RankCount players).
    /// </summary>
    public void ShowRank()
    {
        ShowPanel(m_RankPanel);
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < taskRankData.Count; i++)
        {
            TaskRankData r = taskRankData[i];
            if (sb.Length > 0)
                sb.Append('\n');
            sb.Append(r.rank).Append(". ").Append(r.nickName);
            if (r.unionId != null)
                sb.Append(" [").Append(r.unionName).Append(']');
            sb.Append("  ").Append(r.score);
        }
        sb.Append('\n').Append(taskRankData.Count).Append('/').Append(RankCount);
        m_RankList.text = sb.ToString();
    }

    /// <summary>
    /// The rewards of an event by rank.
    /// </summary>
    public void ShowReward(EFObjectID taskID)
    {
        ShowPanel(m_RewardPanel);
        DailyTaskConfigData config = XCPlayerManager.instance.GetTaskConfigData(taskID);
        StringBuilder sb = new StringBuilder();
        if (config != null && config.rewardList != null)
        {
            for (int i = 0; i < config.rewardList.Count; i++)
            {
                DailyTaskRewardList r = config.rewardList[i];
                if (sb.Length > 0)
                    sb.Append('\n');
                sb.Append(r.startRank).Append('-').Append(r.endRank).Append(": ");
                sb.Append((int)r.rewardData.gem).Append(' ').Append(COCLocalization.L.GetString("GID_DIAMOND"));
                if ((int)r.rewardData.red > 0)
                    sb.Append(", ").Append((int)r.rewardData.red).Append(' ').Append(COCLocalization.L.GetString("GID_RED"));
                for (int j = 0; j < r.rewardData.mRewardItem.Count; j++)
                    sb.Append(", ").Append(r.rewardData.mRewardItem[j].itemCode).Append(" x").Append((int)r.rewardData.mRewardItem[j].num);
            }
        }
        m_RewardList.text = sb.ToString();
    }

    /// <summary>
    /// The rank reward of an event has been claimed: the event shows it as done.
    /// </summary>
    public void GetRankRewardCallBack(EFObjectID taskID)
    {
        DailyTaskPreData task = FindTask(taskID);
        if (task != null)
            task.status = -1;
        ShowTask();
    }

    /// <summary>
    /// A score chest has been claimed; chestStatus is what the server says is left to claim.
    /// </summary>
    public void GetTaskRewardCallBack(EFObjectID taskID, int chestStatus)
    {
        DailyTaskPreData task = FindTask(taskID);
        if (task != null)
        {
            task.lastScore = (int)task.curScore;
            task.status = chestStatus;
        }
        ShowTask();
    }

    DailyTaskPreData FindTask(EFObjectID taskID)
    {
        List<DailyTaskPreData> tasks = XCPlayerManager.instance.mDailyTaskList;
        for (int i = 0; i < tasks.Count; i++)
        {
            if (tasks[i].taskID == taskID)
                return tasks[i];
        }
        return null;
    }
}
