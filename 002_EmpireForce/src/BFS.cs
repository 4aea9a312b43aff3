using System.Collections.Generic;

/// <summary>
/// Breadth-first path search over the linked cities of the city war. Only cities that pass the
/// reachable test may be walked through; the start and the goal may be any city.
/// </summary>
public class BFS
{
    private CW2City[] mCities;
    private System.Func<CW2City, bool> mReachable;

    public void Init(CW2City[] cities, System.Func<CW2City, bool> reachable)
    {
        mCities = cities;
        mReachable = reachable;
    }

    /// <summary>
    /// The ids from start to goal, both included (just the start when they are the same), or null
    /// when there is no way.
    /// </summary>
    public int[] Search(int start, int goal)
    {
        if (mCities == null || start < 1 || start > mCities.Length || goal < 1 || goal > mCities.Length)
            return null;

        Dictionary<int, int> from = new Dictionary<int, int>();
        Queue<int> queue = new Queue<int>();
        from[start] = 0;
        queue.Enqueue(start);
        while (queue.Count > 0)
        {
            int id = queue.Dequeue();
            if (id == goal)
                break;
            CW2City city = mCities[id - 1];
            // Past the start, only the reachable cities lead further.
            if (id != start && !mReachable(city))
                continue;
            foreach (CW2City next in city.m_Connections)
            {
                int nextId = next.m_Data.mCityId;
                if (from.ContainsKey(nextId))
                    continue;
                from[nextId] = id;
                queue.Enqueue(nextId);
            }
        }

        if (!from.ContainsKey(goal))
            return null;

        List<int> path = new List<int>();
        for (int id = goal; id != 0; id = from[id])
            path.Add(id);
        path.Reverse();
        return path.ToArray();
    }
}
