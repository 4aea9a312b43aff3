namespace EmpireForce
{
    /// <summary>
    /// Starts an attack on a city of the city war (cw.beginAttack) along the path of cities
    /// given. The reply names the city's holder and its defence left, and the battle's id and
    /// stars' points, which the battle's end saves with its damage; the city battle then starts.
    /// </summary>
    public class EvtCityWarBeginAttack : CommonWWWEvent
    {
        public EvtCityWarBeginAttack(CWCityData city, int[] pathList) : base("cw.beginAttack")
        {
            AddData("city_id", city.cityID);
            System.Collections.ArrayList path = RequireArrayList("path");
            for (int i = 0; i < pathList.Length; i++)
                AddData(path, pathList[i]);
        }

        protected override void response(int code)
        {
            ProcessingMask.Hide();
            if (code != 0)
            {
                EFGlobal.instance.popupTips.PushTip(string.Format(COCLocalization.L.WM_OTHERERROR, code), UnityEngine.Color.red);
                return;
            }
            XCPlayerManager.instance.CityBattleHP = GetInteger("hp");
            if (RecvData.ContainsKey("uid"))
                XCPlayerManager.instance.Opponent.GUID = GetString("uid");
            BattleData battle = XCPlayerManager.instance.battleData;
            battle.BattleID = GetString("battle_id");
            battle.AttackPoints = StarPoints(RecvData["attack"] as System.Collections.Hashtable);
            battle.BeAttackPoints = StarPoints(RecvData["beattack"] as System.Collections.Hashtable);
            EFGameManager.instance.OnMapBattleClick();
        }

        static int[] StarPoints(System.Collections.Hashtable table)
        {
            int[] points = new int[table.Count];
            for (int i = 0; i < points.Length; i++)
                points[i] = GetInteger(table["star_" + i]);
            return points;
        }
    }
}
