/*
 * Runtime heal-over-time that restores a fixed, level-scaled amount on each trigger. TriggerAction
 * passes HealthPoints to the target's NF and records NF's returned value in a TBF marked Heal. UA
 * gives the per-turn and total figures.
 */
namespace Characters.Battle.StatusEffectInstances
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Characters.Battle.StatusEffects;

    public sealed class FixedHealthRecoverySEI : XAI
    {
        public FixedHealthRecoverySEI(FixedHealthRecoveryStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        private int HealthPoints
        {
            get
            {
                FixedHealthRecoveryStatusEffect definition = (FixedHealthRecoveryStatusEffect)this.definition;
                // 50 base with 10 per level at Level 3 gives 70.
                return definition.HealthPoints + definition.HealthPointsIncementPerLevel * (this.Level - 1);
            }
        }

        protected override TBF TriggerAction(int triggerTurnIndex, RVF targetCharacter)
        {
            // The TBF carries NF's return value, not the configured amount, so the recorded heal
            // can differ from HealthPoints.
            int healthPoints = targetCharacter.NF(this.HealthPoints);
            return new TBF(triggerTurnIndex, targetCharacter, HealthEffectType.Heal, healthPoints, 0, false)
            {
                TA = this.CF,
            };
        }

        public override string UA(string parameter)
        {
            switch (parameter)
            {
                case "total":
                    // Built from the configured HealthPoints rather than from NF's results, e.g.
                    // 70 * 3 = 210.
                    return (this.HealthPoints * this.TurnsDuration).ToString("D");
                case "hpperturn":
                    return this.HealthPoints.ToString("D");
                default:
                    return base.UA(parameter);
            }
        }
    }
}
