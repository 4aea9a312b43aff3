/*
 * Fetches one city's battle and copies it into the shared CityWar2Data player data: first the
 * player's side, health and timestamps, then the attacker and defender wait lists through
 * ReadWaiting, then the fights going on. Each list is emptied and refilled, so entries the server
 * no longer sends drop out. On a failed code nothing is written and done gets false.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace EmpireForce
{
    /// <summary>
    /// Asks for the battle of a city (cw2.getCity): the players waiting on each side, the fights
    /// going on, the player's side, health and last attack. done(ret, city, first entry).
    /// </summary>
    public class EvtCityWar2GetCity : CommonWWWEvent
    {
        /// <summary>
        /// Called with success, the city id the request was built with and the first-entry flag
        /// passed back unchanged, so the caller can tell which request answered.
        /// </summary>
        private Action<bool, int, bool> mDone;
        private int mCityID;
        private bool mFirst;

        public EvtCityWar2GetCity(int cityID, Action<bool, int, bool> done, bool isFirstInit) : base("cw2.getCity")
        {
            mDone = done;
            mCityID = cityID;
            mFirst = isFirstInit;
            AddData("city_id", cityID);
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                mDone(false, mCityID, mFirst);
                return;
            }
            CW2PlayerData mine = CityWar2Data.Instance.mPlayerData;
            mine.isAttackForce = GetBoolean("attack");
            // The same health goes into both the last-recovered and the current fields, paired
            // with recover_ts as the time of that value.
            mine.mLastRecoverHP = GetInteger("hp");
            mine.mCurHP = mine.mLastRecoverHP;
            mine.mLastRecoverTime = GetLongInteger("recover_ts");
            mine.mLastAttackTime = GetLongInteger("atk_ts");
            ReadWaiting(GetArrayList("attackers"), mine.mAttackCardList);
            ReadWaiting(GetArrayList("defenders"), mine.mDefenceCardList);
            mine.mFightCardList.Clear();
            foreach (Hashtable f in GetArrayList("fights"))
            {
                BattleFightData fight = new BattleFightData();
                fight.uid = GetString(f["uid"]);
                fight.name = GetString(f["name"]);
                // power is the server's faction number, and ConvertServerForce turns it into the
                // client's faction id, the same way as for the waiting players.
                fight.forceID = EFUtility.ConvertServerForce(GetInteger(f["power"]));
                fight.HP = GetInteger(f["hp"]);
                fight.eUid = GetString(f["e_uid"]);
                fight.eName = GetString(f["e_name"]);
                fight.eForceID = EFUtility.ConvertServerForce(GetInteger(f["e_power"]));
                fight.eHP = GetInteger(f["e_hp"]);
                mine.mFightCardList.Add(fight);
            }
            mDone(true, mCityID, mFirst);
        }

        /// <summary>
        /// Empties the target list first, then adds one BattleWaitData per hashtable entry; head is
        /// cast straight to an object id, while power goes through ConvertServerForce.
        /// </summary>
        void ReadWaiting(ArrayList from, List<BattleWaitData> to)
        {
            to.Clear();
            foreach (Hashtable w in from)
            {
                BattleWaitData wait = new BattleWaitData();
                wait.uid = GetString(w["uid"]);
                wait.name = GetString(w["name"]);
                wait.exp = GetInteger(w["exp"]);
                wait.logoID = (EFObjectID)GetInteger(w["head"]);
                wait.forceID = EFUtility.ConvertServerForce(GetInteger(w["power"]));
                wait.status = GetInteger(w["status"]);
                wait.HP = GetInteger(w["hp"]);
                to.Add(wait);
            }
        }
    }
}
