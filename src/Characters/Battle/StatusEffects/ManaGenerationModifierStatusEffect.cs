/*
 * JSON-loaded mana generation definition: a per-mil multiplier at level 1 and a per-level
 * increment, summed by ManaGenerationModifierSEI.EF. StatusEffect always reports
 * ManaGenerationModifier.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class ManaGenerationModifierStatusEffect : OAI
    {
        [Json]
        public int ManaGenerationMultiplierPerMil;
        [Json]
        public int ManaGenerationMultiplierIncrementPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.ManaGenerationModifier;
            }
        }
    }
}
