using GameLogic.GameProgress;

namespace GameLogic.Items
{
    /// <summary>
    /// Progress event for a stock change; Delta is signed, for example -1 when a refill item is
    /// used.
    /// </summary>
    public sealed class ItemCountChanged : OnProgress
    {
        public readonly IItem Item;
        public readonly int Delta;

        public ItemCountChanged(IItem item, int delta)
        {
            Item = item;
            Delta = delta;
        }

        public override GameProgressEventType EventType
        {
            get { return GameProgressEventType.ItemCountChanged; }
        }
    }
}
