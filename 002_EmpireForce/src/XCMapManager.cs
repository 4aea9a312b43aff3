/// <summary>
/// The battle map's extent.
/// </summary>
public class XCMapManager
{
    private static XCMapManager _instance;
    public static XCMapManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new XCMapManager();
            return _instance;
        }
    }

    /// <summary>
    /// Whether a building-grid cell lies on the map.
    /// </summary>
    public bool CheckMapBorder(MapPos pos)
    {
        return pos.x >= 0 && pos.y >= 0 && pos.x < MapPos.MACRO_SIZE && pos.y < MapPos.MACRO_SIZE;
    }
}
