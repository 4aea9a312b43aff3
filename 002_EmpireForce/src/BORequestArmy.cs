/// <summary>
/// The castle's "request troops" button of the building menu: it can ask, is waiting out the
/// interval between requests, or the castle is full.
/// </summary>
public class BORequestArmy : BuildingOperate
{
    public enum State
    {
        Request,
        InInterval,
        Full
    }
}
