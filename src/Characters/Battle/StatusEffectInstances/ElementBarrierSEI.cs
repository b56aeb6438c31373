/*
 * Runtime element barrier that ties a level-scaled per-mil defense multiplier (KF) to the element
 * in the definition's StrongAgainst (FF). UA reports the multiplier under "defense" and a text key
 * for the element under "element".
 */
namespace A
{
    using GameLogic.Battle;
    using GameLogic.Characters;
    using GameLogic.Characters.StatusEffects;
    using System;
    using Characters.Battle.StatusEffects;

    public sealed class ElementBarrierSEI : XAI
    {
        public ElementBarrierSEI(ElementBarrierStatusEffect definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public ElementType FF
        {
            get
            {
                ElementBarrierStatusEffect definition = (ElementBarrierStatusEffect)this.definition;
                return definition.StrongAgainst;
            }
        }

        public int KF
        {
            get
            {
                ElementBarrierStatusEffect definition = (ElementBarrierStatusEffect)this.definition;
                // Linear in Level: 1300 base with 100 per level at Level 2 gives 1400.
                return definition.DefenseMultiplierPerMil + definition.DefenseMultiplierIncrementPerLevelPerMil * (this.Level - 1);
            }
        }

        public override string UA(string parameter)
        {
            switch (parameter)
            {
                case "defense":
                    return FormatUtils.ConvertMultiplierToPercentageString(this.KF);
                case "element":
                    // Returns a lookup key rather than display text: "element." followed by the
                    // lower-cased name of FF.
                    return "element." + this.FF.ToString().ToLower();
                default:
                    return base.UA(parameter);
            }
        }
    }
}
