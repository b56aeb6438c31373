using GameLogic.Battle;

namespace A
{
    /// <summary>
    /// Element barrier: raises defense against attackers of one element.
    /// </summary>
    public sealed class BKI : XAI
    {
        public BKI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public ElementType FF
        {
            get { return definition.StrongAgainst; }
        }

        public int KF
        {
            get { return definition.EA(Level); }
        }
    }
}
