using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle result window: the outcome and the items the battle brought.
/// </summary>
public class ResultUI : MonoBehaviour
{
    public static ResultUI instance;

    // Wired in the scene.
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
