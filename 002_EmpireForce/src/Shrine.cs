using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shrine: the player's heroes stand at it in the home city (heroDict). Its level gives how
/// many heroes may go to one attack (its predefined capacity) and the bonus of PvP formations.
/// </summary>
public class Shrine : EFBuilding
{
    public Dictionary<EFObjectID, Hero> heroDict = new Dictionary<EFObjectID, Hero>();

    /// <summary>
    /// How many heroes one attack may take.
    /// </summary>
    public int GetHeroAttackCount()
    {
        BuildingUpgradePredefinedData up = GetUpgradeData();
        int count = up != null ? (int)up.capacity : 0;
        return count > 0 ? count : (int)mLevel;
    }

    /// <summary>
    /// The factor PvP formation bonuses start from: 1, plus one percent per shrine level above the
    /// first in the player's city.
    /// </summary>
    public static float GetPvpAddtionalEffect()
    {
        XCBuildSceneManager build = EFCamera.instance.buildSceneManager;
        Shrine shrine = build != null ? build.shrine : null;
        if (shrine == null)
        {
            return 1f;
        }
        return 1f + Mathf.Max(0, shrine.level - 1) / 100f;
    }

    public override void Clear()
    {
        base.Clear();
        heroDict.Clear();
    }
}
