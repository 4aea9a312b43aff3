/*
 * Loads the welfare events into the player manager's welfare list. setData records whether this is
 * a pre-read. getData clears the list, builds one WelfareData per reply entry on code 0, and opens
 * WelfareUI unless it is a pre-read.
 */
using EmpireForce;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class EvtGetWelfares : WWWMessage
{
    private string api_name = "event.getWelfares";

    private bool isPreRead;

    public EvtGetWelfares()
    {        
    }

    public void setData(bool isPre)
    {
        AddData("api_name", api_name);

        isPreRead = isPre;
    }

    public void getData()
    {
        List<WelfareData> list = XCPlayerManager.instance.mWelfareDataList;
        // Cleared before the code is checked, so a non-zero code leaves the list empty, and the UI
        // is still shown when this is not a pre-read.
        list.Clear();
        
        int code = Convert.ToInt32(RecvData["code"]);

        if (code == 0)
        {
            ArrayList data = RecvData["data"] as ArrayList;

            for (int i = 0; i < data.Count; i++)
            {
                WelfareData wfData = new WelfareData();

                Hashtable hsData = data[i] as Hashtable;
                wfData.mWelfareID = (EFObjectID)Convert.ToInt32(hsData["id"]);

                wfData.mWelfareEndLeftTime = Convert.ToInt32(hsData["end_time"]);

                wfData.mRewardEndLeftTime = Convert.ToInt32(hsData["reward_time"]);

                wfData.mCurScore = Convert.ToInt32(hsData["score"]);

                wfData.mReceiveScore = Convert.ToInt32(hsData["get_score"]);

                wfData.mStatus = (WelFareStatus)Convert.ToInt32(hsData["status"]);

                wfData.mConfigData = XCPlayerManager.instance.getWelfareConfigData(wfData.mWelfareID);

                // "reset" supplies the join requirement only for the accumulative-login event; any
                // other entry uses "pay" if present, and otherwise keeps the field's default.
                if (wfData.mWelfareID == EFObjectID.WEL_Accumulative && hsData.ContainsKey("reset"))//累积登陆
                {
                    wfData.mJoinRequire = Convert.ToInt32(hsData["reset"]);
                }
                else if (hsData.ContainsKey("pay"))//需要付费的活动
                {
                    wfData.mJoinRequire = Convert.ToInt32(hsData["pay"]);
                }

                // Entries with no local config data are dropped.
                if (wfData.mConfigData != null)
                {
                    list.Add(wfData);
                }
            }
        }

        if (!isPreRead)
        {
            WelfareUI.instance.ShowWelfare(false);
        }
    }
}
