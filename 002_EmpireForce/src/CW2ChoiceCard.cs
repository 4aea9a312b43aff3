/*
 * Shows one waiting player in a city war list with name, level, logo and force, and lets the local
 * player attack them. A status of 0 shows the attack button; any other status shows the in-battle
 * label and a different status sprite. The attack click passes the stored city id and the target's
 * uid to the city war root.
 */
using UnityEngine;

public class CW2ChoiceCard : MonoBehaviour {

    public UILabelEx            lblName;
    public UILabel              lblLevel;
    public UISprite             sprLogo;
    public UILabelEx            lblForceName;
    public UISprite             sprForceIcon;
    public UIScrollBar          HpBar;
    public UISprite             sprStatus;

    public GameObject           btnAttack;
    public GameObject           lblInBattle;


    private BattleWaitData      mData;
    /// <summary>
    /// Kept from Init only so that the attack click can name the city.
    /// </summary>
    private int                 mCityID;

    public void Init(BattleWaitData data, int cityID)
    {
        mData = data;
        mCityID = cityID;
        lblName.text = data.name;

        lblLevel.text = EFUtility.ConvertExp2LevelStr(data.exp);
        sprLogo.spriteName = LogoData.Instance.GetLogoData(data.logoID).spriteIcon;
        lblForceName.text = EFUtility.GetForceName(data.forceID);
        sprForceIcon.spriteName = EFUtility.GetForceIcon(data.forceID);

        if (data.status == 0)
        {
            btnAttack.gameObject.SetActive(true);
            lblInBattle.gameObject.SetActive(false);
			
			sprStatus.spriteName = "SpeedUp";
        }
        else
        {
            btnAttack.gameObject.SetActive(false);
            lblInBattle.gameObject.SetActive(true);
			
			sprStatus.spriteName = "V2-Train";
        }
        
    }

    void CW2ClickAttack()
    {
        BattleChooseUI.instance.m_CityWar2Root.BeginAttack(mCityID, mData.uid);
    }

}
