// Stands in for the centring grid of this NGUI build: a UIGrid whose every line is centred on the grid's
// origin instead of starting there.
public class UICenterGrid : UIGrid
{
    protected override float CellOffset(int x, int inLine)
    {
        return x - (inLine - 1) * 0.5f;
    }
}
