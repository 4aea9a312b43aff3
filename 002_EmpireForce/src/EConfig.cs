/// <summary>
/// The enums of the item configuration: hero attributes an item raises, the body part it is worn
/// on, its quality colour and the kinds of skills.
/// </summary>
public class EConfig
{
    public enum Attrs
    {
        hp,
        hit,
        defense,
        speed,
        skill,
        hit_rate,
        dodge_rate,
        critcal_rate,
        critcal_damage,
        attackRange
    }

    public enum Parts
    {
        head,
        body,
        neck,
        weapon,
        wing,
        ring
    }

    public enum QType
    {
        white,
        green,
        blue,
        purple,
        orange
    }

    public enum SkillType
    {
        Attack,
        Cure,
        Summon
    }

    public enum SkillTrigType
    {
        Time,
        Probability
    }
}
