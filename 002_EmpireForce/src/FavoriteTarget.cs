/// <summary>
/// The kind of building a unit seeks first; FT_None and FT_Any take the nearest target.
/// </summary>
public enum FavoriteTarget
{
    FT_None,
    FT_Resource,
    FT_Defense,
    FT_Wall,
    FT_Any
}
