/*
 * Only Id and Amount are saved to JSON. Config is not saved and is null after loading until
 * Initialize looks Id up again in the inventory catalogue.
 */
using A;
using GameLogicSupport.Json;

namespace GameLogic.Items
{
    public sealed class Item : LFI
    {
        public Item()
        {
        }

        public Item(ItemConfig config, int amount)
        {
            Id = config.Id;
            Config = config;
            Amount = amount;
        }

        [Json]
        public string Id { get; private set; }

        [Json]
        public int Amount { get; set; }

        public ItemConfig Config { get; private set; }

        public void Initialize(Inventory inventory)
        {
            Config = XUF.IA(Id, inventory.Items);
        }
    }
}
