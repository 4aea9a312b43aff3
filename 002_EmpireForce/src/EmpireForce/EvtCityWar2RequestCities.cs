/*
 * Fetches every city of world 0 and merges it into CityWar2Data. A city id not seen before gets a
 * new CW2CityData with its predefined data and tier. A known city keeps its object and only has
 * its holder, defence and battle flag updated. The player's city, health and timestamps follow,
 * then NeedServerData is cleared and done(0) runs. On failure a tip shows, the cloud fade is taken
 * away and done is never called.
 */
using System;
using System.Collections;

namespace EmpireForce
{
    /// <summary>
    /// Asks for the cities of the world (cw2.getCities): each city's holder, tier, defence and
    /// battle, and the player's city, health and last attack. done(world) builds the map.
    /// </summary>
    public class EvtCityWar2RequestCities : CommonWWWEvent
    {
        private Action<int> mDone;

        public EvtCityWar2RequestCities(Action<int> done) : base("cw2.getCities")
        {
            mDone = done;
            AddData("world", 0);
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_GetCitysError01, UnityEngine.Color.red);
                CloudFadeUI.instance.FadeOut();
                return;
            }
            CityWar2Data data = CityWar2Data.Instance;
            CW2WorldData world = data.mWorlds[0];
            foreach (Hashtable c in GetArrayList("cities"))
            {
                int id = GetInteger(c["id"]);
                CW2CityData city;
                if (!world.mCities.TryGetValue(id, out city))
                {
                    city = new CW2CityData();
                    city.mCityId = id;
                    city.mPredefinedData = CityWar2PredefinedData.Instance.GetCity(id);
                    city.mTier = city.mPredefinedData.m_Tier;
                    world.mCities[id] = city;
                }
                city.mForceID = EFUtility.ConvertServerForce(GetInteger(c["power"]));
                city.mDefense = GetInteger(c["defense"]);
                // Convert.ToBoolean takes the server's value as given, so a number such as 1 reads
                // true and 0 reads false.
                city.mInBattle = Convert.ToBoolean(c["battle"]);
            }

            CW2PlayerData mine = data.mPlayerData;
            mine.mCurPosCityID = GetInteger("city");
            mine.mLastRecoverHP = GetInteger("hp");
            mine.mCurHP = mine.mLastRecoverHP;
            mine.mLastRecoverTime = GetLongInteger("recover_ts");
            mine.mLastAttackTime = GetLongInteger("atk_ts");
            // Cleared here because EvtCityWar2AddPower sets it after the player joins a faction.
            data.NeedServerData = false;
            mDone(0);
        }
    }
}
