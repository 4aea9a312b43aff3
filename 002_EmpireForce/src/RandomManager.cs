using System.Collections.Generic;

/// <summary>
/// Battle randomness. Every unit draws from its own stream, keyed by its uID, so the order in
/// which units roll never changes what another unit gets; all streams derive from one seed, so a
/// replay started with the recorded seed repeats the battle.
/// </summary>
public class RandomManager
{
    private static RandomManager _instance;
    public static RandomManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new RandomManager();
            return _instance;
        }
    }

    // Key of the scene's own stream (Get() without a unit).
    private const int SceneStreamKey = int.MinValue;

    private int mSeed = 0;
    private Dictionary<int, RandomStream> mStreams = new Dictionary<int, RandomStream>();

    /// <summary>
    /// Setting the seed drops every stream, so each unit starts again from the new seed.
    /// </summary>
    public int seed
    {
        get { return mSeed; }
        set
        {
            mSeed = value;
            mStreams.Clear();
        }
    }

    public RandomStream Get()
    {
        return Get(SceneStreamKey);
    }

    public RandomStream Get(int uID)
    {
        RandomStream stream;
        if (!mStreams.TryGetValue(uID, out stream))
        {
            stream = new RandomStream(MixSeed(mSeed, uID));
            mStreams.Add(uID, stream);
        }
        return stream;
    }

    /// <summary>
    /// Restarts every stream from the current seed.
    /// </summary>
    public void Reset()
    {
        mStreams.Clear();
    }

    static uint MixSeed(int seed, int key)
    {
        // Spreads neighbouring uIDs apart so their streams do not start alike.
        uint h = (uint)seed * 2654435761u;
        h ^= (uint)key + 0x9E3779B9u + (h << 6) + (h >> 2);
        h ^= h >> 16;
        h *= 0x85EBCA6Bu;
        h ^= h >> 13;
        return h;
    }
}
