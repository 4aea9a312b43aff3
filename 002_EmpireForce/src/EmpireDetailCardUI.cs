using UnityEngine;

/// <summary>
/// Base of the cards listed in an empire's detail lists (challenge logs, rank rows).
/// </summary>
public class EmpireDetailCardUI : MonoBehaviour
{
    // Wired in the prefab: the row backgrounds, one per style (0 and 1 alternate, 2 marks the
    // player's own rows).
    public GameObject[] m_Styles;
    // The empire's level, on the rank rows.
    public UILabel m_LblLevel;

    public void SetStyle(int style)
    {
        for (int i = 0; i < m_Styles.Length; i++)
            m_Styles[i].SetActive(i == style);
    }
}
