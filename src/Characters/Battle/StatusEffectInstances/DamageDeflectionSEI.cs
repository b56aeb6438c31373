namespace Characters.Battle.StatusEffectInstances
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using GameLogic.Expressions;
    using GameLogic.Expressions.Values;
    using Characters.Battle.StatusEffects;

    /// <summary>
    /// Runtime deflection that scales linearly with level.
    /// </summary>
    public sealed class DamageDeflectionSEI : TimeBasedStatusEffectInstance
    {
        public DamageDeflectionSEI(DamageDeflectionStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {

        }

        public int DeflectionPerMil
        {
            get
            {
                DamageDeflectionStatusEffect definition = (DamageDeflectionStatusEffect)this.definition;
                // For example, 200 + 50 × (2 - 1) gives 250 per-mil, which is 25%.
                return definition.DamageDeflectionPerMil + definition.DamageDeflectionPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string GetValue(string parameter)
        {
            if (parameter == "deflection")
            {
                // Shown with a sign, unlike the other percentage fields.
                return FormatUtils.ConvertMillimilsToSignedPercentageString(this.DeflectionPerMil);
            }

            return base.GetValue(parameter);
        }
    }
}
