namespace Characters.Battle.StatusEffectInstances
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using GameLogic.Expressions;
    using GameLogic.Expressions.Values;
    using Support;
    using Characters.Battle.StatusEffects;

    /// <summary>
    /// Runtime gamble. The accuracy multiplier is fixed and ignores level.
    /// </summary>
    public sealed class GambleSEI : TimeBasedStatusEffectInstance
    {
        public GambleSEI(GambleStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int AccuracyMultiplierPerMil
        {
            get
            {
                GambleStatusEffect definition = (GambleStatusEffect)this.definition;
                return definition.AccuracyMultiplierPerMil;
            }
        }

        public int AttackMultiplierPerMil
        {
            get
            {
                GambleStatusEffect definition = (GambleStatusEffect)this.definition;
                // For example, 1500 + 100 × (2 - 1) gives 1.6× attack.
                return definition.AttackMultiplierPerMil + definition.AttackMultiplierPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string GetValue(string parameter)
        {
            switch (parameter)
            {
                case "attack":
                    return FormatUtils.ConvertMultiplierToPercentageString(this.AttackMultiplierPerMil);
                case "accuracy":
                    // Accuracy is shown as a multiplier here, unlike AccuracyModifier, which shows
                    // a plain percentage.
                    return FormatUtils.ConvertMultiplierToPercentageString(this.AccuracyMultiplierPerMil);
                default:
                    return base.GetValue(parameter);
            }
        }
    }
}
