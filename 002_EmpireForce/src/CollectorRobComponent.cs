/// <summary>
/// The loot of a producing building: robCount of what waits to be collected.
/// </summary>
public class CollectorRobComponent : RobComponent
{
    protected ResourceCollector mCollector;

    public void Init(ResourceCollector collector, int count)
    {
        mCollector = collector;
        InitRob(collector.resource, count);
    }
}
