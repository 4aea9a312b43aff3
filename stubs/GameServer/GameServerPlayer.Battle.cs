// Stand-in for the game server's player store, battle part: the battle a player is fighting now and
// the opponents last found for him (a search for the next one passes over them).
using System.Collections.Generic;

public partial class GameServerPlayer
{
    /// <summary>The battle this player attacks in (null when none) and the players found for him, newest last.</summary>
    public GameServerBattle Attacking;
    public readonly List<string> Searched = new List<string>();
    /// <summary>The local battle's progress ("single" of setRoleVar): rebirths times 16 plus the level's stars; -1 none.</summary>
    public int Single = -1;
}
