using System.Collections.Generic;
using GameLogic.Shop;
using GameLogic.UserSystem;
using GameLogicSupport.Json;
using Support;

namespace GameLogic.Items
{
    /// <summary>
    /// Represents user's inventory of all possible items
    /// </summary>
    public sealed class ItemsInventory : UserPart
    {
        [Json]
        private Dictionary<string, Item> _inventory;
        private User _user;

        public ItemsInventory()
        {
        }

        /// <summary>
        /// For an existing user the saved dictionary must already be loaded, otherwise the loop
        /// fails on null.
        /// </summary>
        public void Initialize(User user, bool newUser)
        {
            _user = user;
            if (newUser)
            {
                _inventory = new Dictionary<string, Item>();
            }

            foreach (var item in _inventory.Values)
            {
                item.Initialize(_user.Config.Inventory);
            }
        }

        public int GetCount(string id)
        {
            Item item;
            return _inventory.TryGetValue(id, out item) ? item.Amount : 0;
        }

        /// <summary>
        /// A negative amount removes items. Going below zero fails the check; reaching exactly 0
        /// drops the entry, so stored amounts are always at least 1.
        /// </summary>
        public void Add(string id, int amount)
        {
            Item item;
            if (_inventory.TryGetValue(id, out item))
            {
                item.Amount += amount;
            }
            else
            {
                // A new id must exist in the item config, or the indexer throws.
                var config = _user.Config;
                item = new Item(config.Inventory.Items[id], amount);
                _inventory.Add(id, item);
            }

            Utility.Check(item.Amount >= 0, id);
            if (item.Amount < 1)
            {
                _inventory.Remove(id);
            }

            // Raised even when the entry was just removed, and reports the requested delta.
            _user.RaiseUserProgress(new ItemCountChanged(item, amount));
        }

        public List<IItem> GetItems(ItemType itemType)
        {
            var listItems = new List<IItem>();
            foreach (var item in _inventory.Values)
            {
                if (item.Config.ItemType == itemType)
                {
                    listItems.Add(item);
                }
            }

            return listItems;
        }

        public bool IsItem(string id, ItemType itemType)
        {
            Item item;
            return _inventory.TryGetValue(id, out item) && item.Config.ItemType == itemType;
        }

        /// <summary>
        /// Returns the first owned refill item of that type, or null if the player holds none.
        /// </summary>
        public RefillItemConfig GetRefillItemConfig(RefillType refillType)
        {
            var refillItems = GetItems(ItemType.Refill);
            foreach (var item in refillItems)
            {
                var config = (RefillItemConfig) item.Config;
                if (config.TypeOfRefill == refillType)
                {
                    return config;
                }
            }

            return null;
        }

        /// <summary>
        /// Spends one refill item and refills the matching energy by its used amount, which
        /// restores it to full.
        /// </summary>
        public void UseRefillItem(UseRefillItemCommand command)
        {
            var id = command.ItemId;
            Utility.Check(id);

            var config = (RefillItemConfig) Utility.Get(id, _user.Config.Inventory.Items);
            Utility.Check(config);

            var item = Utility.Get(id, _inventory);
            // The item must be owned with a positive amount before it is spent.
            Utility.Check(item.Amount > 0);

            // Add already raises an ItemCountChanged event, so together with the event below, one
            // use raises two events.
            Add(id, -1);
            switch (config.TypeOfRefill)
            {
                case RefillType.PveEnergy:
                    _user.RefillPveEnergy(_user.PveEnergy.UsedAmount);
                    break;
                case RefillType.PvpEnergy:
                    _user.RefillPvpEnergy(_user.PvpEnergy.UsedAmount);
                    break;
                case RefillType.AllianceEnergy:
                    _user.RefillAllianceEnergy(_user.AllianceEnergy.UsedAmount);
                    break;
                default:
                    throw new ConfigurationException("Unsupported item refill type: " + config.TypeOfRefill);
            }

            _user.RaiseUserProgress(new ItemCountChanged(item, -1));
        }
    }
}
