/*
 * Marks mail as read. Both setData overloads send the current language name and the ids, then show
 * the processing mask. getData handles the reply and hides the mask on both outcomes.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvtReadMail : WWWMessage
{
    /// <summary>
    /// Set only by the single-id overload; getData passes whatever value it holds to
    /// RuntimeTask.OnReadMail.
    /// </summary>
    public string MailID;
    private string api_name = "message.readMessages";

    public EvtReadMail()
    {
    }

    public void setData(List<string> mailIDList)
    {
        AddData("api_name", api_name);
        AddData("lang", ConfigData.LanguageName[(int)XCSaveDataManager.instance.configData.language]);
        
        ArrayList ids = RequireArrayList("ids");
        
        for (int i = 0; i < mailIDList.Count; i ++)
        {
            AddData(ids, mailIDList[i]);
        }

        ProcessingMask.Show();
    }

    public void setData(string mailID)
    {
        MailID = mailID;

        AddData("api_name", api_name);
        AddData("lang", ConfigData.LanguageName[(int)XCSaveDataManager.instance.configData.language]);

        ArrayList ids = RequireArrayList("ids");

        AddData(ids, mailID);

        ProcessingMask.Show();
    }

    public bool getData()
    {
        RuntimeTask.OnReadMail(MailID);

        // Loots are collected before "return" is checked, so they are processed on both outcomes.
        XCItemDataManager.CollectLoots(this);

        // Only "return" equal to 1 updates the gem balance and the event score.
        if (Convert.ToInt32(RecvData["return"]) == 1)
        {
            XCPlayerManager.instance.Player.InitGem(Convert.ToInt32(RecvData["gem"]));
            EmpireTaskExtraData.Instance.EventScore = GetInteger("event_score");

            ProcessingMask.Hide();
            return true;
        }
        else
        {
            ProcessingMask.Hide();
            return false;
        }
    }
}
