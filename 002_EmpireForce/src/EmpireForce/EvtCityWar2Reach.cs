using System;

namespace EmpireForce
{
    /// <summary>
    /// Reports the avatar's arrival in a city (cw2.reach); the server answers where he stands.
    /// done(accepted).
    /// </summary>
    public class EvtCityWar2Reach : CommonWWWEvent
    {
        private Action<bool> mDone;

        public EvtCityWar2Reach(int cityID, Action<bool> done) : base("cw2.reach", 0)
        {
            mDone = done;
            AddData("city_id", cityID);
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_ReachCityError05, UnityEngine.Color.red);
                mDone(false);
                return;
            }
            CityWar2Data.Instance.mPlayerData.mCurPosCityID = GetInteger("city");
            CityWar2Data.Instance.mPlayerData.mPathList.Clear();
            mDone(true);
        }
    }
}
