using System;
using System.Collections;
using System.Collections.Generic;

namespace EmpireForce
{
    /// <summary>
    /// Sends the avatar's walk (cw2.move): the cities of the player's path list, from where he
    /// stands to the target. done(accepted).
    /// </summary>
    public class EvtCityWar2Move : CommonWWWEvent
    {
        private Action<bool> mDone;

        public EvtCityWar2Move(Action<bool> done) : base("cw2.move", 0)
        {
            mDone = done;
            ArrayList path = RequireArrayList("path");
            List<int> list = CityWar2Data.Instance.mPlayerData.mPathList;
            for (int i = 0; i < list.Count; i++)
                AddData(path, list[i]);
        }

        protected override void response(int code)
        {
            if (code != 0)
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_MoveCityErrorAll, UnityEngine.Color.red);
            mDone(code == 0);
        }
    }
}
