/*
 * JSON-loaded crit modifier definition: a per-mil crit increment and a per-level step, combined by
 * CritModifierSEI.PA. StatusEffect always reports CritModifier.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class CritModifierStatusEffect : OAI
    {
        [Json]
        public int CritIncrementPerMil;
        [Json]
        public int IncrementPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.CritModifier;
            }
        }
    }
}
