/// <summary>
/// The overhead widgets a scene object can show; the value names the prefab under
/// Resources/ObjectUI.
/// </summary>
public enum ObjectUIType
{
    HealthBar,
    UpgradeBar,
    ResearchBar,
    TrainingBar,
    ResourceCount,
    HeroName,
    FightTips,
    OperateHint,
    TargetArrow
}
