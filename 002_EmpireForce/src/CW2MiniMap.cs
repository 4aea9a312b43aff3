using UnityEngine;

/// <summary>
/// The small map of the whole city war world with a marker where the avatar stands.
/// </summary>
public class CW2MiniMap : MonoBehaviour
{
    public Transform m_Avatar;
    public float m_Scale = 0.1f;

    public void Display()
    {
        gameObject.SetActive(true);
        UpdateAvatarPos();
    }

    public void UpdateAvatarPos()
    {
        CityWar2PredefinedData.CityData city = CityWar2PredefinedData.Instance.GetCity((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID);
        if (city != null)
            m_Avatar.localPosition = new Vector3(city.m_PosX * m_Scale, city.m_PosY * m_Scale, 0f);
    }

    void OnCloseClick()
    {
        gameObject.SetActive(false);
    }
}
