/// <summary>
/// A building of a city layout: the ObjectData fields plus the upgrade in progress (end time as a
/// server time stamp, 0 when none) and, for collectors, when production was last collected.
/// </summary>
public class BuildingData : ObjectData
{
    public long upgradeEndTime;
    public long collectTime;
}
