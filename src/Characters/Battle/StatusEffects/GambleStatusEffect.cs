/*
 * JSON-loaded gamble definition: a per-mil accuracy multiplier that ignores level, and a per-mil
 * attack multiplier with a per-level step, read by GambleSEI. StatusEffect reports Gamble.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class GambleStatusEffect : OAI
    {
        [Json]
        public int AccuracyMultiplierPerMil;
        [Json]
        public int AttackMultiplierPerMil;
        [Json]
        public int AttackMultiplierPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.Gamble;
            }
        }
    }
}
