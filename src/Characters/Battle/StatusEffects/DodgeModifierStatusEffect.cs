/*
 * JSON-loaded dodge modifier definition: a per-mil dodge increment at level 1 and a per-level
 * step, summed by DodgeModifierSEI.AF. StatusEffect always reports DodgeModifier.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class DodgeModifierStatusEffect : OAI
    {
        [Json]
        public int DodgeIncrementPerMil;
        [Json]
        public int DodgeIncrementPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.DodgeModifier;
            }
        }
    }
}
