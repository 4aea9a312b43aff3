using UnityEngine;

/// <summary>
/// The PvP formation panel: the places heroes are dragged to (HeroPvPArrange) and whether the
/// formation is ready to fight.
/// </summary>
public class PvPHeroArrange : MonoBehaviour
{
    // Wired in the prefab.
    public UILabel m_PlacedCount;
    public GameObject m_BtnFight;

    /// <summary>
    /// Counts the heroes placed; at least one must be to fight.
    /// </summary>
    public void UpdateFightStatus()
    {
        int placed = 0;
        foreach (HeroData hero in XCPlayerManager.instance.Player.heroDict.Values)
        {
            if (hero.PvPPos >= 0)
                placed++;
        }
        m_PlacedCount.text = placed.ToString();
        m_BtnFight.SetActive(placed > 0);
    }
}
