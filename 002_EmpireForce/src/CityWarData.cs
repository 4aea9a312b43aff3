using UnityEngine;

/// <summary>
/// City war rules the city battle uses: how much of a city's defence a battle takes.
/// </summary>
public static class CityWarData
{
    /// <summary>
    /// Defence a city loses for the damage percent (0 to 1) done to its base, out of the defence
    /// of the city being attacked.
    /// </summary>
    public static int ConvertDamagePercent2DefenseLoss(float damagePercent)
    {
        CWCityData city = XCPlayerManager.instance.CityBattleCityData;
        int max = city != null ? city.mTierData.m_MaxDefense : 0;
        return Mathf.RoundToInt(Mathf.Clamp01(damagePercent) * max);
    }
}
