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

        public NFI Config;

        public FII()
        {
        }

        public FII(NFI config, int amount)
        {
            Config = config;
            Id = config.Id;
            Amount = amount;
        }

        public void AA(DFI inventory)
        {
            Config = inventory.Items[Id];
        }
    }
}
