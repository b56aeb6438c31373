namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using System;
    using Characters.Battle.StatusEffects;

    /// <summary>
    /// Runtime crushed defense. I is updated elsewhere, and only the first MaxNumberOfHits
    /// hits count.
    /// </summary>
    public sealed class CrushedDefenseSEI : XAI
    {
        /// <summary>
        /// Starts at 0, so ZA begins equal to BaseDefenseMultiplierPerMil.
        /// </summary>
        public int I;

        public CrushedDefenseSEI(CrushedDefenseStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int ZA
        {
            get
            {
                CrushedDefenseStatusEffect definition = (CrushedDefenseStatusEffect)this.definition;
                // Unlike BerserkSEI, the hit term is added after the level term and is not
                // level-scaled: base 1000, -20 per level, Level 2, step -50, cap 4, I = 6 gives
                // 980 - 200 = 780.
                return definition.DefenseMultiplierPerMil + definition.DefenseMultiplierPerLevelPerMil * (this.Level - 1) + this.DecreasePerMil * Math.Min(definition.MaxNumberOfHits, this.I);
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
                // Used as-is, so its sign in the definition decides whether counted hits raise or
                // lower ZA.
                return definition.DefenseMultiplierIncrementPerHitPerMil;
            }
        }

        public override string UA(string parameter)
        {
            switch (parameter)
            {
                case "defense":
                    return FormatUtils.ConvertMultiplierToPercentageString(this.BaseDefenseMultiplierPerMil);
                case "change":
                    return FormatUtils.ConvertMillimilsToSignedPercentageString(this.DecreasePerMil);
                default:
                    return base.UA(parameter);
            }
        }
    }
}
