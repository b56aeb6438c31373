namespace A
{
    /// <summary>
    /// Mission event: heroes came out of training (I of them).
    /// </summary>
    public sealed class NII
    {
        public readonly int I;

        public NII(int amount)
        {
            I = amount;
        }
    }
}
