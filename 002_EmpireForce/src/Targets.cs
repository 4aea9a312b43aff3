/// <summary>
/// What a unit or tower can hit: ground units, air units or both.
/// </summary>
public enum Targets
{
    TGT_Ground,
    TGT_Air,
    TGT_GroundAndAir
}
