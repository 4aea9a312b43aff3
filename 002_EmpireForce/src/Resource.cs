/// <summary>
/// The player's resources. Diamond is the gem currency.
/// </summary>
public enum Resource
{
    RESOURCE_Gold,
    RESOURCE_Food,
    RESOURCE_Diamond
}
