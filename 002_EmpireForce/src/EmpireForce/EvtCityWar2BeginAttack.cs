using System;

namespace EmpireForce
{
    /// <summary>
    /// Attacks a waiting player of the other side in the city battle (cw2.beginAttack); the
    /// answer gives the health of both, which the war battle scales the troops by. done(started).
    /// </summary>
    public class EvtCityWar2BeginAttack : CommonWWWEvent
    {
        private Action<bool> mDone;
        private string mDefenceID;

        public EvtCityWar2BeginAttack(int cityID, string defenceID, Action<bool> done) : base("cw2.beginAttack", 0)
        {
            mDone = done;
            mDefenceID = defenceID;
            AddData("city_id", cityID);
            AddData("uid", defenceID);
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_AttackCityError01, UnityEngine.Color.red);
                mDone(false);
                return;
            }
            CW2PlayerData mine = CityWar2Data.Instance.mPlayerData;
            mine.mCurHP = GetInteger("hp");
            mine.mEnemyHP = GetInteger("e_hp");
            mine.mLastAttackTime = GetLongInteger("atk_ts");
            XCPlayerManager.instance.Opponent.GUID = mDefenceID;
            mDone(true);
        }
    }
}
