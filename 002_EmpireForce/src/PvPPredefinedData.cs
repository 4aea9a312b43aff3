using UnityEngine;

/// <summary>
/// Numbers of the hero arena (PvP): unit scaling, the formations, the score per result and the
/// costs of extra challenges.
/// </summary>
public class PvPPredefinedData : ScriptableObject
{
	static PvPPredefinedData sInstance;
	public static PvPPredefinedData Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = GameDataLoader.Load<PvPPredefinedData>("PvP");
			return sInstance;
		}
	}

	public float moveSpeedReduce;			// 移动速度系数
	public float skillAttackReduce;			// 技能伤害系数
	public float RecallScale;				// 召唤数量倍数
	public int ArmyMax;						// 召唤数量上限
	public float CutWaitingTime;			// 镜头切换等待

	public int pvpWin;						// 胜利积分
	public int pvpFailed;					// 失败积分
	public int buyDiamondCount;				// 购买挑战的宝石数
	public int buyChallengeCount;			// 一次购买的挑战次数

	public PVPForm[] pvpForm;				// 阵型
}
