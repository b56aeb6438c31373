/*
 * JSON-loaded burn definition: a per-mil multiplier on a source stat plus a per-level increment,
 * which BurnSEI turns into fixed per-turn damage. StatusEffect reports Burn.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class BurnStatusEffect : OAI
    {
        [Json]
        public int DamageMultiplierPerMil;
        [Json]
        public int DamageMultiplierIncrementPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.Burn;
            }
        }
    }
}
