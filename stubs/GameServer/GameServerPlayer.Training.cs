// Stand-in for the game server's training state of a player: the troop line (barracks) and the
// spell line (temple), and the bought training boosts.
using System.Collections.Generic;

public partial class GameServerPlayer
{
    public readonly GameServerTrainingLine Army = new GameServerTrainingLine();
    public readonly GameServerTrainingLine Magic = new GameServerTrainingLine();
}

/// <summary>One training line as the server keeps it, in server troop ids (soldiers id-202, spells 0x80+id-801).</summary>
public class GameServerTrainingLine
{
    /// <summary>The queue (training slots, then the waiting ones): [serverId, count] each.</summary>
    public readonly List<int[]> Queue = new List<int[]>();
    /// <summary>Trained and stored, ready for battle: serverId -> count.</summary>
    public readonly SortedDictionary<int, int> Storage = new SortedDictionary<int, int>();
    /// <summary>Server time the head of the queue started.</summary>
    public long StartTime;
    /// <summary>Server time a bought boost ends.</summary>
    public long SpeedUpEnd;

    public int Queued(int serverId)
    {
        int n = 0;
        foreach (int[] slot in Queue)
        {
            if (slot[0] == serverId)
            {
                n += slot[1];
            }
        }
        return n;
    }

    public int Stored(int serverId)
    {
        int n;
        return Storage.TryGetValue(serverId, out n) ? n : 0;
    }
}
