using System;

namespace EmpireForce
{
    /// <summary>
    /// Reports the end of the war fight the player began (cw2.endAttack): its stars and the share
    /// (percent) of each side's strength left. The server ends the fight; the answer gives the
    /// health of both after it and the gold the win took, which the player gets. done(gold).
    /// </summary>
    public class EvtCityWar2EndAttack : CommonWWWEvent
    {
        private Action<int> mDone;

        public EvtCityWar2EndAttack(string enemyID, int star, float friendPercent, float enemyPercent, Action<int> done) : base("cw2.endAttack", 0)
        {
            mDone = done;
            AddData("uid", enemyID);
            AddData("star", star);
            AddData("hp", friendPercent);
            AddData("e_hp", enemyPercent);
        }

        protected override void response(int code)
        {
            if (code != 0)
            {
                base.response(code);
                mDone(0);
                return;
            }
            CW2PlayerData mine = CityWar2Data.Instance.mPlayerData;
            mine.mCurHP = GetInteger("hp");
            mine.mLastRecoverHP = mine.mCurHP;
            mine.mLastRecoverTime = GetLongInteger("recover_ts");
            mine.mEnemyHP = GetInteger("e_hp");
            int gold = GetInteger("loot");
            EFCamera.instance.buildSceneManager.ChangeResource(Resource.RESOURCE_Gold, gold, true);
            mDone(gold);
        }
    }
}
