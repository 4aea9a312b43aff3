/// <summary>
/// The technologies an empire (union) researches for all its members.
/// </summary>
public enum EmpireTeckType
{
	GoldProduct,		// 金矿产量
	FoodProduct,		// 农场产量
	TrainingSpeed,		// 训练速度
	ArmyAttack,			// 士兵攻击
	ArmyHitPoints,		// 士兵生命
}
