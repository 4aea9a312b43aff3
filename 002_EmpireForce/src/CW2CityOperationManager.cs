using UnityEngine;

/// <summary>
/// The buttons shown beside the selected city: walk there, besiege it when another faction holds
/// it, or join its battle when the avatar stands in it. One is open at a time. A player held in a
/// city battle neither walks nor besieges.
/// </summary>
public class CW2CityOperationManager : MonoBehaviour
{
    static CW2CityOperationManager sOpened;

    public UILabelEx m_LblName;
    public GameObject m_BtnMove;
    public GameObject m_BtnJoin;
    public GameObject m_BtnAttack;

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
        CW2CityManager.LocalAvaterStatus status = BattleChooseUI.instance.m_CityWar2Root.mLocalAvaterStatus;
        bool held = status == CW2CityManager.LocalAvaterStatus.Choice || status == CW2CityManager.LocalAvaterStatus.BeAttack
            || status == CW2CityManager.LocalAvaterStatus.FightWaiting || status == CW2CityManager.LocalAvaterStatus.Fight;
        EFObjectID force = city.m_Data.mForceID;
        m_BtnMove.SetActive(!here && !held);
        m_BtnAttack.SetActive(!here && !held && force != EFObjectID.FCID_NONE && force != XCPlayerManager.instance.Player.FORCE_ID);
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

    /// <summary>
    /// The siege goes along the way the map finds through the player's own cities, against the
    /// city's full defence for its tier.
    /// </summary>
    void OnAttackClick()
    {
        CW2CityManager manager = BattleChooseUI.instance.m_CityWar2Root;
        int[] path = manager.mBfs.Search((int)CityWar2Data.Instance.mPlayerData.mCurPosCityID, mCity.m_Data.mCityId);
        manager.SelectCity(null);
        if (path == null)
        {
            EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_NotReachTips, Color.red);
            return;
        }
        CWCityData city = new CWCityData();
        city.cityID = mCity.m_Data.mCityId;
        city.Name = mCity.name;
        city.TierName = COCLocalization.L.GetString("CW_TIERNAME_" + mCity.m_Data.mTier);
        city.mTierData = CityWarPredefinedData.Instance.m_Tiers[mCity.m_Data.mTier];
        EFGameManager.instance.GoCityBattle(city, path);
    }

    void OnJoinClick()
    {
        CW2CityManager manager = BattleChooseUI.instance.m_CityWar2Root;
        manager.JoinCity(mCity.m_Data.mCityId);
        manager.SelectCity(null);
    }
}
