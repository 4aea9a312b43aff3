/// <summary>
/// A fight tip waiting to be shown above a hero (HeroFightTips).
/// </summary>
public class FightTips
{
    public HeroFightTips.FightTipType type;
    public float yOffset;
    public int value;
    public string message;
}
