using System;

namespace EmpireForce
{
    /// <summary>
    /// Attacks a waiting player of the other side in the city battle (cw2.beginAttack); the
    /// answer gives the health of both, which the war battle scales the troops by; a refusal shows
    /// its reason. done(started).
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
                // Under 30% health, inside the wait after an attack, being attacked, the enemy in a fight.
                string tip = code == -2 ? string.Format(COCLocalization.L.CW_JoinCityError04, 30)
                    : code == -3 ? COCLocalization.L.CW_CannotAttackTips
                    : code == -4 ? COCLocalization.L.CW_AttackCityError01
                    : code == -5 ? COCLocalization.L.CW_AttackCityError02
                    : string.Format(COCLocalization.L.WM_OTHERERROR, code);
                EFGlobal.instance.popupTips.PushTip(tip, UnityEngine.Color.red);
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
