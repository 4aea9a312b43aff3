using EZProtocol;

/// <summary>
/// The player's state in one welfare event (event.getWelfares).
/// </summary>
public class WelfareData
{
    public EFObjectID mWelfareID;
    // Seconds left until the event ends and until its rewards can no longer be claimed.
    public int mWelfareEndLeftTime;
    public int mRewardEndLeftTime;
    public int mCurScore;
    public int mReceiveScore;
    public WelFareStatus mStatus;
    // What joining takes (days logged in, or the payment), when the event asks for it.
    public int mJoinRequire;
    public WelfareConfigData mConfigData;
}
