/// <summary>
/// A decoration of the city (flags, statues): its size from the decoration predefined data; it has
/// no level and is never attacked.
/// </summary>
public class EFDecoration : EFBuilding
{
    protected DecorationBasePreData mDecorationData;

    protected override void InitWithPredefinedData()
    {
        mDecorationData = EFUtility.GetDecorationPreData().GetData(mObjectID);
        mWidth = mDecorationData != null && mDecorationData.width > 0 ? mDecorationData.width : 1;
        mTotalHP = 1;
    }
}
