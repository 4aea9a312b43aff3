/// <summary>
/// One level of a trainable unit (troop or spell).
/// </summary>
public interface IArmyUpgradePredata
{
	int trainingPrice { get; }
	int upgradeTimeDay { get; }
	int upgradeTimeHour { get; }
	int upgradeTimeMinute { get; }
}
