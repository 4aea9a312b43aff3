using UnityEngine;

/// <summary>
/// Buys a training boost with gems (api.speedUp): troops, spells or both train four times faster
/// until the server time the reply gives. The reply's gem balance replaces the player's. The
/// caller pushes it (EFGameManager.TrainSpeedUp).
/// </summary>
public class EvtSpeedup : WWWMessage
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

    public override void OnResponse(object o)
    {
        base.OnResponse(o);
        ProcessingMask.Hide();
        if (GetInteger("code") != 0)
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.ITT_SpeedUpFailure, Color.red);
            return;
        }
        XCPlayerManager.instance.Player.InitGem(GetInteger("gem"));
        if (mType != SpeedUpType.Magic)
            EFGameManager.instance.armyTrain.speedUpEndTime = GetLongInteger("army_end");
        if (mType != SpeedUpType.Army)
            EFGameManager.instance.magicTrain.speedUpEndTime = GetLongInteger("magic_end");
        EFGlobal.instance.popupTips.PushTip(COCLocalization.L.ITT_SpeedUpSuccess, Color.green);
    }
}
