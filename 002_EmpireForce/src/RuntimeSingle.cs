/// <summary>
/// Single-play progress packed in one number (EFGameManager.single): the rebirth count times
/// StarsPerRebirth plus the stars of the current round; -1 when single play has not started.
/// </summary>
public static class RuntimeSingle
{
    public const int StarsPerRebirth = 16;

    /// <summary>
    /// The rebirth count of packed, and its stars in star.
    /// </summary>
    public static int Unpack(int packed, out int star)
    {
        if (packed < 0)
        {
            star = 0;
            return 0;
        }
        star = packed % StarsPerRebirth;
        return packed / StarsPerRebirth;
    }
}
