/*
 * JSON-loaded defense modifier definition: a per-mil defense multiplier at level 1 and a per-level
 * step, summed by DefenseModifierSEI.KF. StatusEffect always reports DefenseModifier.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class DefenseModifierStatusEffect : OAI
    {
        [Json]
        public int DefenseMultiplierPerMil;
        [Json]
        public int DefenseMultiplierPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.DefenseModifier;
            }
        }
    }
}
