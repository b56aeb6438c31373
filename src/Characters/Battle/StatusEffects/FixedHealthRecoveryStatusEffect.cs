/*
 * JSON-loaded fixed heal definition: health points per trigger at level 1 plus a per-level
 * increment, summed by FixedHealthRecoverySEI. StatusEffect reports FixedHealthRecovery.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class FixedHealthRecoveryStatusEffect : OAI
    {
        [Json]
        public int HealthPoints;
        [Json]
        public int HealthPointsIncementPerLevel;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.FixedHealthRecovery;
            }
        }
    }
}
