using UnityEngine;

/// <summary>
/// A discount event running now, in the daily events card: what it lowers and the time left.
/// </summary>
public class DailyEventSubCard : MonoBehaviour
{
    // Wired in the prefab.
    public UILabel m_Title;
    public UILabel m_Value;
    public UILabel m_Time;

    protected DiscntEventData mData;

    public void Init(DiscntEventData data, DailyEventCard owner)
    {
        mData = data;
        m_Title.text = COCLocalization.L.GetString("DAILY_" + data.eventType.ToString());
        m_Value.text = (int)data.discountValue + "%";
        Refresh();
    }

    protected virtual void Refresh()
    {
        m_Time.text = EFUtility.ConvertToString((int)mData.endTime - (int)EFGlobal.ServerTimeStamp);
    }

    void Update()
    {
        if (mData != null)
            Refresh();
    }
}
