/*
 * Fills one faction's row of the city war ranks. The icon and name come from the faction ID.
 * Score, cities and members come from CityWar2Data's per-faction table, read at the faction's
 * offset from FCID_NONE. If there is no table or no entry, the row shows zeros.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A faction's row of the city war ranks: its name, score, cities held and members.
/// </summary>
public class ForceRankCard : MonoBehaviour
{
    public UISprite m_SprForce;
    public UILabelEx m_LblName;
    public UILabel m_LblScore;
    public UILabel m_LblCities;
    public UILabel m_LblMembers;

    public void Init(EFObjectID forceID)
    {
        m_SprForce.spriteName = EFUtility.GetForceIcon(forceID);
        m_LblName.text = EFUtility.GetForceName(forceID);
        Hashtable force = null;
        if (CityWar2Data.Instance.forceData != null)
            force = CityWar2Data.Instance.forceData[(int)forceID - (int)EFObjectID.FCID_NONE] as Hashtable;
        if (force != null)
        {
            // A key missing from the entry reads as null, and Convert.ToInt32 turns null into 0.
            m_LblScore.text = System.Convert.ToInt32(force["score"]).ToString();
            m_LblCities.text = System.Convert.ToInt32(force["cities"]).ToString();
            m_LblMembers.text = System.Convert.ToInt32(force["members"]).ToString();
        }
        else
        {
            m_LblScore.text = "0";
            m_LblCities.text = "0";
            m_LblMembers.text = "0";
        }
    }
}
