/*
 * Builds the cw2.leftCity request from the city id in the constructor; the reply either shows a
 * tip and reports false, or empties the player's three war card lists and reports true.
 */
using System;

namespace EmpireForce
{
    /// <summary>
    /// Leaves the battle of a city (cw2.leftCity); refused while the player is in a fight.
    /// done(left).
    /// </summary>
    public class EvtCityWar2LeftCity : CommonWWWEvent
    {
        private Action<bool> mDone;

        public EvtCityWar2LeftCity(int cityID, Action<bool> done) : base("cw2.leftCity", 0)
        {
            mDone = done;
            AddData("city_id", cityID);
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_LeftCityError01, UnityEngine.Color.red);
                // done is called unchecked on both paths, so callers must pass one.
                mDone(false);
                return;
            }
            // The lists are emptied before done runs, so the callback already sees them empty.
            CityWar2Data.Instance.mPlayerData.mAttackCardList.Clear();
            CityWar2Data.Instance.mPlayerData.mDefenceCardList.Clear();
            CityWar2Data.Instance.mPlayerData.mFightCardList.Clear();
            mDone(true);
        }
    }
}
