// Stand-in for the game server's player store: what a player's union membership, troop donations,
// rankings, colosseum and cross-server challenge keep.
using System.Collections.Generic;

public partial class GameServerPlayer
{
    // Union: UnionId and UnionRole are in GameServerPlayer.cs.
    public long UnionJoinTs;
    public long UnionLeftTs;
    public int SentSoldiers;
    public int ReceivedSoldiers;
    /// <summary>Troops members sent into this player's castle: [sender uid, message id, avatar_id, level, num, room each takes].</summary>
    public readonly List<object[]> CastleTroops = new List<object[]>();

    // Rank each board showed this player last time (-1 never shown).
    public int LastRank = -1;
    public int LastGlobalRank = -1;
    public int LastLeagueRank = -1;
    public int League;

    // Cross-server challenge: tries left today, the battle under way and the honour before it.
    public int ChallengeLeft = GameServer.ChallengeTimes;
    public int ChallengeStartPoint;
    public string ChallengeBattleId;
    public string ChallengeOpponent;

    // Colosseum.
    public int ColosseoScore = GameServer.ColosseoStartScore;
    public int ColosseoEnergy = GameServer.ColosseoEnergyMax;
    public long ColosseoEnergyTs;
    public int ColosseoLastRank = -1;
    public string ColosseoBattleId;
    /// <summary>Recent colosseum fights as the client decodes them: [flag (1 attacker, -1 defender), uid, name, score change, time].</summary>
    public readonly List<object[]> ColosseoRecent = new List<object[]>();
}
