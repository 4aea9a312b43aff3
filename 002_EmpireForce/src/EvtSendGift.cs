/*
 * Sends a shop gift to another player and shows the processing mask. The outcome is handled in
 * OnResponse, which hides the mask and reacts to the reply code.
 */
using UnityEngine;

public class EvtSendGift : WWWMessage
{
    public int retGem;
    private EFObjectID shopCode;

    public EvtSendGift()
    {
    }

    public void setData(string receive_id, EFObjectID shop_code)
    {
        AddData("api_name", "shop.sendGift");
        AddData("receive_id", receive_id);
        AddData("shop_code", (int)shop_code);//EFObjectID
        shopCode = shop_code;
        ProcessingMask.Show();
    }

    public override void OnResponse(object o)
    {
        base.OnResponse(o);
        
        ProcessingMask.Hide();

        PopupTips tips = EFGlobal.instance.popupTips;
        
        switch (GetInteger("code"))
        {
            case 0:
            {
                // The balance before the update is kept so the spend can be logged, e.g. 500
                // before and 380 after log "S", the shop code and "120", together with the town
                // center level.
                int gem = XCPlayerManager.instance.Player.GetGem();
                retGem = System.Convert.ToInt32(RecvData["gem"]);
                XCPlayerManager.instance.Player.InitGem(retGem);

                FlurryManager.LogEvent(
                    FlurryManager.EventType.DiamondConsume, 
                    new []{"S" + shopCode.ToString() + (gem - retGem).ToString(),
                    EFCamera.instance.buildSceneManager.townCenter.level.ToString()});
                
                tips.PushTip(COCLocalization.L.CT_SendGiftComplete, Color.green);
                
                SendGiftUI.instance.RefreshGem();

                break;
            }
                
            // Codes -11 and -12 show tips formatted with the reply's "v" value; any other non-zero
            // code shows the generic failure tip.
            case -11:
            {
                tips.PushTip(string.Format(COCLocalization.L.CT_SendGiftFailTown, GetInteger("v")));
                break;
            }
                
            case -12:
            {
                tips.PushTip(string.Format(COCLocalization.L.CT_SendGiftFailAP, GetInteger("v")));
                break;
            }
                
            default:
            {
                tips.PushTip(COCLocalization.L.CT_SendGiftFail);
                break;
            }
        }
    }
}
