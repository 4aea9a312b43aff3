/*
 * Requests the next reward times and stores them for player rankings, union rankings, heroes and,
 * when sent, the league end. Any player, union or league time earlier than the current server time
 * is replaced by -1.
 */
using System;
using EmpireForce;

public class EvtGetNextAwardTime : WWWMessage
{
    private string api_name = "event.getNextAwardTime";

    public EvtGetNextAwardTime() {}

    public void setData()
    {
        AddData("api_name", api_name);
    }

    public void getData()
    {
        int curTime = Convert.ToInt32(EFGlobal.ServerTimeStamp);
       
        XCPlayerManager.instance.PlayerRankAwardTime = Convert.ToInt32(RecvData["player"]);
        XCPlayerManager.instance.EmpireRankAwardTime = Convert.ToInt32(RecvData["union"]);
        // The hero award time is read as a long and stored without the past-time check applied to
        // the others.
        FAData.sAwardTime = GetLongInteger("hero");
        
        if (curTime > XCPlayerManager.instance.PlayerRankAwardTime)
            XCPlayerManager.instance.PlayerRankAwardTime = -1;
        if (curTime > XCPlayerManager.instance.EmpireRankAwardTime)
            XCPlayerManager.instance.EmpireRankAwardTime = -1;
        if(RecvData.ContainsKey("league"))
        {
            XCPlayerManager.instance.TournamentEndTime = Convert.ToInt32(RecvData["league"]);
            if(curTime > XCPlayerManager.instance.TournamentEndTime)
                XCPlayerManager.instance.TournamentEndTime = -1L;
        }
    }
}
