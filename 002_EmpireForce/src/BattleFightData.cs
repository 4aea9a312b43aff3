/// <summary>
/// A fight going on in a city battle: the attacker (uid) and the one attacked (eUid).
/// </summary>
public class BattleFightData
{
    public string uid;
    public string name;
    public EFObjectID forceID;
    public float HP;
    public string eUid;
    public string eName;
    public EFObjectID eForceID;
    public float eHP;
}
