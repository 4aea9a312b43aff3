/// <summary>
/// A city of the city war that a city battle is fought over (only what the battle reads).
/// </summary>
public class CWCityData
{
    public int cityID;
}
