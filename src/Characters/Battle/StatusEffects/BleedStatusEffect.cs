/*
 * JSON-loaded bleed definition with a flat damage per turn and a per-level increment, used by
 * BleedSEI. Its StatusEffect value is Bleeding.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class BleedStatusEffect : OAI
    {
        [Json]
        public int DamagePerTurn;
        [Json]
        public int DamageIncrementPerLevel;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.Bleeding;
            }
        }
    }
}
