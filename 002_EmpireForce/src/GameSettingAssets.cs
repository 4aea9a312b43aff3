using System;
using UnityEngine;

/// <summary>
/// Game-wide switches and constants set by the designers: which systems are on, the online bonus
/// steps and the union rejoin wait.
/// </summary>
public class GameSettingAssets : ScriptableObject
{
	[Serializable]
	public class CSOnlineBouns
	{
		public CWorseInt bounsTime;				// 在线多少秒后可领取
	}

	[Serializable]
	public class ToggleConfig
	{
		public enum TType
		{
			ResetApp,			// 退出后重启应用
			Ambuse,				// 战斗伏兵
			CWAmbuse,			// 城战伏兵
			HasHeroRecover,		// 英雄恢复
			HasBuildDodge,		// 建筑闪避
		}

		public TType type;
		public bool on;
	}

	static GameSettingAssets sInstance;
	public static GameSettingAssets Instance
	{
		get
		{
			if (sInstance == null)
				sInstance = GameDataLoader.Load<GameSettingAssets>("GameSetting");
			return sInstance;
		}
	}

	public bool hasItemSystem;					// 装备系统
	public bool hasBalltePan;					// 战斗结束后的转盘
	public bool hasChallengePan;				// 挑战结束后的转盘
	public int m_JoinEmpireInterval;			// 退出帝国后再加入的等待秒数

	public CSOnlineBouns[] onlineBounsData;		// 在线奖励各步
	public ToggleConfig[] toggles;

	/// <summary>
	/// A toggle missing from the list counts as off; with several entries of one type the first
	/// decides.
	/// </summary>
	public bool HasToggle(ToggleConfig.TType type)
	{
		if (toggles == null)
			return false;
		for (int i = 0; i < toggles.Length; i++)
		{
			if (toggles[i] != null && toggles[i].type == type)
				return toggles[i].on;
		}
		return false;
	}
}
