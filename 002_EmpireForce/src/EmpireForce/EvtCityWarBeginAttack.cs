namespace EmpireForce
{
    /// <summary>
    /// Starts an attack on a city of the city war (cw.beginAttack) along the path of cities
    /// given. The reply names the city's holder and its defence left; the city battle then
    /// starts.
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
                EFGlobal.instance.popupTips.PushTip(COCLocalization.L.WM_OTHERERROR, UnityEngine.Color.red);
                return;
            }
            XCPlayerManager.instance.CityBattleHP = GetInteger("hp");
            if (RecvData.ContainsKey("uid"))
                XCPlayerManager.instance.Opponent.GUID = GetString("uid");
            EFGameManager.instance.OnMapBattleClick();
        }
    }
}
