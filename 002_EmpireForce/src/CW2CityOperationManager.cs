using UnityEngine;

/// <summary>
/// The buttons shown beside the selected city: walk there, or join its battle when the avatar
/// stands in it. One is open at a time.
/// </summary>
public class CW2CityOperationManager : MonoBehaviour
{
    static CW2CityOperationManager sOpened;

    public UILabelEx m_LblName;
    public GameObject m_BtnMove;
    public GameObject m_BtnJoin;

    private CW2City mCity;

    public static void OpenOrCreate(CW2City city, CW2CityOperationManager prefab, Transform root)
    {
        if (sOpened == null)
            sOpened = CocUIUtility.CreateInstance<CW2CityOperationManager>(prefab, root);
        sOpened.Init(city);
    }

    public static void CloseAll()
    {
        if (sOpened != null)
            sOpened.gameObject.SetActive(false);
    }

    void Init(CW2City city)
    {
        mCity = city;
        gameObject.SetActive(true);
        transform.localPosition = city.mCachedTransform.localPosition;
        m_LblName.text = city.name;
        bool here = city.m_Data.mCityId == (int)CityWar2Data.Instance.mPlayerData.mCurPosCityID;
        m_BtnMove.SetActive(!here);
        m_BtnJoin.SetActive(here);
    }

    void OnMoveClick()
    {
        CW2CityManager manager = BattleChooseUI.instance.m_CityWar2Root;
        if (!manager.TestAvaterMove(mCity.m_Data.mCityId))
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_NotReachTips, Color.red);
        }
        else
        {
            manager.AvaterMove(mCity.m_Data.mCityId);
        }
        manager.SelectCity(null);
    }

    void OnJoinClick()
    {
        CW2CityManager manager = BattleChooseUI.instance.m_CityWar2Root;
        manager.JoinCity(mCity.m_Data.mCityId);
        manager.SelectCity(null);
    }
}
