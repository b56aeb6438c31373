namespace Characters.Battle.StatusEffectInstances
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using GameLogic.Expressions;
    using GameLogic.Expressions.Values;
    using System;
    using Characters.Battle.StatusEffects;

    /// <summary>
    /// Runtime crushed defense. hitCount is updated elsewhere, and only the first MaxNumberOfHits
    /// hits count.
    /// </summary>
    public sealed class CrushedDefenseSEI : TimeBasedStatusEffectInstance
    {
        public int hitCount;

        public CrushedDefenseSEI(CrushedDefenseStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int DefenseMultiplierPerMil
        {
            get
            {
                CrushedDefenseStatusEffect definition = (CrushedDefenseStatusEffect)this.definition;
                // For example, 800 + 0 + (-50 × 3 hits) gives 650, which is 0.65× defense.
                return definition.DefenseMultiplierPerMil + definition.DefenseMultiplierPerLevelPerMil * (this.Level - 1) + this.DecreasePerMil * Math.Min(definition.MaxNumberOfHits, this.hitCount);
            }
        }

        private int BaseDefenseMultiplierPerMil
        {
            get
            {
                CrushedDefenseStatusEffect definition = (CrushedDefenseStatusEffect)this.definition;
                return definition.DefenseMultiplierPerMil + definition.DefenseMultiplierPerLevelPerMil * (this.Level - 1);
            }
        }

        private int DecreasePerMil
        {
            get
            {
                CrushedDefenseStatusEffect definition = (CrushedDefenseStatusEffect)this.definition;
                return definition.DefenseMultiplierIncrementPerHitPerMil;
            }
        }

        public override string GetValue(string parameter)
        {
            switch (parameter)
            {
                case "defense":
                    // The description shows the multiplier before any hits, together with the
                    // change applied per hit.
                    return FormatUtils.ConvertMultiplierToPercentageString(this.BaseDefenseMultiplierPerMil);
                case "change":
                    return FormatUtils.ConvertMillimilsToSignedPercentageString(this.DecreasePerMil);
                default:
                    return base.GetValue(parameter);
            }
        }
    }
}
