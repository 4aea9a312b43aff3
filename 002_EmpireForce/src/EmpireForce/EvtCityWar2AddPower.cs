using System;

namespace EmpireForce
{
    /// <summary>
    /// Joins a faction of the city war (cw2.addPower) with the total level of the player's heroes.
    /// done(joined).
    /// </summary>
    public class EvtCityWar2AddPower : CommonWWWEvent
    {
        private Action<bool> mDone;
        private EFObjectID mForce;

        public EvtCityWar2AddPower(EFObjectID forceID, int totalLevel, Action<bool> done) : base("cw2.addPower", 0)
        {
            mDone = done;
            mForce = forceID;
            AddData("power", (int)forceID - (int)EFObjectID.FCID_NONE);
            AddData("level", totalLevel);
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_JoinForceFail, UnityEngine.Color.red);
                mDone(false);
                return;
            }
            XCPlayerManager.instance.Player.FORCE_ID = mForce;
            // The cities and the player's place in them are asked for again.
            CityWar2Data.Instance.NeedServerData = true;
            mDone(true);
        }
    }
}
