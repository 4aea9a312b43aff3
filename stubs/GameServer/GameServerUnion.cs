// Stand-in for the game server's union store: one record per union a player created.
public class GameServerUnion
{
    public string Id;
    public string Name;
    public string Slogan = "";
    public int Flag;
    public int Restriction;
    public int Level = 1;
    public int MaxNum = GameServer.UnionMaxMembers;
    public int PowerId;
    public int PowerScore;
    public int LastRank = -1;
    public long CreateTs;
}
