/// <summary>
/// A hero's recovery as the hero screens show it: whether it is still recovering its HP
/// (isHealth), the seconds left (recoverTime) and how far it has come (ratio, 0 to 1).
/// </summary>
public class HeroState
{
    public bool isHealth;
    public int recoverTime;
    public float ratio;

    public HeroState(bool isHealth, int recoverTime, float ratio)
    {
        this.isHealth = isHealth;
        this.recoverTime = recoverTime;
        this.ratio = ratio;
    }
}
