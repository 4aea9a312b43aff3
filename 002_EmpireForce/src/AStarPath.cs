using UnityEngine;

/// <summary>
/// Walkable cells of the battle map on the avatar grid: everything on the map but the cells under
/// buildings. The grid is read from the active scene again on the first question of each frame,
/// so destroyed buildings free their cells.
/// </summary>
public class AStarPath
{
    private static AStarPath _instance;
    public static AStarPath instance
    {
        get
        {
            if (_instance == null)
                _instance = new AStarPath();
            return _instance;
        }
    }

    private bool[,] mBlocked;
    private int mFrame = -1;
    private XCSceneManager mScene;

    void Refresh()
    {
        XCSceneManager scene = EFCamera.instance != null ? EFCamera.instance.activeSceneManager : null;
        if (mBlocked != null && mFrame == Time.frameCount && mScene == scene)
            return;
        mFrame = Time.frameCount;
        mScene = scene;
        mBlocked = XCBuildingAreaManager.Footprint(scene, 0);
    }

    public bool IsWalkable(MapPos pos)
    {
        if (pos.x < 0 || pos.y < 0 || pos.x >= MapPos.MICRO_SIZE || pos.y >= MapPos.MICRO_SIZE)
            return false;
        Refresh();
        return !mBlocked[pos.x / MapPos.MICRO_PER_MACRO, pos.y / MapPos.MICRO_PER_MACRO];
    }

    /// <summary>
    /// The nearest walkable cell around pos, searched ring by ring; pos itself when the whole map
    /// is blocked.
    /// </summary>
    public MapPos GetWalkableSurround(MapPos pos)
    {
        if (IsWalkable(pos))
            return new MapPos(pos);
        for (int r = 1; r < MapPos.MICRO_SIZE; r++)
        {
            for (int dx = -r; dx <= r; dx++)
            {
                for (int dy = -r; dy <= r; dy++)
                {
                    if (Mathf.Abs(dx) != r && Mathf.Abs(dy) != r)
                        continue;
                    MapPos p = new MapPos(pos.x + dx, pos.y + dy);
                    if (IsWalkable(p))
                        return p;
                }
            }
        }
        return new MapPos(pos);
    }
}
