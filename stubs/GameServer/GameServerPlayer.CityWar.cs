using System.Collections.Generic;

// Stand-in for the game server: a player's part in the city war.
public partial class GameServerPlayer
{
    /// <summary>Faction 1..3, 0 before joining one.</summary>
    public int CwPower;
    public int CwCity;
    /// <summary>Health 0..10000 at CwRecoverTs; it regains from there.</summary>
    public int CwHp = GameServer.CwFullHp;
    public long CwRecoverTs;
    public long CwAtkTs;
    /// <summary>The war fights the player began.</summary>
    public int CwAttackCount;
    /// <summary>The walk the player announced (cw2.move), city ids from where he stood.</summary>
    public readonly List<int> CwPath = new List<int>();
    /// <summary>The city whose battle the player has joined, 0 for none.</summary>
    public int CwJoined;
    /// <summary>The uid of the one the player fights, and whether he attacked.</summary>
    public string CwFightWith;
    public bool CwFightAttacker;
}
