// Stand-in for the game server's battle record: who fights whom, the points each star is worth, the
// defender's base as it stood when the fight began (api.saveBattleMap) and the attacker's moves
// (api.saveBattleLog), which a replay reads back (api.getBattleLog).
using System.Collections.Generic;

public class GameServerBattle
{
    public string Id;
    public string AttackUid;
    public string DefenseUid;
    /// <summary>Points the attacker wins and the defender loses, by stars (0 to 3).</summary>
    public int[] Attack;
    public int[] BeAttack;
    /// <summary>api.getBattleLog's fields but "ret": map, gold, food, acheivePoint, hero_list, banner_id, guild_name, log.</summary>
    public readonly Dictionary<string, object> Saved = new Dictionary<string, object>();
    /// <summary>The city-war city a city battle besieges (cw.beginAttack), 0 for other fights, and the defence it took so far.</summary>
    public int CwCity;
    public int CwLoss;
}
