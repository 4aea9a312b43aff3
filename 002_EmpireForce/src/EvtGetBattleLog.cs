/*
 * Requests one battle's log and, from the reply, rebuilds the opponent's state and the replay
 * script for that battle. setData sends the battle ID and also records it on the shared battle
 * data at request time, so getData should run on the reply to that same request. getData fills the
 * opponent's resources, map, heroes and guild banner first, then replaces the replay record list
 * with the server's play data in the order received. When "ret" is false, getData returns false
 * and changes nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class EvtGetBattleLog : WWWMessage
{
    private string api_name = "api.getBattleLog";

    public EvtGetBattleLog() { }

    /// <summary>
    /// Sets the data.
    /// </summary>
    /// <param name="battleID">Battle ID.</param>
    public void setData(string battleID)
    {
        //add api_name
        AddData("api_name", api_name);

        //text
        AddData("battle_id", battleID);
		// Stored before any reply arrives, so the battle data carries this ID even if the request
		// later fails.
		XCPlayerManager.instance.battleData.BattleID = battleID;
    }

    /// <summary>
    /// Gets the data.
    /// </summary>
    public bool getData()
    {
        if (!GetBoolean("ret")) return false;
        BattleData battleData = XCPlayerManager.instance.battleData;
        PlayerData data = XCPlayerManager.instance.Opponent;

        // The opponent's map hashtable is stored as received; nothing here copies or checks it.
        data.BuildData = (Hashtable)RecvData["map"];
        data.InitGold(Convert.ToInt32(RecvData["gold"]));
        data.InitFood(Convert.ToInt32(RecvData["food"]));
        data.InitAcheivePoint(Convert.ToInt32(RecvData["acheivePoint"]));

        // Cleared so heroes from a previously viewed opponent don't survive into this battle.
        data.heroDict.Clear();

        ArrayList al = RecvData["hero_list"] as ArrayList;
        for (int i = 0; i < al.Count; i++)
        {
            Hashtable o = al[i] as Hashtable;
            HeroData heroData = new HeroData();
            heroData.objectID = Convert.ToInt32(o["hero_id"]);
            heroData.level = Convert.ToInt32(o["level"]);
            heroData.slotIndex = Convert.ToInt32(o["slot_index"]);
            // A hero without an attack slot reuses its defence slot, e.g. slot_index 2 with no
            // slot_attack_index gives slotAttackIndex 2.
            if(o.ContainsKey("slot_attack_index"))
                heroData.slotAttackIndex = Convert.ToInt32(o["slot_attack_index"]);
            else
                heroData.slotAttackIndex = Convert.ToInt32(o["slot_index"]);
            heroData.starValue = Convert.ToInt32(o["star"]);
            heroData.hp = Convert.ToInt32(o["hp"]);
            heroData.exp = Convert.ToInt32(o["exp"]);
            heroData.recoverStartTime = Convert.ToInt32(o["recover_start_time"]);
            heroData.defencePos = Convert.ToInt32(o["position"]);

            if(o.ContainsKey("equipment_list"))
            {
                List<EmpireForce.Item> equips = XCItemDataManager.Instance.deserializeItems(o["equipment_list"]);
                foreach (EmpireForce.Item eq in equips)
                {
                    heroData.equipment_list.Add(eq);
                }
            }

            heroData.IsDirty = false;
            EFObjectID key = (EFObjectID)heroData.objectID;
            // Assigning through the indexer overwrites, so a hero ID repeated in the list keeps
            // its last entry instead of failing.
            data.heroDict[key] = heroData;
        }

        // guild info
        int bannerId = Convert.ToInt32(RecvData["banner_id"]);
        string guildName = Convert.ToString(RecvData["guild_name"]);

        // A banner of -1 marks an opponent with no guild; the name is then ignored, and the old
        // banner and name fields keep their earlier values.
        if(bannerId != -1)
        {
            XCPlayerManager.instance.Opponent.GuildInfo.HasGuild = true;
            XCPlayerManager.instance.Opponent.GuildInfo.BannerId = bannerId;
            XCPlayerManager.instance.Opponent.GuildInfo.GuildName = guildName;
        }else
            XCPlayerManager.instance.Opponent.GuildInfo.HasGuild = false;

        // battle log
        Hashtable readHash = RecvData["log"] as Hashtable;
        battleData.BattleTime = Convert.ToInt32(readHash["battle_end_time"]);
        battleData.RandSeed = Convert.ToInt32(readHash["battle_rand_seed"]);
		battleData.InitTime = Convert.ToInt32(readHash["battle_init_time"]);
        
        ArrayList recordList = readHash["playdata"] as ArrayList;
        // Cleared before filling, so the replay holds only this reply's records, in server order.
        battleData.BattleReplayData.Clear();
        for (int i = 0; i < recordList.Count; i++)
        {
            // read out
            Hashtable readRecord = recordList[i] as Hashtable;
            
            // fill new record
            RecordData newRecord = new RecordData();
            AvatarData newData = null;
            EFObjectID id = (EFObjectID)Convert.ToInt32(readRecord["oid"]);
            
            // hero data
            if ((int)id > (int)EFObjectID.HID_Watchtower1 && (int)id < (int)EFObjectID.HID_Barbarian2)
            {
                newData = new HeroData();

                (newData as HeroData).hp = Convert.ToInt32(readRecord["hp"]);
                (newData as HeroData).defencePos = Convert.ToInt32(readRecord["defence"]);
                if(readRecord.ContainsKey("equipment_list"))
                {
                    List<EmpireForce.Item> equips = XCItemDataManager.Instance.deserializeItems(readRecord["equipment_list"]);
                    foreach (EmpireForce.Item eq in equips)
                    {
                        (newData as HeroData).equipment_list.Add(eq);
                    }
                }
            }
            else
            {
                newData = new AvatarData();
            }

            // These fields are read for every record, hero or not, so each playdata entry must
            // carry uid, oid, position, level and friend.
            newData.uniqueID = Convert.ToInt32(readRecord["uid"]);
            newData.objectID = Convert.ToInt32(readRecord["oid"]);
            newData.leftTopPos = Convert.ToInt32(readRecord["position"]);
            newData.level = Convert.ToInt32(readRecord["level"]);
            newData.friend = Convert.ToBoolean(readRecord["friend"]);

            newRecord.data = newData;
            // The record's "time" value is kept on the record itself, apart from the avatar data
            // it applies to.
            newRecord.ReleaseTime = Convert.ToInt32(readRecord["time"]);

            battleData.BattleReplayData.Add(newRecord);
        }
        return true;
    }
}
