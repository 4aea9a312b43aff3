/// <summary>
/// The rally point: the army's camp (it houses the trained troops, MilitaryCamp) where the hero
/// that defends the city also stands (hero, set when the city's heroes are placed).
/// </summary>
public class RallyPoint : MilitaryCamp
{
    [System.NonSerialized]
    public Hero hero;

    public override void Clear()
    {
        base.Clear();
        hero = null;
    }
}
