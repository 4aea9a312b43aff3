using System;
using System.Collections;

namespace EmpireForce
{
    /// <summary>
    /// Asks for the city war's factions (cw2.getPowers): whether the war is open, each faction's
    /// score, cities and members, the player's own faction and his union's. done(open).
    /// </summary>
    public class EvtCityWar2GetPowers : CommonWWWEvent
    {
        private Action<bool> mDone;

        public EvtCityWar2GetPowers(Action<bool> done) : base("cw2.getPowers")
        {
            mDone = done;
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_JoinPowerErrorAll, UnityEngine.Color.red);
                return;
            }
            CityWar2Data data = CityWar2Data.Instance;
            Hashtable forces = new Hashtable();
            foreach (Hashtable power in GetArrayList("powers"))
                forces[GetInteger(power["power"])] = power;
            data.forceData = forces;
            data.mUnionForce = EFUtility.ConvertServerForce(GetInteger("union_power"));
            XCPlayerManager.instance.Player.FORCE_ID = EFUtility.ConvertServerForce(GetInteger("power"));
            mDone(GetBoolean("open"));
        }
    }
}
