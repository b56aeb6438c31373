/*
 * Runtime bleed that deals a flat amount on each trigger. DamagePerTurn grows linearly with Level,
 * and TriggerAction passes it to the target's FF and returns a TBF marked as Damage. UA reports
 * the per-turn amount and the amount over the whole duration.
 */
namespace Characters.Battle.StatusEffectInstances
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Characters.Battle.StatusEffects;

    public sealed class BleedSEI : XAI
    {
        public BleedSEI(BleedStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        private int DamagePerTurn
        {
            get
            {
                BleedStatusEffect definition = (BleedStatusEffect)this.definition;
                // Level 1 gives DamagePerTurn alone; 20 base with 5 per level at Level 3 gives 30.
                return definition.DamagePerTurn + definition.DamageIncrementPerLevel * (this.Level - 1);
            }
        }

        protected override TBF TriggerAction(int triggerTurnIndex, RVF targetCharacter)
        {
            targetCharacter.FF(this.DamagePerTurn, false, false);
            return new TBF(triggerTurnIndex, targetCharacter, HealthEffectType.Damage, this.DamagePerTurn, 0, false)
            {
                TA = this.CF,
            };
        }

        public override string UA(string parameter)
        {
            switch (parameter)
            {
                case "total":
                    // Per-turn damage times TurnsDuration, e.g. 30 * 4 = 120, read at call time.
                    return (this.DamagePerTurn * this.TurnsDuration).ToString("D");
                case "damageperturn":
                    return this.DamagePerTurn.ToString("D");
                default:
                    return base.UA(parameter);
            }
        }
    }
}
