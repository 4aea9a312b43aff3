/// <summary>
/// The barracks: its level decides which troops can be trained and researched.
/// </summary>
public class Barracks : EFBuilding
{
}
