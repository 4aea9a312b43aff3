/*
 * Shows one waiting player as a small icon with level, logo, force icon, a background tinted by
 * force and an HP bar, and highlights the local player's own entry. A click selects the player
 * through the city war root.
 */
using UnityEngine;

public class CW2WaitCard : MonoBehaviour {
   
    public UILabel              lblLevel;
    public UISprite             sprLogo;
    public UISprite             sprForceIcon;
    public UISprite             sprBG;
    public UISprite             sprSelect;
    public UISprite             hpBar;

    public BattleWaitData       mData;
  
    /// <summary>
    /// Background tints for the three forces and for any other force id, set in the inspector.
    /// </summary>
    public Color                force1Color = Color.white;
    public Color                force2Color = Color.white;
    public Color                force3Color = Color.white;
    public Color                forceNpcColor = Color.white;
    /// <summary>
    /// Bar colors for high, middle and low HP, chosen in UpdateHp.
    /// </summary>
    public Color                HpColor1 = Color.white;
    public Color                HpColor2 = Color.white;
    public Color                HpColor3 = Color.white;

    public void Init(BattleWaitData data, int cityID)
    {
        mData = data;
        lblLevel.text = EFUtility.ConvertExp2LevelStr(data.exp);
        sprLogo.spriteName = LogoData.Instance.GetLogoData(data.logoID).spriteIcon;
		sprLogo.MakePixelPerfect();
        sprForceIcon.spriteName = EFUtility.GetForceIcon(data.forceID);

        sprSelect.gameObject.SetActive(false);

        if (mData.uid == XCPlayerManager.instance.Player.GUID)
        {
            sprSelect.gameObject.SetActive(true);
        }

        if (data.forceID == EZProtocol.EFObjectID.FCID_ONE)
        {
            sprBG.color = force1Color;
        }else if (data.forceID == EZProtocol.EFObjectID.FCID_TWO)
        {
            sprBG.color = force2Color;
        }else if (data.forceID == EZProtocol.EFObjectID.FCID_THREE)
        {
            sprBG.color = force3Color;
        }else
        {
            sprBG.color = forceNpcColor;
        }

        UpdateHp((int)data.HP);
    }

    /// <summary>
    /// HP is read on a 0..10000 scale: 8000 gives 0.8 and HpColor1, and 5000 gives HpColor2. 3000
    /// gives exactly 0.3, which is not above the threshold and takes HpColor3. The method is public
    /// and can be called again after Init to update the bar.
    /// </summary>
    public void UpdateHp(float hp)
    {
        hpBar.fillAmount = hp / 10000.0f;
        if (hpBar.fillAmount > 0.7f)
        {
            hpBar.color = HpColor1;
        }else if (hpBar.fillAmount > 0.3f)
        {
            hpBar.color = HpColor2;
        }else
        {
            hpBar.color = HpColor3;
        }
    }

    void OnInfoClick()
    {
        BattleChooseUI.instance.m_CityWar2Root.SelectPlayer(mData);
    }
}
