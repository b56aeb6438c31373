namespace A
{
    /// <summary>
    /// Tells the missions that summons were made.
    /// </summary>
    public sealed class RJI
    {
        public readonly int I;

        public RJI(int amount)
        {
            I = amount;
        }
    }
}
