using System.Collections.Generic;

/// <summary>
/// The player in the city war: where the avatar stands and walks, its health (0..10000) and the
/// city battle it has joined with the players waiting on each side.
/// </summary>
public class CW2PlayerData
{
    public WorseInt mCurPosCityID;

    // The walk: the cities still to pass (head = the city left last) and the leg in progress.
    public List<int> mPathList = new List<int>();
    public bool isAvaterMove;
    public int avaterMoveStartCity;
    public int avaterMoveEndCity;
    public int avaterMoveTargetCity;
    public float mLastWalkTime;

    // Health on a 0..10000 scale; it regains from mLastRecoverHP at mLastRecoverTime.
    public int mCurHP = 10000;
    public int mLastRecoverHP = 10000;
    public long mLastRecoverTime;
    public int mEnemyHP = 10000;
    public long mLastAttackTime;

    // The city battle joined: the side and the players of both sides.
    public bool isAttackForce;
    public List<BattleWaitData> mAttackCardList = new List<BattleWaitData>();
    public List<BattleWaitData> mDefenceCardList = new List<BattleWaitData>();
    public List<BattleFightData> mFightCardList = new List<BattleFightData>();

    public float GetHPPercent()
    {
        return mCurHP / 10000f;
    }

    public float GetEnemyHPPercent()
    {
        return mEnemyHP / 10000f;
    }
}
