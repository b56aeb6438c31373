namespace A
{
    /// <summary>
    /// Mana generation modifier: a multiplier per mil on mana gained.
    /// </summary>
    public sealed class CAI : XAI
    {
        public CAI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int EF
        {
            get { return definition.EA(Level); }
        }
    }
}
