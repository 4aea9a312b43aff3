/// <summary>
/// A stack of one troop or spell kind: its id (EFObjectID as int), level and count.
/// </summary>
public class ArmyData
{
    public int avatar_id;
    public int level;
    public int num;
}
