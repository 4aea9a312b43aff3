/// <summary>
/// A row of the city-war empire ranking: the empire, its server, level and medals.
/// </summary>
public class UnionRankData
{
    public string unionName;
    public int unionFlag;
    public int unionLevel;
    public int unionScore;
    public int serverIndex;
}
