/*
 * Sends the opponent's gold, food and achievement points for the current battle id.
 */
using UnityEngine;

public class EvtSaveBattleMap : WWWMessage
{
    private string api_name = "api.saveBattleMap";

    public EvtSaveBattleMap()
    {
    }

    public void setData()
    {
        AddData("api_name", api_name);
        AddData("battle_id", XCPlayerManager.instance.battleData.BattleID);
        AddData("gold", XCPlayerManager.instance.Opponent.GetGold());
        AddData("food", XCPlayerManager.instance.Opponent.GetFood());
        AddData("acheivePoint", XCPlayerManager.instance.Opponent.GetAcheivePoint());

        // An opponent without a guild sends banner -1 and an empty name, so both keys are always
        // present.
        if (XCPlayerManager.instance.Opponent.GuildInfo.HasGuild)
        {
            AddData("banner_id", XCPlayerManager.instance.Opponent.GuildInfo.BannerId);
            AddData("guild_name", XCPlayerManager.instance.Opponent.GuildInfo.GuildName);
        }
        else
        {
            AddData("banner_id", -1);
            AddData("guild_name", string.Empty);
        }
    }
}
