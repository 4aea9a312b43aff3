/*
 * Fetches the union ranking reward details from the server once and keeps them in static fields
 * that every instance shares. The constructor queues a request only when nothing is cached and no
 * request is pending. decode fills the two reward arrays and a weighted total, then releases the
 * lock. Clear drops the cache so the next construction fetches again, while OnGameReset only
 * releases the lock.
 */
using EmpireForce;
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 获取UnionAwards的详细数据
/// </summary>
[AutoRecycle]
public class EvtGetTopUnionsAwardsDetail : WWWMessage
{
    #region Const Value
    
    public const int kJobCount = 5;

    #endregion

    #region Private Static Value

    private const string kApiName = "event.getUnionReward";

    #endregion

    #region Static Value
    
    /// <summary>
    /// 聯盟排名獎勵明細
    /// </summary>
    public static int[] mTopEmpiresAwardsDetail;
    public static int[] mTopEmpiresAwards10pDetail;
    public static int mTotalCount;

    /// <summary>
    /// 参与服务器玩家数
    /// </summary>
    public static int sEffectPlayerCount;
    #endregion

    /// <summary>
    /// Set when a request is pushed and cleared by decode, OnGameReset or Clear, so a second
    /// constructor call made while a request is pending sends nothing.
    /// </summary>
    private static bool mLock;

    public EvtGetTopUnionsAwardsDetail()
    {
        if (mTopEmpiresAwardsDetail == null && !mLock)
        {
            AddData("api_name", kApiName);
            WorseAgent.PushMessage(this);
            mLock = true;
        }
    }

    public static void OnGameReset()
    {
        mLock = false;
    }

    public override void decode()
    {
        base.decode();
        int code = this.GetInteger("code");
        if (code == 0)
        {
            // The "reward" list fills mTopEmpiresAwardsDetail and the "reward_10" list fills
            // mTopEmpiresAwards10pDetail.
            ArrayList reward_10 = RecvData["reward"] as ArrayList;
            ArrayList reward_100 = RecvData["reward_10"] as ArrayList;
            sEffectPlayerCount = this.GetInteger("player_count");

            int reward_10_count = reward_10.Count;
            int reward_100_count = reward_100.Count;

            mTotalCount = 0;

            mTopEmpiresAwardsDetail = new int[reward_10_count];
            mTopEmpiresAwards10pDetail = new int[reward_100_count];

            for (int index = 0; index != reward_10_count; index++)
            {
                mTopEmpiresAwardsDetail[index] = Convert.ToInt32(reward_10[index]);
                mTotalCount += mTopEmpiresAwardsDetail[index];
            }

            for (int index = 0; index != reward_100_count; index++)
            {
                mTopEmpiresAwards10pDetail[index] = Convert.ToInt32(reward_100[index]);
                // Entries of the second list count ten times, e.g. first list [3,2] and second
                // list [1] give 3+2+1*10 = 15.
                mTotalCount += mTopEmpiresAwards10pDetail[index] * 10;
            }
        }
        else
        {
            // mTotalCount -1 marks the failure. The second array keeps its earlier value, and
            // because the first array is now non-null, later constructors send nothing until Clear
            // runs.
            mTopEmpiresAwardsDetail = new int[0];
            mTotalCount = -1;
        }

        // Runs after both outcomes so a later request is not blocked.
        mLock = false;
    }

    public static void Clear()
    {
        mTopEmpiresAwardsDetail = null;
        mTopEmpiresAwards10pDetail = null;

        mTotalCount = 0;
        sEffectPlayerCount = 0;
        mLock = false;
    }
}
