namespace A
{
    /// <summary>
    /// Tells the missions that battle items were used.
    /// </summary>
    public sealed class VII
    {
        public readonly int I;

        public VII(int amount)
        {
            I = amount;
        }
    }
}
