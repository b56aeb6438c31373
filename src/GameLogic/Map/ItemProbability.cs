/*
 * One weighted pool entry: an item id and an integer weight.
 */
using GameLogicSupport.Json;

namespace A
{
    public sealed class ItemProbability
    {
        [Json]
        public string Id;

        [Json]
        public int Weight;

        public ItemProbability()
        {
        }
    }
}
