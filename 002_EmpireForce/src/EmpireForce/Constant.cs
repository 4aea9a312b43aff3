/*
 * Shared constants: a debug record of an object's id, uID and hp, plus the enums for music tracks,
 * army origin and kind, data mode, damage spread, direction, attack phase, animation clips,
 * control modes, decoration benefits, message ids, bugle ids and discount events.
 */
using UnityEngine;
using System;
using EmpireForce;

public struct DebugInfo {
	public EFObjectID objectID;
	public int uID;
	public int hp;
}

namespace EmpireForce {
	public enum BGMIndex
	{
		BGM_BUILD,
		BGM_WAR
	}

	public enum ArmySource
	{
		Normal,
		Ambush,
		Hero
	}

	public enum ArmyType {
		AT_Ground,
		AT_Air
	}
	
	public enum DataType {
		Singleplayer,
		Multiplayer
	}
	
	public enum DamageType
	{
		// Damage single enemy
		DAMAGE_Single,
		// Damage area enemy
		DAMAGE_Area
	}

	public enum Direct
	{
		None,
		Up,
		Down,
		Left,
		Right
	}
	
	public enum ActionState    // 用来标记单位的状态
	{
		Pre,        // 攻击动作前
		Post,	//	攻击动作后
	}

	/// <summary>
	/// Values are explicit and skip 6, so casting the int 6 to this enum gives no named member.
	/// </summary>
	public enum AnimationType {
		Idle = 0,								//idle
		Walk = 1,								// walk
		Attack = 2,								//attack
		StandBy = 3,							//standby	
		Dead = 4,								// dead
		SAttack = 5,							// special_attack
		LevelUp = 7,							//levelup
		ChangeCloth = 8,						//changecloth
		ChangeHead = 9,						//changehead
		ChangeWeapon = 10						//changeweapon
	}
	
	/// <summary>
	/// Attack1 has the same value as AnimationType.Attack (2), and Attack2 takes 6, the number
	/// AnimationType leaves out.
	/// </summary>
	public enum AttackChange {
		Attack1 = 2,
		Attack2 = 6
	}

	public enum AnimationControlType
	{
		Normal,
		RandomRound
	}

	public enum DecorationBinefitType
	{
		None,
		AutoTrap,
		AutoHero
	}
	
	//Message Index
	public enum EFMessageID
	{
		MSG_RESERVED_Enter = 0,					// 有限状态机使用的状态转移消息
		MSG_RESERVED_Exit = 1,					// 有限状态机使用的状态转移消息
		MSG_RESERVED_Update = 2,
		MSG_RESERVED_SetState = 3,				// 行为中使用的状态转移消息

		MSG_ChangeState = 4,					// 状态改变消息
		MSG_Attack = 5,						// 攻击
		MSG_BoardcastDestroy = 6,				// 建筑被摧毁的广播消息
		MSG_ShockBack = 7,						// 击退消息
		MSG_Ice = 8,							// 中冰冻术
	};
	
	/// <summary>
	/// Numbering starts at 1000 and runs on by one to 1003.
	/// </summary>
	public enum EFBugleID
	{
		// system use
		GLID_Common = 1000,
		GLID_Empire = 1001,
		
		// qt user
		GLID_Colorful = 1002,
		GLID_Dynamic = 1003
	}
	
	[Serializable]
	public enum DiscountEventType {
		ArmyCostDiscount,
		MagicCostDiscount,
		HeroRecoverDiscount,
		ChallengeDiscount,
		ArmyUpDiscount,
		MagicUpDiscount,
		ShopGemDiscount,
		ShopRedDiscount,
		ShopMedalDiscount,
		GoldProductUp,
		FoodProductUp
	}
}
