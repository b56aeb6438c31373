namespace A
{
    /// <summary>
    /// Gamble: raises attack and scales accuracy by a per-mil multiplier.
    /// </summary>
    public sealed class FAI : XAI
    {
        public FAI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int LA
        {
            get { return definition.EA(Level); }
        }
        public int JF
        {
            get { return definition.SecondValuePerMil; }
        }
    }
}
