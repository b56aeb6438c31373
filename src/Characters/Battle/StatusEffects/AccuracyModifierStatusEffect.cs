/*
 * JSON-loaded accuracy modifier definition: a per-mil increment at level 1 plus a per-level step,
 * which AccuracyModifierSEI.XA combines. StatusEffect always reports AccuracyModifier.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class AccuracyModifierStatusEffect : OAI
    {
        [Json]
        public int AccuracyIncrementPerMil;
        [Json]
        public int AccuracyIncrementPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.AccuracyModifier;
            }
        }
    }
}
