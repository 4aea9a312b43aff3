using UnityEngine;

/// <summary>
/// Answers a lantern riddle (event.answerLantern) with the button picked; a right answer brings
/// the reward shown.
/// </summary>
public class EvtAnswerLantern : CommonWWWEvent
{
    private System.Action mCallback;

    public EvtAnswerLantern(int lanternID, int answer, System.Action callback) : base("event.answerLantern")
    {
        mCallback = callback;
        AddData("id", lanternID);
        AddData("answer", answer);
    }

    protected override void response(int code)
    {
        base.response(code);
        if (code == 0)
        {
            if (RecvData.ContainsKey("gem"))
                XCPlayerManager.instance.Player.InitGem(GetInteger("gem"));
            if (RecvData["items"] is System.Collections.ArrayList)
                EFGlobal.instance.popupItems.pushItems(XCItemDataManager.CollectLoots(this), COCLocalization.L.DAILY_MailGet);
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.ITEM_Lantern_AnswerOK, Color.green);
        }
        else
        {
            // -2: the answer is wrong; anything else: the riddle could not be answered (unknown, or answered before).
            EFGlobal.instance.popupTips.PushTip(code == -2 ? COCLocalization.L.ITEM_Lantern_AnswerWrong : COCLocalization.L.ITEM_Lantern_AnswerFail, Color.red);
        }
        if (mCallback != null)
            mCallback();
    }
}
