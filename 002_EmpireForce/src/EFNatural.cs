/// <summary>
/// An obstacle of the city (trees, rocks: ids 100 to 113). It takes its size from the natural
/// predefined data, has no level and is never attacked.
/// </summary>
public class EFNatural : EFBuilding
{
    protected NaturalBasePredefinedData mNaturalData;

    protected override void InitWithPredefinedData()
    {
        mNaturalData = EFUtility.GetNaturalPreData().GetData(mObjectID);
        mWidth = mNaturalData != null && mNaturalData.width > 0 ? mNaturalData.width : 1;
        mTotalHP = 1;
    }
}
