using UnityEngine;

/// <summary>
/// The home city's main screen: its buttons (bag, battle, army, options, mail, welfare, daily
/// events) and the badge that counts achievement rewards waiting to be claimed.
/// </summary>
public class BuildUI : MonoBehaviour
{
    // Wired in the scene.
    public GameObject achievementBadge;
    public UILabel achievementBadgeCount;

    // Wired in the scene: the folding row of extra buttons.
    public GameObject stretchButtons;

    /// <summary>
    /// Folds the extra buttons away (a building's menu takes their place).
    /// </summary>
    public void CloseStretchButton()
    {
        if (stretchButtons != null)
            stretchButtons.SetActive(false);
    }

    // Wired in the scene: the bag window.
    public GameObject bagWindow;

    /// <summary>
    /// Opens the bag.
    /// </summary>
    public void OnBagClick()
    {
        if (bagWindow != null)
            bagWindow.SetActive(true);
    }

    /// <summary>
    /// The battle button: the window where the player picks a kind of battle.
    /// </summary>
    public void OnBattleClick()
    {
        BattleChooseUI.instance.Init();
    }

    /// <summary>
    /// The army button: the army window, with its overview of troops, spells and heroes.
    /// </summary>
    void OnArmyClick()
    {
        ArmyUI.instance.Open(true);
    }

    /// <summary>
    /// The options button.
    /// </summary>
    void OnOptionClick()
    {
        OptionUI.instance.Display();
    }

    /// <summary>
    /// The mail button: the inbox with the reports, mail, rankings and achievements.
    /// </summary>
    void OnMailClick()
    {
        EmpireAndRankUI.instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// The welfare button.
    /// </summary>
    void OnWelfareClick()
    {
        WelfareUI.instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// The daily events button.
    /// </summary>
    void OnDailyTaskClick()
    {
        DailyTaskUI.instance.gameObject.SetActive(true);
    }

    public void UpdateAchievementAndTaskClaimable()
    {
        int count = AchievementPreData.sClaimableCount;
        if (achievementBadge != null)
            achievementBadge.SetActive(count > 0);
        if (achievementBadgeCount != null)
            achievementBadgeCount.text = count.ToString();
    }
}
