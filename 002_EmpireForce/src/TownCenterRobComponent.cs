/// <summary>
/// The loot of the town centre: gold and food at once, in step with its hit points (totalHP).
/// </summary>
public class TownCenterRobComponent : RobComponent
{
    protected int mGoldRobCount;
    protected int mFoodRobCount;
    protected int mGoldRobbed;
    protected int mFoodRobbed;
    protected int mTotalHP;

    public int goldRobCount
    {
        get { return mGoldRobCount; }
    }

    public int foodRobCount
    {
        get { return mFoodRobCount; }
    }

    public void Init(int goldCount, int foodCount, int totalHP)
    {
        // Negative counts become 0, and InitRob gets the combined total under the gold type:
        // Init(-5, 300, hp) registers 300.
        mGoldRobCount = goldCount < 0 ? 0 : goldCount;
        mFoodRobCount = foodCount < 0 ? 0 : foodCount;
        mGoldRobbed = 0;
        mFoodRobbed = 0;
        mTotalHP = totalHP;
        InitRob(Resource.RESOURCE_Gold, mGoldRobCount + mFoodRobCount);
    }

    public override void Rob(float lostPercent)
    {
        TownCenter townCenter = GetComponent<TownCenter>();
        bool destroyed = townCenter != null && townCenter.curHP <= 0;
        // Each resource is taken from its own count and from what it has already lost; destroyed
        // is true once the town centre's hit points are at or below zero.
        int gold = Take(Resource.RESOURCE_Gold, mGoldRobCount, mGoldRobbed, lostPercent, destroyed);
        int food = Take(Resource.RESOURCE_Food, mFoodRobCount, mFoodRobbed, lostPercent, destroyed);
        mGoldRobbed += gold;
        mFoodRobbed += food;
        // mRobbed keeps the combined sum, the same total that Init handed to InitRob.
        mRobbed = mGoldRobbed + mFoodRobbed;
        if (townCenter != null)
        {
            // TownCenter clamps its stores at zero, so taking more than is stored leaves 0, not a
            // negative amount.
            townCenter.curStoredGold -= gold;
            townCenter.curStoredFood -= food;
        }
    }
}
