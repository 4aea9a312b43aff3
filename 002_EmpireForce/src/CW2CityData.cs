/// <summary>
/// A city of the city war as the server tells it (holder, defence, a battle going on) beside its
/// place on the map (mPredefinedData).
/// </summary>
public class CW2CityData
{
    public int mCityId;
    public EFObjectID mForceID = EFObjectID.FCID_NONE;
    public int mTier;
    public int mDefense;
    public bool mInBattle;
    public CityWar2PredefinedData.CityData mPredefinedData;
}
