using System.Collections.Generic;
using GameLogic.Items;
using GameLogic.Shop;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// The items the player owns, by item id. Stored amounts are always at least 1.
    /// </summary>
    public sealed class InventoryState : QFI
    {
        [Json] private Dictionary<string, int> _amounts;

        private Dictionary<string, Item> _items;
        private HNF _state;
        private DFI _config;

        public void Initialize(HNF state, bool isNew)
        {
            _state = state;
            _config = state.Config.Inventory;
            if (isNew)
            {
                _amounts = new Dictionary<string, int>();
            }

            _items = new Dictionary<string, Item>();
            foreach (var entry in _amounts)
            {
                _items.Add(entry.Key, new Item(_config.Items[entry.Key], entry.Value));
            }
        }

        public int Z(string itemId)
        {
            Item item;
            return _items.TryGetValue(itemId, out item) ? item.Amount : 0;
        }

        /// <summary>
        /// A negative amount removes items; going below zero fails, reaching 0 drops the entry.
        /// A new id must exist in the item config.
        /// </summary>
        public void IA(string itemId, int amount)
        {
            Item item;
            if (_items.TryGetValue(itemId, out item))
            {
                item.Amount += amount;
            }
            else
            {
                item = new Item(_config.Items[itemId], amount);
                _items.Add(itemId, item);
            }

            XUF.GA(item.Amount >= 0, itemId);
            if (item.Amount < 1)
            {
                _items.Remove(itemId);
                _amounts.Remove(itemId);
            }
            else
            {
                _amounts[itemId] = item.Amount;
            }
        }

        public List<LFI> AA(ItemType itemType)
        {
            var items = new List<LFI>();
            foreach (var item in _items.Values)
            {
                if (item.Config.ItemType == itemType)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// The first owned refill item of that type, or null when the player holds none.
        /// </summary>
        public KII KA(RefillType refillType)
        {
            foreach (var item in AA(ItemType.Refill))
            {
                var config = (KII)item.Config;
                if (config.TypeOfRefill == refillType)
                {
                    return config;
                }
            }

            return null;
        }

        /// <summary>
        /// Spends one owned refill item and fills its energy up to the maximum.
        /// </summary>
        public void UseRefillItem(UseRefillItemOperation a)
        {
            var config = (KII)_config.Items[a.ItemId];
            XUF.GA(Z(a.ItemId) > 0, a.ItemId);

            IA(a.ItemId, -1);
            switch (config.TypeOfRefill)
            {
                case RefillType.PveEnergy:
                    _state.MF(_state.CF.FA - _state.CF.AA());
                    break;
                case RefillType.PvpEnergy:
                    _state.KI(_state.RF.FA - _state.RF.AA());
                    break;
                case RefillType.AllianceEnergy:
                    _state.AI(_state.HF.FA - _state.HF.AA());
                    break;
                default:
                    throw new CNF("Unsupported item refill type: " + config.TypeOfRefill);
            }
        }

        private sealed class Item : LFI
        {
            public Item(NFI config, int amount)
            {
                Config = config;
                Amount = amount;
            }

            public string Id => Config.Id;
            public NFI Config { get; }
            public int Amount { get; set; }
        }
    }
}
