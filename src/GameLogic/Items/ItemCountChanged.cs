/*
 * Progress event that InventoryState.IA raises after every change in count. It carries the item
 * and the signed change it was given.
 */
using A;

namespace GameLogic.Items
{
    public sealed class ItemCountChanged : GNF
    {
        public readonly LFI Item;
        public readonly int Delta;

        public ItemCountChanged(LFI item, int delta)
        {
            Item = item;
            Delta = delta;
        }

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.ItemCountChanged; }
        }
    }
}
