/// <summary>
/// Battle terms shared by the screens: the star results (index of the trophy tables).
/// </summary>
public static class BattleDef
{
    public enum eStar
    {
        Zero = 0,
        One = 1,
        Two = 2,
        Three = 3
    }
}
