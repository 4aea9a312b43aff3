/// <summary>
/// Sends current and total soldier volume, passing the endpoint to the base.
/// </summary>
public class EvtUpdateSoldierVol : WWWMessage
{
    public EvtUpdateSoldierVol(int curVol, int totalVol)
        : base("union.updateSoldierVol")
    {
        this.AddData("cur_vol", curVol);
        this.AddData("total_vol", totalVol);
    }
}
