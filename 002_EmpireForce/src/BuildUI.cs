using UnityEngine;

/// <summary>
/// The home city's main screen. Only what the game calls from outside is here: the badge that
/// counts achievement rewards waiting to be claimed.
/// </summary>
public class BuildUI : MonoBehaviour
{
    // Wired in the scene.
    public GameObject achievementBadge;
    public UILabel achievementBadgeCount;

    public void UpdateAchievementAndTaskClaimable()
    {
        int count = AchievementPreData.sClaimableCount;
        if (achievementBadge != null)
            achievementBadge.SetActive(count > 0);
        if (achievementBadgeCount != null)
            achievementBadgeCount.text = count.ToString();
    }
}
