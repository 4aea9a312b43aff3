/*
 * Shows one welfare reward either as a resource block or as an item, activating that view and
 * hiding the other.
 */
using UnityEngine;
using EmpireForce;

public class WelfareItemCard : MonoBehaviour
{
    public SystemGiftBlockUI	giftResource;
    public UIItemRef            giftItemRef;

    public void InitWelfareResource(EFObjectID giftId , int num)
    {
        // Diamonds get the orange quality, red gets purple, and every other gift gets blue.
        if(giftId == EFObjectID.GID_DIAMOND)
        {
            giftResource.Init(giftId , num , EConfig.QType.orange);
        }
        else if(giftId == EFObjectID.GID_RED)
        {
            giftResource.Init(giftId , num ,EConfig.QType.purple);
        }
        else
        {
            giftResource.Init(giftId , num , EConfig.QType.blue);
        }

        giftItemRef.gameObject.SetActive(false);
        giftResource.gameObject.SetActive(true);
    }

    public void InitWelfareItem(WelfareRewardItem item)
    {
        giftItemRef.useScale = false;
        giftItemRef.mTargetZoom = 1.0f;
        giftItemRef.useDrag = false;
        // Builds a new item from the reward's code, level and count. Zoom is fixed at 1 and
        // scaling and dragging are off before the view is refreshed.
        giftItemRef.itRef = new EmpireForce.Item();
        giftItemRef.itRef.item_code = item.item_code;
        giftItemRef.itRef.level = item.level;
        giftItemRef.itRef.stack = item.item_num;
        giftItemRef.refresh(true);
        
        giftItemRef.gameObject.SetActive(true);
        giftResource.gameObject.SetActive(false);
    }
}
