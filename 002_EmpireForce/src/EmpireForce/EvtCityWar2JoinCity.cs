using System;

namespace EmpireForce
{
    /// <summary>
    /// Joins the battle of the city the avatar stands in (cw2.joinCity), on the side the server
    /// tells (attack when the city is not the player's faction's). done(joined, city).
    /// </summary>
    public class EvtCityWar2JoinCity : CommonWWWEvent
    {
        private Action<bool, int> mDone;
        private int mCityID;

        public EvtCityWar2JoinCity(int cityID, Action<bool, int> done) : base("cw2.joinCity", 0)
        {
            mDone = done;
            mCityID = cityID;
            AddData("city_id", cityID);
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_CannotAttackTips, UnityEngine.Color.red);
                mDone(false, mCityID);
                return;
            }
            CityWar2Data.Instance.mPlayerData.isAttackForce = GetBoolean("attack");
            mDone(true, mCityID);
        }
    }
}
