/*
 * JSON-loaded damage deflection definition: a per-mil deflection at level 1 and a per-level step,
 * summed by DamageDeflectionSEI.MA. StatusEffect always reports DamageDeflection.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class DamageDeflectionStatusEffect : OAI
    {
        [Json]
        public int DamageDeflectionPerMil;
        [Json]
        public int DamageDeflectionPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.DamageDeflection;
            }
        }
    }
}
