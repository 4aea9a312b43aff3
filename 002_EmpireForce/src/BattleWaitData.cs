/// <summary>
/// A player waiting in a city battle, on either side.
/// </summary>
public class BattleWaitData
{
    public string uid;
    public string name;
    public int exp;
    public EFObjectID logoID;
    public EFObjectID forceID;
    /// <summary>0: free to be attacked; otherwise in a fight.</summary>
    public int status;
    public float HP;
}
