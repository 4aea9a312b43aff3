using UnityEngine;

/// <summary>
/// The player's panel on the city war map: head, name, faction, what the avatar does and its
/// health.
/// </summary>
public class CW2PlayerInfo : MonoBehaviour
{
    public UILabelEx m_LblName;
    public UISprite m_SprLogo;
    public UISprite m_SprForce;
    public UILabel m_LblStatus;
    public UILabel m_LblHp;
    public UISprite m_SprHp;

    public void Init()
    {
        PlayerData player = XCPlayerManager.instance.Player;
        m_LblName.text = player.GetNickName();
        LogoData.Instance.SetLogoDataIcon(m_SprLogo, player.CurLogo);
        m_SprForce.spriteName = EFUtility.GetForceIcon(player.FORCE_ID);
    }

    public void UpdateStatusAndHp(string status)
    {
        CW2PlayerData data = CityWar2Data.Instance.mPlayerData;
        m_LblStatus.text = status;
        m_SprHp.fillAmount = data.GetHPPercent();
        m_LblHp.text = Mathf.FloorToInt(data.GetHPPercent() * 100f) + "%";
    }
}
