using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A stack of one battle item taken into a battle. The config is not saved; AA looks it up
    /// again by id.
    /// </summary>
    public sealed class FII
    {
        [Json] public string Id;
        [Json] public int Amount;

        public ItemConfig Config;

        public FII()
        {
        }

        public FII(ItemConfig config, int amount)
        {
            Config = config;
            Id = config.Id;
            Amount = amount;
        }

        public void AA(Inventory inventory)
        {
            Config = inventory.Items[Id];
        }
    }
}
