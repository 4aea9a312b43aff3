/// <summary>
/// Builds an api.changeShield request that carries a timestamp and the GUID of either the local
/// player or the current opponent, chosen by isPlayer. It parses no reply.
/// </summary>
public class EvtChangeShield: WWWMessage
{
    private string api_name = "api.changeShield";

    public EvtChangeShield()
    {
    }

    public void setData(bool isPlayer, long timeStamp)
    {
        AddData("api_name", api_name);
        AddData("timestamp", timeStamp);
        if (isPlayer)
        {
            AddData("uid", XCPlayerManager.instance.Player.GUID);
        }
        else
        {
            AddData("uid", XCPlayerManager.instance.Opponent.GUID);
        }
    }
}
