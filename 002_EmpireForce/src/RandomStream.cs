/// <summary>
/// One reproducible random sequence (xorshift32), handed out per unit by RandomManager.
/// </summary>
public class RandomStream
{
    private uint mState;

    public RandomStream(uint seed)
    {
        // xorshift must not start from 0.
        mState = seed == 0 ? 0x6D2B79F5u : seed;
    }

    uint Next()
    {
        uint x = mState;
        x ^= x << 13;
        x ^= x >> 17;
        x ^= x << 5;
        mState = x;
        return x;
    }

    /// <summary>
    /// Float in [0, 1).
    /// </summary>
    public float value
    {
        get { return (Next() >> 8) * (1.0f / 16777216.0f); }
    }

    /// <summary>
    /// Integer in [min, max); min when the range is empty, as UnityEngine.Random.Range does.
    /// </summary>
    public int Rand(int min, int max)
    {
        if (max <= min)
            return min;
        return min + (int)(Next() % (uint)(max - min));
    }

    /// <summary>
    /// Percent roll in [0, 100).
    /// </summary>
    public int Rand()
    {
        return Rand(0, 100);
    }
}
