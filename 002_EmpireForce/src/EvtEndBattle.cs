/*
 * Builds the api.saveBattleResult request from the active battle scene: loot, star count, damage
 * ratio and the units consumed. setData returns false when nothing was consumed, although every
 * other field has already been added by then.
 */
using System.Collections;
using System.Collections.Generic;

public class EvtEndBattle: WWWMessage
{
    public EvtEndBattle()
    {
    }

    public bool setData()
    {
        XCBattleSceneManager scene = EFCamera.instance.activeSceneManager as XCBattleSceneManager;
		// Loot is copied into battleData first so the values stored there match the values sent.
		XCPlayerManager.instance.battleData.LootGold = scene.goldPlundered;
		XCPlayerManager.instance.battleData.LootOil = scene.foodPlundered;

        AddData("api_name", "api.saveBattleResult");
        AddData("battle_id", XCPlayerManager.instance.battleData.BattleID);
        AddData("loot_gold", XCPlayerManager.instance.battleData.LootGold);
        AddData("loot_oil", XCPlayerManager.instance.battleData.LootOil);
        AddData("attack_uid", XCPlayerManager.instance.Player.GUID);
        AddData("defense_uid", XCPlayerManager.instance.Opponent.GUID);
        // Achievement points are picked from BeAttackPoints by star count, e.g. star 2 with [0, 5,
        // 10, 20] sends 10.
        AddData("achieve_point", XCPlayerManager.instance.battleData.BeAttackPoints[scene.star]);
        AddData("version", Config.Version);
        AddData("star", scene.star);
		AddData("destroy_percent", scene.overallDamageRatio);
        ArrayList list = new ArrayList();
        foreach (KeyValuePair<EFObjectID, WorseInt> item in scene.consume)
        {
            Hashtable ht = new Hashtable();
            ht["avatar_id"] = (int)item.Key;
            // For the small castle, the level field carries the guild banner id as a string
            // instead of a soldier level.
            if (item.Key == EFObjectID.BID_SmallCastle)
                ht["level"] = XCPlayerManager.instance.Player.GuildInfo.BannerId.ToString();
            else
                ht["level"] = XCPlayerManager.instance.Player.GetSoldierLevel(item.Key);
            ht["num"] = (int)item.Value;
            list.Add(ht);
        }
        if (list.Count > 0)
        {
            AddData("attack_spend", list);
            return true;
        }
        else
            return false;
    }

    public void getData()
    {
    }
}
