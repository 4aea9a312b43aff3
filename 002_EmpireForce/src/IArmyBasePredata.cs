/// <summary>
/// What troops and spells share as trainable units: the training screens read either kind
/// through this.
/// </summary>
public interface IArmyBasePredata
{
	string iconName { get; }
	bool isAvailable { get; }
	int housingSpace { get; }
	int trainingDur { get; }
	int constructLevel { get; }
	string constructName { get; }
	Resource trainingResType { get; }
	IArmyUpgradePredata[] upgradePredata { get; }
}
