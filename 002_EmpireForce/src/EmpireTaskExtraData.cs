/// <summary>
/// The player's standing in the empire's and the events' tasks: the pep (stars) and the event
/// score (red crystals) the server reports.
/// </summary>
public class EmpireTaskExtraData
{
    private static EmpireTaskExtraData _instance;
    public static EmpireTaskExtraData Instance
    {
        get
        {
            if (_instance == null)
                _instance = new EmpireTaskExtraData();
            return _instance;
        }
    }

    // Task progress made on this device that the server has not been told yet.
    public static bool IsNeedSync = false;

    public int m_Pep;
    public int EventScore;
}
