using UnityEngine;

/// <summary>
/// The result of a city battle: damage, stars, loot, the troops that came back and how much of
/// the city's defence is left.
/// </summary>
public class CityResultUI : MonoBehaviour
{
    public static CityResultUI instance;

    // Wired in the scene.
    public UILabel m_Damage;
    public GameObject[] m_Stars;
    public UILabel m_Gold;
    public UILabel m_Food;
    public Transform m_TroopGrid;
    public UISlider m_Defense;
    public UILabel m_DefenseLost;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// curPercent and orgPercent: the city's defence left after and before the battle (0 to 1).
    /// </summary>
    public void Init(float damageRatio, int star, int gold, int food, SoldierCard_Camp[] troops, float curPercent, float orgPercent)
    {
        gameObject.SetActive(true);
        m_Damage.text = Mathf.RoundToInt(damageRatio) + "%";
        for (int i = 0; i < m_Stars.Length; i++)
            m_Stars[i].SetActive(i < star);
        m_Gold.text = gold.ToString();
        m_Food.text = food.ToString();
        for (int i = 0; i < troops.Length; i++)
            troops[i].transform.parent = m_TroopGrid;
        m_Defense.sliderValue = curPercent;
        m_DefenseLost.text = Mathf.RoundToInt((orgPercent - curPercent) * 100f) + "%";
    }

    /// <summary>
    /// The return button: home behind the cloud fade.
    /// </summary>
    public void OnReturnHomeClick()
    {
        CloudFadeUI.instance.FadeIn();
        CloudFadeUI.instance.animEndDelegate = CloudFadeInEnd_BattleEnd;
    }

    void CloudFadeInEnd_BattleEnd()
    {
        gameObject.SetActive(false);
        XCGameManager.instance.BattleToBuild();
    }
}
