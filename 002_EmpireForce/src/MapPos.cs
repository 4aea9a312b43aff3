/// <summary>
/// A cell on one of the two map grids (see ObjectType). The avatar grid is MICRO_SIZE cells on
/// each axis (0 to 131), the building grid MACRO_SIZE; one building cell holds MICRO_PER_MACRO
/// avatar cells on each axis. MapPos.Null stands for "no cell".
/// </summary>
public class MapPos
{
    public const int MACRO_SIZE = 44;
    public const int MICRO_PER_MACRO = 3;
    public const int MICRO_SIZE = MACRO_SIZE * MICRO_PER_MACRO;

    public static readonly MapPos Null = new MapPos(-1, -1);

    public int x;
    public int y;

    public MapPos()
    {
    }

    public MapPos(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public MapPos(MapPos pos)
    {
        x = pos.x;
        y = pos.y;
    }

    public override bool Equals(object obj)
    {
        MapPos other = obj as MapPos;
        return other != null && other.x == x && other.y == y;
    }

    public override int GetHashCode()
    {
        return x * 1000 + y;
    }

}
