/*
 * Shows one hero in an enhancement slot. The icon comes from the ID name and the background from
 * the star value. A fight marker shows when slotAttackIndex is nonzero. A click passes the ID to
 * the enhancement screen.
 */
using System;
using UnityEngine;


public class HeroEnhanceSlot : MonoBehaviour 
{
    public UISprite heroBG;
    public UISprite icon;
    public GameObject fightRoot;
    public EFObjectID mObjectID;

    public void Init(EFObjectID id)
    {
        mObjectID = id;
        fightRoot.SetActive(false);
        if (mObjectID != EFObjectID.ID_None)
        {
            // MakePixelPerfect resizes the icon, so the saved scale is put back afterwards to keep
            // the slot's layout size.
            Vector3 oldScale = icon.transform.localScale;
            icon.gameObject.SetActive(true);
            icon.spriteName = mObjectID.ToString().Replace("HID_", string.Empty) + "F";
            icon.MakePixelPerfect();
            icon.transform.localScale = oldScale;

            HeroData data = XCPlayerManager.instance.Player.heroDict[mObjectID];
            heroBG.spriteName = EFUtility.GetHeroColor(XCPlayerManager.instance.Player.heroDict[mObjectID].starValue);
            
            if(data.slotAttackIndex != 0)
                fightRoot.SetActive(true);
        }
    }

    private void OnHeroSelectClick()
    {
        UIEnhancement.sInstance.SelectHeroEquipment(mObjectID);
    }
}
