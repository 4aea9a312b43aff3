/// <summary>
/// One game server the player can choose (api.getVirtualServers).
/// </summary>
public class ServerData
{
    public int serverID;
    public string name;
    public string number;
    public int playerCount;
    public int onlineCount;
}
