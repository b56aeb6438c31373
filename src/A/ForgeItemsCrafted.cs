namespace A
{
    /// <summary>
    /// Mission event: the forge handed out Amount crafted items.
    /// </summary>
    public sealed class ForgeItemsCrafted
    {
        public readonly int Amount;

        public ForgeItemsCrafted(int amount)
        {
            Amount = amount;
        }
    }
}
