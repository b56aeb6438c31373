using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;

namespace A
{
    /// <summary>
    /// A status effect on a unit for a number of turns. Poison, bleeding and burn deal their
    /// damage and health recovery heals at every turn end; other types only change the unit's
    /// stats while they last.
    /// </summary>
    public class XAI
    {
        protected readonly OAI definition;
        private readonly int amountPerTurn;

        public XAI(OAI definition, int level, int amount, int turnsDuration)
        {
            this.definition = definition;
            Level = level;
            TurnsLeft = turnsDuration;
            // Damage over time is fixed once from its source; for example 200 attack at 300 per
            // mil gives 60 a turn.
            amountPerTurn = amount * definition.EA(level) / 1000;
        }

        protected XAI(OAI definition, int level, int turnsDuration)
            : this(definition, level, 0, turnsDuration)
        {
        }

        public int Level { get; private set; }

        public int TurnsLeft { get; private set; }

        public StatusEffectType HF
        {
            get { return definition.StatusEffect; }
        }

        public BuffType RF
        {
            get { return definition.Buff; }
        }

        public string CF
        {
            get { return definition.Id; }
        }

        /// <summary>
        /// Runs the effect at a turn end and uses up one of its turns. Returns the health change it
        /// made, or null.
        /// </summary>
        public TBF GF(int step, RVF target)
        {
            TurnsLeft--;
            switch (HF)
            {
                case StatusEffectType.Poison:
                case StatusEffectType.Bleeding:
                case StatusEffectType.Burn:
                    target.FF(amountPerTurn, true, false);
                    return new TBF(step, target, HealthEffectType.Damage, amountPerTurn, 0, true) { TA = CF };
                case StatusEffectType.FixedHealthRecovery:
                    int healed = target.NF(definition.EA(Level));
                    return new TBF(step, target, HealthEffectType.Heal, healed, 0, true) { TA = CF };
                default:
                    return null;
            }
        }

        /// <summary>
        /// Values for the effect's description text.
        /// </summary>
        public virtual string UA(string key)
        {
            switch (key)
            {
                case "turns":
                    return TurnsLeft.ToString("D");
                case "damage":
                    return (amountPerTurn * TurnsLeft).ToString("D");
                case "damageperturn":
                    return amountPerTurn.ToString("D");
                case "hpperturn":
                    return definition.EA(Level).ToString("D");
                case "value":
                    return (definition.EA(Level) / 10).ToString("D") + "%";
                default:
                    return key;
            }
        }

        public override string ToString()
        {
            return CF + " (" + TurnsLeft + ")";
        }
    }
}
