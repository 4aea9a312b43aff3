/*
 * Claims the reward of one welfare task. setData sends the task id as a decimal string and
 * remembers it. On code 0, getData applies each reward kind in "data" to the player's totals,
 * builds a combined gift popup, registers the received items and tells WelfareUI which task was
 * claimed and the claimed score. Any other code only shows a red failure tip.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class EvtGetWelfareReward : WWWMessage
{
    private string api_name = "event.getWelfareReward";

    private EFObjectID mTaskID;

    public EvtGetWelfareReward()
    { 
    }

    public void setData(EFObjectID taskID)
    {
        AddData("api_name", api_name);
        AddData("id", ((int)taskID).ToString());
        mTaskID = taskID;
    }

    public bool getData()
    {
        int code = Convert.ToInt32(RecvData["code"]);

        if (code == 0)
        {
            PopupItemsData mGiftdata = new PopupItemsData();

            int get_score = Convert.ToInt32(RecvData["get_score"]);
            Hashtable data = RecvData["data"] as Hashtable;

            int end;
            int reward;

            // Each branch takes the new balance from the shared "end" key and the gained amount
            // from its own key, e.g. {gem:50, end:300} sets gems to 300 and shows +50 in the
            // popup.
            if (data.ContainsKey("gem"))
            {
                end = Convert.ToInt32(data["end"]);
                reward = Convert.ToInt32(data["gem"]);
                XCPlayerManager.instance.Player.InitGem(end);

                mGiftdata.GiftId.Add(EFObjectID.GID_DIAMOND);
                mGiftdata.GiftCount.Add(reward);
            }
            if (data.ContainsKey("event_score"))
            {
                end = Convert.ToInt32(data["end"]);
                reward = Convert.ToInt32(data["event_score"]);
                EmpireTaskExtraData.Instance.EventScore = end;

                mGiftdata.GiftId.Add(EFObjectID.GID_RED);
                mGiftdata.GiftCount.Add(reward);
            }
            if (data.ContainsKey("oil"))
            {
                end = Convert.ToInt32(data["end"]);
                reward = Convert.ToInt32(data["oil"]);
                XCPlayerManager.instance.Player.InitFood(end);

                mGiftdata.GiftId.Add(EFObjectID.GID_FOOD);
                mGiftdata.GiftCount.Add(reward);
            }
            if (data.ContainsKey("gold"))
            {
                end = Convert.ToInt32(data["end"]);
                reward = Convert.ToInt32(data["gold"]);
                XCPlayerManager.instance.Player.InitGold(end);

                mGiftdata.GiftId.Add(EFObjectID.GID_GOLD);
                mGiftdata.GiftCount.Add(reward);
            }
            // This item list only feeds the popup.
            if (data.ContainsKey("items"))
            {
                List<EmpireForce.Item> itemData = XCItemDataManager.Instance.deserializeItems(data["items"]);
                mGiftdata.Items = itemData;
            }
            
            EFGlobal.instance.popupItems.pushCombineGifts(mGiftdata, COCLocalization.L.DAILY_MailGet, 2.0f);

            // The items are deserialized again after the popup is pushed, and each one is handed
            // to setRecvItem.
            if (data.ContainsKey("items"))
            {
                List<EmpireForce.Item> itemData = XCItemDataManager.Instance.deserializeItems(data["items"]);
                foreach (EmpireForce.Item item in itemData)
                {
                    XCItemDataManager.Instance.setRecvItem(item);
                }
            }

            // Called after the balances are updated, so the UI sees the new values.
            WelfareUI.instance.UpdateGetRewardCallback(mTaskID, get_score);

            return true;
        }
        else
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.DAILY_GetRewardFail, Color.red);
            return false;
        }
    }
}
