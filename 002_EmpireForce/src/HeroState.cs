/// <summary>
/// A hero's availability in the hero screens: not yet unlocked, ready, or recovering its HP.
/// </summary>
public enum HeroState
{
    Locked,
    Normal,
    Recovering
}
