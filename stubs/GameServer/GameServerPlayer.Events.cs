// Stand-in for the game server's player store, events part: the player's daily activities, welfare
// events and lantern riddles.
using System.Collections.Generic;

public partial class GameServerPlayer
{
    /// <summary>Daily activities by id: score made, score whose chests are claimed, rank reward taken.</summary>
    public readonly Dictionary<int, int> ActivityScores = new Dictionary<int, int>();
    public readonly Dictionary<int, int> ActivityClaimed = new Dictionary<int, int>();
    public readonly List<int> ActivityRankTaken = new List<int>();

    /// <summary>Welfare events by id: {status (0 not joined, 1 joined, 2 finished), score, claimed score}.</summary>
    public readonly Dictionary<int, int[]> Welfares = new Dictionary<int, int[]>();
    /// <summary>The day (server time / 86400) of the last sign-in.</summary>
    public long SignInDay;

    /// <summary>Lantern riddles answered, by id.</summary>
    public readonly List<int> LanternsAnswered = new List<int>();
}
