using System;

namespace EmpireForce
{
    /// <summary>
    /// Asks for the war's phase and times (cw2.getTime): the status (CityWar2Data.Status), the end
    /// of the battle phase and of the war.
    /// </summary>
    public class EvtCityWar2RequestTime : CommonWWWEvent
    {
        private Action mDone;

        public EvtCityWar2RequestTime(Action done) : base("cw2.getTime")
        {
            mDone = done;
        }

        protected override void response(int code)
        {
            if (code != 0)
                return;
            CityWar2Data data = CityWar2Data.Instance;
            data.mWarStatus = (CityWar2Data.Status)GetInteger("status");
            data.mBattleEndTime = GetLongInteger("battle_end");
            data.mWarEndTime = GetLongInteger("war_end");
            mDone();
        }
    }
}
