/// <summary>
/// A discount event still to come, in the daily events card: what it will lower and when it starts.
/// </summary>
public class DailyEventSubCardS : DailyEventSubCard
{
    protected override void Refresh()
    {
        m_Time.text = EFUtility.ConvertToString((int)mData.startTime - (int)EFGlobal.ServerTimeStamp);
    }
}
