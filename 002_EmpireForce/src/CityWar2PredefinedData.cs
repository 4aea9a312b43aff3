using UnityEngine;

/// <summary>
/// Numbers and map of the city war (Resources/Data/CityWar2): health regained per second, walk
/// time per leg, the leave lockout, the poll time of a joined city, the map's size and its cities
/// with their places and roads.
/// </summary>
public class CityWar2PredefinedData : ScriptableObject
{
    public class CityData
    {
        public int m_Id;
        public string m_Name;
        public int m_Tier;
        public float m_PosX;
        public float m_PosY;
        public int[] m_Connections;
    }

    static CityWar2PredefinedData sInstance;
    public static CityWar2PredefinedData Instance
    {
        get
        {
            if (sInstance == null)
                sInstance = GameDataLoader.Load<CityWar2PredefinedData>("CityWar2");
            return sInstance;
        }
    }

    public float m_RecHpPerSec;
    public float m_MoveTime;
    public float m_BattleLeftTime;
    public float m_ChoiceRefreshTime;
    public float m_MapRatio;
    public CityData[] m_Cities;

    public CityData GetCity(int id)
    {
        foreach (CityData city in m_Cities)
        {
            if (city.m_Id == id)
                return city;
        }
        return null;
    }
}
