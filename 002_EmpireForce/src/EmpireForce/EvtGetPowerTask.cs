/*
 * Fetches the player's faction tasks and rebuilds CityWar2Data.Instance.Tasks from them, one
 * ForceTaskData per entry. On failure a tip shows, the stored list is left as it was and done gets
 * false.
 */
using System;
using System.Collections;

namespace EmpireForce
{
    /// <summary>
    /// Asks for the tasks of the player's faction (cw2.getTasks). done(answered).
    /// </summary>
    public class EvtGetPowerTask : CommonWWWEvent
    {
        private Action<bool> mDone;

        public EvtGetPowerTask(Action<bool> done) : base("cw2.getTasks")
        {
            mDone = done;
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.CW_GetPowerTaskError, UnityEngine.Color.red);
                mDone(false);
                return;
            }
            // The list is emptied first so tasks the server no longer sends disappear; done(true)
            // runs only after every entry is added.
            CityWar2Data.Instance.Tasks.Clear();
            foreach (Hashtable t in GetArrayList("tasks"))
            {
                ForceTaskData task = new ForceTaskData();
                task.id = GetInteger(t["id"]);
                task.desc = GetString(t["desc"]);
                task.cur = GetInteger(t["cur"]);
                task.max = GetInteger(t["max"]);
                task.reward = GetInteger(t["reward"]);
                CityWar2Data.Instance.Tasks.Add(task);
            }
            mDone(true);
        }
    }
}
