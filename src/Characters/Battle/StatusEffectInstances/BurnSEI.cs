/*
 * Runtime burn whose per-turn damage is fixed at construction as a per-mil share of a source stat
 * passed in. Each trigger passes that damage to the target's FF and returns it as a Damage TBF. UA
 * shows the per-turn figure and the total figure.
 */
namespace Characters.Battle.StatusEffectInstances
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using Characters.Battle.StatusEffects;

    public sealed class BurnSEI : XAI
    {
        /// <summary>
        /// Set only in the constructor and never recomputed from Level or the source stat
        /// afterwards.
        /// </summary>
        private readonly int damagePerTurn;

        public BurnSEI(BurnStatusEffect definition, int level, int sourceStat, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
            // Truncating per-mil scale: sourceStat 400 with 250 per mil gives 400 * 250 / 1000 =
            // 100, and any product under 1000 gives 0.
            this.damagePerTurn = sourceStat * this.DamageMultiplierPerMil / 1000;
        }

        private int DamageMultiplierPerMil
        {
            get
            {
                BurnStatusEffect definition = (BurnStatusEffect)this.definition;
                return definition.DamageMultiplierPerMil + definition.DamageMultiplierIncrementPerLevelPerMil * (this.Level - 1);
            }
        }

        protected override TBF TriggerAction(int triggerTurnIndex, RVF targetCharacter)
        {
            targetCharacter.FF(this.damagePerTurn, false, false);
            return new TBF(
                triggerTurnIndex,
                targetCharacter,
                HealthEffectType.Damage,
                this.damagePerTurn,
                0,
                false)
            {
                TA = this.CF,
            };
        }

        public override string UA(string parameter)
        {
            switch (parameter)
            {
                case "damage":
                    // Per-turn damage times TurnsDuration, e.g. 100 * 3 = 300.
                    return (this.damagePerTurn * this.TurnsDuration).ToString("D");
                case "damageperturn":
                    return this.damagePerTurn.ToString("D");
                default:
                    return base.UA(parameter);
            }
        }
    }
}
