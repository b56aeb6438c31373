namespace A
{
    /// <summary>
    /// Tells the missions how much damage a titan battle dealt.
    /// </summary>
    public sealed class IJI
    {
        public readonly int I;

        public IJI(int damage)
        {
            I = damage;
        }
    }
}
