/// <summary>
/// A unit placed in a scene: a soldier, a summoned troop or (HeroData) a hero. friend is true for
/// the attacking player's units.
/// </summary>
public class AvatarData : ObjectData
{
    public bool friend;

    public AvatarData()
    {
    }

    public AvatarData(AvatarData data) : base(data)
    {
        friend = data.friend;
    }
}
