/// <summary>
/// One fight tip waiting in HeroFightTips' queue: its kind, height, value and text.
/// </summary>
public class FightTips
{
    public HeroFightTips.FightTipType type;
    public float yOffset;
    public int value;
    public string message;
}
