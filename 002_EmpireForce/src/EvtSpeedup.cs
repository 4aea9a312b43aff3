using UnityEngine;

/// <summary>
/// Buys a training boost with gems (api.speedUp): troops, spells or both train faster for a
/// while. The reply's gem balance replaces the player's.
/// </summary>
public class EvtSpeedup : CommonWWWEvent
{
    public enum SpeedUpType
    {
        Army,
        Magic,
        All
    }

    private SpeedUpType mType;

    public EvtSpeedup(SpeedUpType type) : base("api.speedUp")
    {
        mType = type;
        AddData("type", (int)type);
        ProcessingMask.Show();
    }

    protected override void response(int code)
    {
        ProcessingMask.Hide();
        if (code != 0)
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.WM_OTHERERROR, Color.red);
            return;
        }
        if (RecvData.ContainsKey("gem"))
            XCPlayerManager.instance.Player.InitGem(GetInteger("gem"));
        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.ITT_TrainSpeedUp + " " + mType, Color.green);
    }
}
