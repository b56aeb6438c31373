/*
 * JSON-loaded attack modifier definition giving a per-mil multiplier at level 1 and its per-level
 * increment, both read by AttackModifierSEI.LA. StatusEffect is fixed to AttackModifier.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogicSupport.Json;

    public sealed class AttackModifierStatusEffect : OAI
    {
        [Json]
        public int AttackMultiplierPerMil;
        [Json]
        public int AttackMultiplierIncrementPerLevelPerMil;

        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.AttackModifier;
            }
        }
    }
}
