// Stand-in for the game server's player store: one record per signed-in device, kept in memory.
using System.Collections.Generic;

public partial class GameServerPlayer
{
    public string Uid;
    public string DeviceId;
    public int SiteId;
    public int ServerId;
    public string Nickname = "";
    public string Session;
    public int SessionNo;
    public bool Online;
    public int Heartbeats;
    public int Level = 1;
    public int Gem;
    // The castle's room used: what the troops members sent there fill (the client's count is not taken).
    public int SoldierVolCur
    {
        get
        {
            int n = 0;
            foreach (object[] troop in CastleTroops)
                n += (int)troop[4] * (int)troop[5];
            return n;
        }
    }
    public int SoldierVolTotal;
    public string UnionId = "-1";
    public int UnionRole;
    public readonly List<string> UsedGiftCodes = new List<string>();
    public readonly List<int[]> LevelLog = new List<int[]>();
    public readonly List<Dictionary<string, object>> Messages = new List<Dictionary<string, object>>();
}
