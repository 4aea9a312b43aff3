/// <summary>
/// A building of a city layout: the ObjectData fields plus the upgrade in progress (end time as a
/// server time stamp, 0 when none), for collectors, when production was last collected, and for
/// the laboratory the research under way (troop or spell id, 0 when none; its end and length).
/// </summary>
public class BuildingData : ObjectData
{
    public long upgradeEndTime;
    public long collectTime;
    public int researchID;
    public long researchEndTime;
    public int researchTime;
}
