/// <summary>
/// The clip base names of a unit's actions at one upgrade level (AnimControl.animStatus holds one
/// per level); the direction suffix is added by AnimControl.
/// </summary>
[System.Serializable]
public class AnimationStat
{
    public string Idle;
    public string Walk;
    public string Attack1;
    public string StandBy;
}
