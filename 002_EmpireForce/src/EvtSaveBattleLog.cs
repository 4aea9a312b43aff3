/*
 * Uploads the current battle's replay: the battle id, the end time taken from the replay manager's
 * fixedUpdateCount, the random seed, the init time and one record per released unit. setData
 * returns true only when at least one replay record exists. With zero records the header fields
 * are still added, but "playdata" is omitted and it returns false.
 */
using UnityEngine;
using System.Collections;

public class EvtSaveBattleLog : WWWMessage
{
    private string api_name = "api.saveBattleLog";

    public EvtSaveBattleLog()
    {
    }

    public bool setData()
    {
        AddData("api_name", api_name);
        AddData("battle_id", XCPlayerManager.instance.battleData.BattleID);
        AddData("battle_end_time", XCReplayManager.instance.fixedUpdateCount);
        AddData("battle_rand_seed", XCPlayerManager.instance.battleData.RandSeed);
        AddData("battle_init_time", XCPlayerManager.instance.battleData.InitTime);
        
        int BRDCount = XCPlayerManager.instance.battleData.BattleReplayData.Count;
        
        if (BRDCount > 0)
        {
            ArrayList PlayData = RequireArrayList("playdata");

            for (int i = 0; i < BRDCount; i++)
            {
                // Each record carries the unit's unique id, object id, top-left position, level,
                // friend flag and release time.
                RecordData playData = XCPlayerManager.instance.battleData.BattleReplayData[i] as RecordData;
                Hashtable _playData = new Hashtable();
                _playData["uid"] = playData.data.uniqueID;
                _playData["oid"] = playData.data.objectID;
                _playData["position"] = playData.data.leftTopPos;
                _playData["level"] = (int)playData.data.level;
                _playData["friend"] = playData.data.friend;
                _playData["time"] = playData.ReleaseTime;

                // Hero records also carry hp cut to an int and the defence position.
                if (playData.data is HeroData)
                {
                    HeroData hData = playData.data as HeroData;
                    _playData["hp"] = (int)hData.hp;
                    _playData["defence"] = hData.defencePos;//防守位置
                    // The "equipment_list" key is omitted when the hero has no equipment;
                    // otherwise each item is serialized with ItemReflector.
                    if (hData.equipment_list.Count > 0 )//装备
                    {
                        ArrayList equipment_list = new ArrayList();
                        if (hData.equipment_list.Count > 0)
                        {
                            foreach (var item in hData.equipment_list)
                            {
                                equipment_list.Add(ItemReflector.getJsonDataFromObject(item));
                            }
                        }
                        _playData["equipment_list"] = equipment_list;
                    }
                }

                AddData(PlayData, _playData);
            }
            return true;
        }
        else
        {
            return false;
        }
    }
}
