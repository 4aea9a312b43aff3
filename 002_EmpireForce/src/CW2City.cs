/*
 * Places a city of the city war map from its predefined coordinates times the map scale, draws the
 * roads to its neighbours and shows its holder, defence and battle marker. Init must run first,
 * because it sets the manager, scale and cached transform that InitConnection and OnClick use. A
 * click hands the city to the manager's SelectCity.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A city on the city war map: placed from its predefined place, linked by road sprites to its
/// neighbours, showing its holder and defence; a click selects it.
/// </summary>
public class CW2City : MonoBehaviour
{
    public UILabel m_LblName;
    public UILabel m_LblDefense;
    public UISprite m_SprForce;
    public GameObject m_Select;
    public GameObject m_Battle;

    [System.NonSerialized]
    public CW2CityData m_Data;
    [System.NonSerialized]
    public Transform mCachedTransform;
    [System.NonSerialized]
    public List<CW2City> m_Connections = new List<CW2City>();

    private CW2CityManager mManager;
    private float mScale;

    public void Init(CW2CityManager manager, float scale)
    {
        mManager = manager;
        mScale = scale;
        mCachedTransform = transform;
        name = m_Data.mPredefinedData.m_Name;
        mCachedTransform.localPosition = new Vector3(m_Data.mPredefinedData.m_PosX * scale, m_Data.mPredefinedData.m_PosY * scale, 0f);
        m_LblName.text = m_Data.mPredefinedData.m_Name;
        m_Select.SetActive(false);
    }

    /// <summary>
    /// Links the neighbours; each road is drawn once, by the first of its two cities.
    /// </summary>
    public void InitConnection()
    {
        m_Connections.Clear();
        // A neighbour id the manager does not know is skipped, with no link and no road.
        foreach (int id in m_Data.mPredefinedData.m_Connections)
        {
            CW2City next = mManager.GetCityData(id);
            if (next == null)
                continue;
            m_Connections.Add(next);
            // The neighbour stays in m_Connections even when its road already exists, so each
            // city's neighbour list is complete.
            if (mManager.HasPathUI(m_Data.mCityId, id))
                continue;

            UISprite road = CocUIUtility.CreateInstance<UISprite>(mManager.m_PrefabConnect, mManager.m_RootConnect);
            Vector3 from = mCachedTransform.localPosition;
            // The far end comes from the neighbour's predefined place, not its transform, so a
            // road can be drawn before the neighbour's own Init has placed it.
            Vector3 to = new Vector3(next.m_Data.mPredefinedData.m_PosX * mScale, next.m_Data.mPredefinedData.m_PosY * mScale, 0f);
            Vector3 delta = to - from;
            road.cachedTransform.localPosition = (from + to) * 0.5f;
            // The road sprite sits at the midpoint, is stretched in x to the distance and rotated
            // by atan2. From (0,0) to (30,40) it is centred at (15,20), 50 long and turned 53.13
            // degrees.
            road.cachedTransform.localScale = new Vector3(delta.magnitude, mManager.m_ConnectWidth, 1f);
            road.cachedTransform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
            mManager.AddPathUI(m_Data.mCityId, id, road);
        }
    }

    public void InitAppearance()
    {
        m_SprForce.spriteName = EFUtility.GetForceIcon(m_Data.mForceID);
        m_LblDefense.text = m_Data.mDefense.ToString();
        // The battle marker shows only while the server reports a battle in the city.
        m_Battle.SetActive(m_Data.mInBattle);
    }

    public void OnSelected()
    {
        m_Select.SetActive(true);
    }

    public void OnUnselected()
    {
        m_Select.SetActive(false);
    }

    void OnClick()
    {
        mManager.SelectCity(this);
    }
}
