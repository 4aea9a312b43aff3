using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle result window: the outcome and the items the battle brought.
/// </summary>
public class ResultUI : MonoBehaviour
{
    public static ResultUI instance;

    // Wired in the scene.
    public UILabel m_Title;
    public UILabel m_Damage;
    public GameObject[] m_Stars;
    public UILabel m_Gold;
    public UILabel m_Food;
    public UILabel m_Points;
    public Transform m_TroopGrid;
    public UILabel m_Items;

    class Result
    {
        public bool isReward;
        public EmpireForce.Item item;
        public bool isNew;
        public int delta;
    }

    // Items received in this battle, shown together.
    private List<Result> mResults = new List<Result>();

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The result of a local (single-play) battle: the resources are shown as what the player holds
    /// after the loot, which the storages may have capped.
    /// </summary>
    public void Init(string title, float damageRatio, int star, int gold, int food, int startGold, int startFood, SoldierCard_Camp[] troops)
    {
        MePlayerData player = XCPlayerManager.instance.Player;
        Show(title, damageRatio, star, player.GetGold(), player.GetFood(), troops);
        m_Points.text = string.Empty;
    }

    /// <summary>
    /// The result of a battle against another player: loot and the trophies won or lost.
    /// </summary>
    public void Init(string title, float damageRatio, int star, int gold, int food, int achievePoint, SoldierCard_Camp[] troops)
    {
        Show(title, damageRatio, star, gold, food, troops);
        m_Points.text = achievePoint.ToString();
    }

    void Show(string title, float damageRatio, int star, int gold, int food, SoldierCard_Camp[] troops)
    {
        gameObject.SetActive(true);
        m_Title.text = title;
        m_Damage.text = Mathf.RoundToInt(damageRatio) + "%";
        for (int i = 0; i < m_Stars.Length; i++)
            m_Stars[i].SetActive(i < star);
        m_Gold.text = gold.ToString();
        m_Food.text = food.ToString();
        // The cards of the troops used move over from the battle screen, in place of the last
        // battle's.
        Utility.ClearChildren(m_TroopGrid);
        for (int i = 0; i < troops.Length; i++)
            troops[i].transform.parent = m_TroopGrid;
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

    /// <summary>
    /// Forgets the items of an earlier battle.
    /// </summary>
    public void ClearMutilRef()
    {
        mResults.Clear();
    }

    /// <summary>
    /// One item the battle brought (delta: how many more the player has of it now).
    /// </summary>
    public void ResultCome(bool isReward, EmpireForce.Item item, bool isNew, int delta)
    {
        Result r = new Result();
        r.isReward = isReward;
        r.item = item;
        r.isNew = isNew;
        r.delta = delta;
        mResults.Add(r);
    }

    /// <summary>
    /// Lays out the items received, one line each.
    /// </summary>
    public void RefreshGrid()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        for (int i = 0; i < mResults.Count; i++)
        {
            Result r = mResults[i];
            if (!r.isReward)
                continue;
            if (sb.Length > 0)
                sb.Append('\n');
            string name = r.item.ItCf != null ? COCLocalization.L.GetString(r.item.ItCf.name) : r.item.item_code;
            sb.Append(name).Append(" +").Append(r.delta);
        }
        m_Items.text = sb.ToString();
    }
}
