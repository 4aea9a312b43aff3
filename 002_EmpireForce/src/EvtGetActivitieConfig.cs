/*
 * Requests the reward configuration of one activity through event.getActivityConfig. For a task id
 * not yet known, it builds a DailyTaskConfigData from the reply, adds it to the player manager's
 * list and shows its reward in the daily task UI.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Request to get activitie configs.
/// </summary>
public class EvtGetActivitieConfig:WWWMessage
{
	private string api_name="event.getActivityConfig";

	public EvtGetActivitieConfig()
	{
	}

	public void setData(string id)
	{
		AddData("api_name", api_name);
        AddData("id", id);
	}

	public void getData()
	{
		int code = System.Convert.ToInt32(RecvData["code"]);//返回0为正常，-1为异常
        if (code == 0)
        {
            // The task id comes from the reply, not from the id sent in setData.
            EFObjectID taskID = (EFObjectID)System.Convert.ToInt32(RecvData["id"]);
            // 如果收到的配置不为空，则不重复添加
            if (XCPlayerManager.instance.GetTaskConfigData(taskID) == null)
            {
                DailyTaskConfigData data = new DailyTaskConfigData();
                data.rewardList = new List<DailyTaskRewardList>();
                data.taskID = taskID;
                ArrayList dataList = RecvData["data"] as ArrayList;
                for (int i = 0; i < dataList.Count; i++)
                {
                    DailyTaskRewardList RewardList = new DailyTaskRewardList();
                    Hashtable entry = dataList[i] as Hashtable;
                    // Each entry covers a start-to-end rank range with a gem reward, and its
                    // event_score is stored as red.
                    RewardList.startRank = System.Convert.ToInt32(entry["start"]);
                    RewardList.endRank = System.Convert.ToInt32(entry["end"]);
                    RewardList.rewardData.gem = System.Convert.ToInt32(entry["gem"]);
                    RewardList.rewardData.red = System.Convert.ToInt32(entry["event_score"]);
                    Hashtable reward = entry["item"] as Hashtable;
                    if (null != reward)
                    {
                        // item_code, level and num are parallel comma-separated strings zipped by
                        // index, with the count set by item_code. For example "a,b", "1,2" and
                        // "5,3" yield item a at level 1 with 5 and item b at level 2 with 3.
                        string[] itemCodes = (reward["item_code"] as string).Split(',');
                        string[] levels = (reward["level"] as string).Split(',');
                        string[] nums = (reward["num"] as string).Split(',');
                        for (int j = 0; j < itemCodes.Length; j++)
                        {
                            RewardItem rewardItem = new RewardItem();
                            rewardItem.itemCode = itemCodes[j];
                            rewardItem.level = System.Convert.ToInt32(levels[j]);
                            rewardItem.num = System.Convert.ToInt32(nums[j]);
                            RewardList.rewardData.mRewardItem.Add(rewardItem);
                        }
                    }
                    data.rewardList.Add(RewardList);
                }
                // Because of the null check above, a repeated reply for the same id neither adds a
                // second config nor calls ShowReward again.
                XCPlayerManager.instance.mDailyTaskConfigList.Add(data);
                DailyTaskUI.instance.ShowReward(taskID);
            }
        }
	}
}
