namespace A
{
    /// <summary>
    /// Defense modifier: a multiplier per mil on defense.
    /// </summary>
    public sealed class NKI : XAI
    {
        public NKI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int KF
        {
            get { return definition.EA(Level); }
        }
    }
}
