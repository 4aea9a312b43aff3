/*
 * Declares city and union records. unionInfo is nested in CityInfo and in SCScrollMessageBCEvent,
 * and fields left unset by a sender read -1 or empty rather than 0 or null.
 */
using System;

namespace EZProtocol
{
    [Serializable]
    public class CityInfo // 城市信息
    {
        public string city_id = "";
        public int add_blood_time = -1;
        public int city_life = -1;
        public string hold_name = "";
        public int hold_town_level = -1;
        public string attack_name = "";
        public int attack_time = -1;
        public int access_type; // 进入权限类别
        public unionInfo union_info;
        public int shield_end_time = -1;
        public int last_rebuild_time = -1;
        public Int16 is_npc = -1; // 是否是NPC城
        public Int16 hold_flag = -1; // 势力ID
    };

    [Serializable]
    public class unionInfo
    {
        public string union_id = "";
        public string union_name = "";
        public int union_flag = -1;
    };
}
