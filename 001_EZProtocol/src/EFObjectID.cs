namespace EZProtocol
{
	/// <summary>
	/// Ids of every game object, item and reward. The client tests ranges by number: soldiers are
	/// 202 to 211 (slot = id - 202), heroes lie strictly between HID_Watchtower1 and HID_Barbarian2
	/// (601 to 606), spells are 801 to 806 (slot = id - 801) strictly between the temple markers, gem
	/// shop items are 6000 to 6050, factions are 10000 + the server's power id.
	/// </summary>
	public enum EFObjectID
	{
		ID_None = 0,

		// Buildings. Ids 100 to 113 (obstacles) and the gem box (97) are not part of a layout.
		BID_Hut = 1,
		BID_GoldMine = 2,
		BID_Farm = 3,
		BID_GoldStorage = 4,
		BID_Barn = 5,
		BID_Barracks = 6,
		BID_Laboratory = 7,
		BID_Temple = 8,
		BID_TreasureHouse = 9,
		BID_RallyPoint = 10,
		BID_Wall = 11,
		BID_SmallCastle = 12,
		BID_GemBox = 97,

		// Avatars: the two workers, then the ten soldiers 202 to 211.
		AID_Farmer = 200,
		AID_Worker = 201,
		AID_Footman = 202,
		AID_Archer = 203,
		AID_Thief = 204,
		AID_BombTrojans = 205,
		AID_Griffin = 206,
		AID_Cavalry = 207,
		AID_Imperian = 208,
		AID_Flamen = 209,
		AID_Jakiro = 210,
		AID_Titan = 211,

		// Heroes are the ids strictly between these two markers.
		HID_Watchtower1 = 600,
		HID_Barbarian2 = 607,
		HID_Unknow = 690,

		// Spells 801 to 806 (the temple's): strictly between either pair of markers, which is how
		// ResearchBar and CityBattleUI tell them from troops.
		TID_Abundance = 799,
		BID_Temple_Barbarian = 800,
		TMID_Metro = 801,
		TMID_Ice = 802,
		BID_Temple_Count = 807,
		TID_Orcleader1 = 808,

		// Player heads.
		AVT_Normal01 = 3001,

		// Resources handed out as gifts and rewards.
		GID_GOLD = 5001,
		GID_FOOD = 5002,
		GID_DIAMOND = 5003,
		GID_RED = 5004,

		// Gem shop items (6000 to 6050).
		IID_SHIELD_DAY = 6001,
		IID_SHIELD_2DAY = 6002,
		IID_SHIELD_WEEK = 6003,

		// City war factions: 10000 + power id.
		FCID_NONE = 10000,
		FCID_ONE = 10001,
		FCID_TWO = 10002,
		FCID_THREE = 10003,

		// Welfare events.
		WEL_Accumulative = 11001,
		WEL_ReputFund = 11002,
	}
}
