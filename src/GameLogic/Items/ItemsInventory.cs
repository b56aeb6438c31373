/*
 * Keeps the user's items by id and saves them to JSON. Initialize must run first: it stores the
 * user, creates an empty store for a new user and reattaches configs from the catalogue. IA is the
 * single place counts change; it drops empty entries and raises ItemCountChanged through the user.
 * UseRefillItem checks the item, spends one through IA and then refills the matching energy.
 */
using System.Collections.Generic;
using GameLogic.Items;
using GameLogic.Shop;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Represents user's inventory of all possible items
    /// </summary>
    public sealed class InventoryState : QFI
    {
        [Json]
        private Dictionary<string, Item> _inventory;
        private HNF _user;

        public InventoryState()
        {
        }

        public void Initialize(HNF user, bool newUser)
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

        /// <summary>
        /// Returns the held amount, or 0 when the id is not held, since empty entries are removed.
        /// </summary>
        public int Z(string id)
        {
            Item item;
            return _inventory.TryGetValue(id, out item) ? item.Amount : 0;
        }

        /// <summary>
        /// The amount may be negative. An id not yet held gets a new entry built from its catalogue
        /// config. For example, holding 1 and calling IA(id, -1) leaves 0, so the entry is removed,
        /// yet the event still carries the item with delta -1.
        /// </summary>
        public void IA(string id, int amount)
        {
            Item item;
            if (_inventory.TryGetValue(id, out item))
            {
                item.Amount += amount;
            }
            else
            {
                var config = _user.Config;
                item = new Item(config.Inventory.Items[id], amount);
                _inventory.Add(id, item);
            }

            // The resulting count is given to XUF.GA as a non-negative condition, with the id.
            XUF.GA(item.Amount >= 0, id);
            if (item.Amount < 1)
            {
                _inventory.Remove(id);
            }

            _user.XI(new ItemCountChanged(item, amount));
        }

        /// <summary>
        /// Matches on each held item's config type, so Initialize must have attached the configs.
        /// </summary>
        public List<LFI> AA(ItemType itemType)
        {
            var listItems = new List<LFI>();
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
        /// Returns the config of the first held refill item of that type, in dictionary enumeration
        /// order, or null if none is held.
        /// </summary>
        public RefillItemConfig KA(RefillType refillType)
        {
            var refillItems = AA(ItemType.Refill);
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

        public void UseRefillItem(UseRefillItemOperation command)
        {
            var id = command.ItemId;
            // The id, its catalogue config and a held entry with a positive amount are all checked
            // through XUF before anything changes.
            XUF.TA(id);

            var config = (RefillItemConfig) XUF.IA(id, _user.Config.Inventory.Items);
            XUF.UA(config);

            var item = XUF.IA(id, _inventory);
            XUF.GA(item.Amount > 0);

            // Add raises the ItemCountChanged event for the spent item.
            IA(id, -1);
            // Each branch passes the gap between that energy's FA and AA() to the user method for
            // that energy. Validate allows only these three types.
            switch (config.TypeOfRefill)
            {
                case RefillType.PveEnergy:
                    _user.MF(_user.CF.FA - _user.CF.AA());
                    break;
                case RefillType.PvpEnergy:
                    _user.KI(_user.RF.FA - _user.RF.AA());
                    break;
                case RefillType.AllianceEnergy:
                    _user.AI(_user.HF.FA - _user.HF.AA());
                    break;
                default:
                    throw new CNF("Unsupported item refill type: " + config.TypeOfRefill);
            }
        }
    }
}
