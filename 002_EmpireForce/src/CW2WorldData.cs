using System.Collections.Generic;

/// <summary>
/// One world of the city war: its cities by id.
/// </summary>
public class CW2WorldData
{
    public Dictionary<int, CW2CityData> mCities = new Dictionary<int, CW2CityData>();
}
