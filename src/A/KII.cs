using GameLogic.Items;
using GameLogic.Shop;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Item that refills one kind of energy when used.
    /// </summary>
    [UsedImplicitly]
    public sealed class KII : NFI
    {
        [Json]
        public RefillType TypeOfRefill;

        public override ItemType ItemType
        {
            get { return ItemType.Refill; }
        }
    }
}
