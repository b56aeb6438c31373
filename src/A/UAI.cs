namespace A
{
    /// <summary>
    /// Defense multiplier per mil against specials only.
    /// </summary>
    public sealed class UAI : XAI
    {
        public UAI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int KF
        {
            get { return definition.EA(Level); }
        }
    }
}
