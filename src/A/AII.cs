using GameLogic;

namespace A
{
    /// <summary>
    /// The result of a finished forge crafting: the item made and how many.
    /// </summary>
    public sealed class AII : GNF
    {
        /// <summary>The item made.</summary>
        public readonly LFI TA;

        /// <summary>The amount made.</summary>
        public readonly int UA;

        public AII(LFI item, int amount)
        {
            TA = item;
            UA = amount;
        }

        public override GameProgressEventType VA => GameProgressEventType.ForgeCraftingFinished;
    }
}
