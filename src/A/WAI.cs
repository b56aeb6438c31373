namespace A
{
    /// <summary>
    /// Soul connection: damage is shared over the side, and defense is raised.
    /// </summary>
    public sealed class WAI : XAI
    {
        public WAI(OAI definition, int level, int turnsDuration)
            : base(definition, level, turnsDuration)
        {
        }

        public int KF
        {
            get { return definition.EA(Level); }
        }
    }
}
