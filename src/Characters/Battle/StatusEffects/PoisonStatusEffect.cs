/*
 * JSON-loaded poison definition holding a per-mil damage multiplier and a per-level increment, the
 * same shape as BurnStatusEffect. StatusEffect always reports Poison.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class PoisonStatusEffect : OAI
    {
        [Json]
        public int DamageMultiplierPerMil;
        [Json]
        public int DamageMultiplierIncrementPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.Poison;
            }
        }
    }
}
