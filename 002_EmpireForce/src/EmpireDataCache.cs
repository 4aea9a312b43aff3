using System.Collections.Generic;

/// <summary>
/// The empires (guilds) last seen in any list (ranking, search, random picks), by id, so their
/// details show at once when one is opened again.
/// </summary>
public static class EmpireDataCache
{
    public static Dictionary<string, GuildJoinData> sJoinData = new Dictionary<string, GuildJoinData>();
    public static Dictionary<string, GuildRankData> sRankData = new Dictionary<string, GuildRankData>();

    public static void CacheData(GuildJoinData data)
    {
        if (data.GuildID != null)
            sJoinData[data.GuildID] = data;
    }

    public static void CacheData(GuildRankData data)
    {
        if (data.GuildID != null)
            sRankData[data.GuildID] = data;
    }
}
