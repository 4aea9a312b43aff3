using System;
using System.Collections;

/// <summary>
/// Keeps a player's empire (guild) membership as the server reports it in "union":
/// {union_id, name, slogan, role_grade, flag, restriction, level, join_ts?} or no empire.
/// </summary>
public class XCGuildManager
{
    private static XCGuildManager _instance;
    public static XCGuildManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new XCGuildManager();
            return _instance;
        }
    }

    public void SetGuildInfo(PlayerData player, Hashtable union)
    {
        GuildInfoData info = player.GuildInfo;
        info.HasGuild = true;
        info.GuildID = Convert.ToString(union["union_id"]);
        info.GuildName = Convert.ToString(union["name"]);
        info.Description = union.ContainsKey("slogan") ? Convert.ToString(union["slogan"]) : string.Empty;
        info.Job = union.ContainsKey("role_grade") ? Convert.ToInt32(union["role_grade"]) : 0;
        info.BannerId = union.ContainsKey("flag") ? Convert.ToInt32(union["flag"]) : 0;
        info.RequirementId = union.ContainsKey("restriction") ? Convert.ToInt32(union["restriction"]) : 0;
        info.Level = union.ContainsKey("level") ? Convert.ToInt32(union["level"]) : 1;
        if (union.ContainsKey("join_ts"))
            info.JoinTime = Convert.ToInt64(union["join_ts"]);
    }

    /// <summary>
    /// The player is in no empire: membership data and the empire's technology and shop go.
    /// </summary>
    public void ClearGuildInfo(PlayerData player)
    {
        GuildInfoData info = player.GuildInfo;
        info.HasGuild = false;
        info.GuildID = string.Empty;
        info.GuildName = string.Empty;
        info.Description = string.Empty;
        info.Job = 0;
        info.BannerId = 0;
        info.RequirementId = 0;
        info.Level = 0;
        info.JoinTime = 0;
        info.TeckData.Clear();
        info.ShopData.Clear();
    }
}
