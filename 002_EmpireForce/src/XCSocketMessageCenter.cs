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

    public ExitGames.Client.Photon.PeerStateValue GetSocketStatus()
    {
        switch (mStatus)
        {
            case SK_STATUS.normal: return ExitGames.Client.Photon.PeerStateValue.Connected;
            case SK_STATUS.connecting: return ExitGames.Client.Photon.PeerStateValue.Connecting;
            default: return ExitGames.Client.Photon.PeerStateValue.Disconnected;
        }
    }

    public void OpenCityBattleMap()
    {
    }

    public void CloseCityBattleMap()
    {
    }
}
