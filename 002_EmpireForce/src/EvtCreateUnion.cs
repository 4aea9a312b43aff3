/*
 * Requests a new union through union.createUnion with name, banner, slogan and restriction, and
 * always sends force "0". On a failed reply getData shows a tip chosen by the code and returns
 * false; on success it returns true. Both the success path and code -1 reload the gem count from
 * the reply.
 */
using UnityEngine;
using System.Collections;

public class EvtCreateUnion : WWWMessage
{

    private string Description;
    private int BannerId;
    private int RequirementId;

    private string api_name = "union.createUnion";

    public EvtCreateUnion()
    {
    }

    public void setData(string unionName, string description, int bannerId, int requirementId)
    {
        Description = description;
        BannerId = bannerId;
        RequirementId = requirementId;
        AddData("force", "0");
        AddData("api_name", api_name);
        AddData("name", unionName);
        AddData("flag", BannerId);
        AddData("slogan", Description);
        AddData("restriction", RequirementId);
    }

    public bool getData()
    {
        bool b = GetBoolean("ret");
        if (!b)
        {
            switch (GetInteger("code"))
            {
                case -1:
                    EFGlobal.instance.popupTips.PushTipDefault(COCLocalization.L.IET_ET_E_NODIAMOND);
                    XCPlayerManager.instance.Player.InitGem(GetInteger("gem"));
                    break;
                case -2:
                    // Remaining wait is the join interval minus the time elapsed since
                    // GuildInfo.LeftTime, e.g. an interval of 100 with 30 elapsed gives 70.
                    int leftTime = GameSettingAssets.Instance.m_JoinEmpireInterval - (int)(EFGlobal.ServerTimeStamp - XCPlayerManager.instance.Player.GuildInfo.LeftTime);
                    EFGlobal.instance.popupTips.PushTipDefault(
                        string.Format(COCLocalization.L.MSG_JOINEMPIREWAIT, EFUtility.ConvertToString(leftTime))
                    );
                    break;
                case -3:
                    EFGlobal.instance.popupTips.PushTipDefault(COCLocalization.L.IET_ET_E_NOEMPIRE);
                    break;
                default:
                    break;
            }
            return false;
        }
        else
        {
            XCPlayerManager.instance.Player.InitGem(GetInteger("gem"));
        }
        return true;
    }

    /// <summary>
    /// Exposes the raw reply table to callers that need fields getData does not read.
    /// </summary>
    public Hashtable GetReveivedData()
    {
        return RecvData;
    }
}
