/*
 * Requests result summaries for a list of battle IDs and turns the reply into the player manager's
 * battle log. setData appends every ID, in order, to the "battle_ids" list of the request. getData
 * empties the log first, converts the "data" payload through EFGlobal's local-format conversion,
 * and builds one BattleLogData per entry of its "logs" list, including the attacking army and
 * optional debug info.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class EvtGetBattleResult : WWWMessage
{
    private string api_name = "api.getBattleResult";

    public EvtGetBattleResult() { }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="battleIDList">Battle ID list.</param>
    public void setData(List<string> battleIDList)
    {
        //add api_name
        AddData("api_name", api_name);

        // Each ID is appended to the list returned for "battle_ids"; an empty battleIDList adds no
        // IDs to it.
        ArrayList battle_ids = RequireArrayList("battle_ids");

        for (int i = 0; i < battleIDList.Count; ++i)
        {
            AddData(battle_ids, battleIDList[i]);
        }

    }


    /// <summary>
    /// Gets the data.
    /// </summary>
    public bool getData()
    {
        // Cleared before "ret" is checked, so a failed reply returns false and leaves the log
        // empty rather than stale.
        XCPlayerManager.instance.battleLog.Clear();
        if ((bool)RecvData["ret"])
		{
			Hashtable ht = EFGlobal.instance.ToLocalBattleResultFormat( (Hashtable)RecvData["data"] );
			// A null conversion result still returns true, with an empty log.
			if (ht != null)
			{
                ArrayList battles = ht["logs"] as ArrayList;
                for(int i = 0; i < battles.Count; i ++)
                {
                    Hashtable battle = battles[i] as Hashtable;
                    BattleLogData newBattle = new BattleLogData ();
                    newBattle.BattleId = (string)battle ["battle_id"];
                    newBattle.TimeStamp = Convert.ToInt32 (battle ["battle_time"]);
                    newBattle.ReputationPointDelta = Convert.ToInt32 (battle ["achieve_point"]);
                    newBattle.IsRevenged = (bool)battle ["is_revenged"];
                    newBattle.EnemyId = (string)battle ["attack_uid"];
                    newBattle.EnemyName = (string)battle ["nickname"];
                    newBattle.EnemyReputationPoint = Convert.ToInt32 (battle ["attack_achieve_point"]);
                    newBattle.EnemyExp = Convert.ToInt32 (battle ["exp"]);
                    newBattle.EnemyGotGold = Convert.ToInt32 (battle ["loot_gold"]);
                    // The server's "loot_oil" amount is what the client stores as food.
                    newBattle.EnemyGotFood = Convert.ToInt32 (battle ["loot_oil"]);
                    // Without "head", the new entry keeps its default EnemyLogoID.
                    if(battle.ContainsKey("head"))
                        newBattle.EnemyLogoID = (EFObjectID)Convert.ToInt32(battle["head"]);
                    newBattle.EnemyGuildId = (string)battle["union_id"];
                    // "-1" is the no-guild marker; it is replaced by null, so code reading
                    // EnemyGuildId should test for null, and the guild name and banner then stay
                    // unset.
                    if(newBattle.EnemyGuildId != "-1")
                    {
                        newBattle.EnemyGuildName = (string)battle["name"];
                        newBattle.EnemyGuildBannerId = Convert.ToInt32(battle["flag"]);
                    }
                    else
                    {
                        newBattle.EnemyGuildId = null;
                    }
                    newBattle.Version = (string)battle["version"];
                    newBattle.Star = Convert.ToInt32(battle["star"]);
                    newBattle.DestroyPercent = Convert.ToInt32(battle["destroy_percent"]);
                    // "attack_spend" is read for every entry, each item giving one ArmyData of
                    // avatar ID, level and count.
                    ArrayList enemyAttackSpend = battle["attack_spend"] as ArrayList;
                    for (int j = 0; j < enemyAttackSpend.Count; j++)
                    {
                        Hashtable enemyInfo = enemyAttackSpend[j] as Hashtable;
                        ArmyData newArmy = new ArmyData();
                        newArmy.avatar_id = Convert.ToInt32(enemyInfo["avatar_id"]);
                        newArmy.level = Convert.ToInt32(enemyInfo["level"]);
                        newArmy.num = Convert.ToInt32(enemyInfo["num"]);
                        newBattle.EnemyArmy.Add(newArmy);
                    }
                    enemyAttackSpend = battle["debug_info"] as ArrayList;
                    // Debug info is optional; the same variable is reused for it, and DebugInfo
                    // entries appear only when the server sends the list.
                    if(enemyAttackSpend != null)
                    {
                        for (int j = 0; j < enemyAttackSpend.Count; j++)
                        {
                            Hashtable enemyInfo = enemyAttackSpend[j] as Hashtable;
                            DebugInfo debug;
                            debug = new DebugInfo();
                            debug.objectID = (EFObjectID)Convert.ToInt32(enemyInfo["oid"]);
                            debug.uID = Convert.ToInt32(enemyInfo["uid"]);
                            debug.hp = Convert.ToInt32(enemyInfo["hp"]);
                            newBattle.DebugInfo.Add(debug);
                        }
                    }
                    XCPlayerManager.instance.battleLog.Add(newBattle);
                }
			}
			return true;
		}
        return false;
    }
}
