/*
 * Every status effect kind; definitions report one, such as SoulConnection, and enemy views remove
 * shown effects by this type.
 */
namespace GameLogic.Characters.StatusEffects
{
	public enum StatusEffectType
	{
		None,
		Poison,
		Bleeding,
		Burn,
		AttackModifier,
		FixedHealthRecovery,
		DodgeModifier,
		AccuracyModifier,
		DefenseModifier,
		Paralyze,
		SoulConnection,
		DamageDeflection,
		Gamble,
		Berserk,
		ManaFreeze,
		CrushedDefense,
		CritModifier,
		ManaGenerationModifier,
		ElementBarrier,
		SpecialSkillDefenseModifier,
		Ice
	}
}
