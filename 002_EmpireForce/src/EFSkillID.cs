/// <summary>
/// Hero skills. The names are the keys of the skill texts: "HM_" + id names the skill and
/// "HM_" + id + "Desc" describes it.
/// </summary>
public enum EFSkillID
{
    None,
    Whirlwind,
    ShockWave,
    Aurora,
    ChainLightning,
    IceBall,
    FireRain,
    FireStorm,
    EarthShattering,
    IceMountain
}
