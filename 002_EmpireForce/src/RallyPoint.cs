/// <summary>
/// The rally point: the hero that defends the city stands at it (hero, set when the city's
/// heroes are placed).
/// </summary>
public class RallyPoint : EFBuilding
{
    [System.NonSerialized]
    public Hero hero;

    public override void Clear()
    {
        base.Clear();
        hero = null;
    }
}
