/// <summary>
/// The loot of a storage: robCount of its resource, taken out of what it stores.
/// </summary>
public class GarageRobComponent : RobComponent
{
    protected ResourceGarage mGarage;

    public void Init(ResourceGarage garage, int count)
    {
        mGarage = garage;
        InitRob(garage.resource, count);
    }

    public override void Rob(float lostPercent)
    {
        int before = mRobbed;
        base.Rob(lostPercent);
        mGarage.curStorageCapacity = mGarage.curStorageCapacity - (mRobbed - before);
    }
}
