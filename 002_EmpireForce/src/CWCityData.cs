/// <summary>
/// A city of the city war that a city battle is fought over (only what the battle reads): its
/// name, its tier's name and the tier's defence.
/// </summary>
public class CWCityData
{
    /// <summary>
    /// What a tier of cities gives each of its cities.
    /// </summary>
    public class TierData
    {
        public int m_MaxDefense;
    }

    public int cityID;
    public string Name;
    public string TierName;
    public TierData mTierData = new TierData();
}
