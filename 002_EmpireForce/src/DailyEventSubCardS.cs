using UnityEngine;

/// <summary>
/// A discount event still to come, in the daily events card: what it will lower and when it starts.
/// </summary>
public class DailyEventSubCardS : MonoBehaviour
{
    // Wired in the prefab.
    public UILabel m_Title;
    public UILabel m_Value;
    public UILabel m_Time;

    private DiscntEventData mData;

    public void Init(DiscntEventData data, DailyEventCard owner)
    {
        mData = data;
        m_Title.text = COCLocalization.L.GetString("DAILY_" + data.eventType.ToString());
        m_Value.text = (int)data.discountValue + "%";
        Refresh();
    }

    void Refresh()
    {
        m_Time.text = EFUtility.ConvertToString((int)mData.startTime - (int)EFGlobal.ServerTimeStamp);
    }

    void Update()
    {
        if (mData != null)
            Refresh();
    }
}
