using GameLogic.Items;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Token that pays for a lottery draw.
    /// </summary>
    [UsedImplicitly]
    public sealed class LotteryItemConfig : NFI
    {
        public override ItemType ItemType
        {
            get { return ItemType.LotteryToken; }
        }
    }
}
