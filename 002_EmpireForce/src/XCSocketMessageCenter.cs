/// <summary>
/// State of the game's socket link (chat and live notices). The client keeps no socket open in
/// this build, so the link stays closed and saves on quit take the plain path.
/// </summary>
public class XCSocketMessageCenter
{
    public enum SK_STATUS
    {
        closed,
        connecting,
        normal
    }

    private static XCSocketMessageCenter _instance;
    public static XCSocketMessageCenter instance
    {
        get
        {
            if (_instance == null)
                _instance = new XCSocketMessageCenter();
            return _instance;
        }
    }

    public SK_STATUS mStatus = SK_STATUS.closed;
}
