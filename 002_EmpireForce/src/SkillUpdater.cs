/*
 * Base for spawned skill objects that run per-frame logic for an owning hero.
 */
using EmpireForce;

public abstract class SkillUpdater : AbstractLogicBehaviour
{
	protected Hero mHero;

	public abstract void Init( Hero hero, EFSkill skill );

}
