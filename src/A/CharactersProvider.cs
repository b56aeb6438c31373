using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The player's gems and the characters' duplicates: their gem costs and what was bought.
    /// A character with no cost has no duplicate for sale.
    /// </summary>
    public sealed class CharactersProvider : MonoBehaviour
    {
        public readonly Dictionary<string, int> DuplicateCosts = new Dictionary<string, int>();
        public readonly Dictionary<string, DuplicatesInfo> Duplicates = new Dictionary<string, DuplicatesInfo>();

        private int m_Gems;

        public event Action CurrenciesChanged;

        public int Gems
        {
            get => m_Gems;
            set
            {
                m_Gems = value;
                CurrenciesChanged?.Invoke();
            }
        }

        public DuplicatesInfo CardDublicatesInfo(string characterId)
        {
            DuplicatesInfo info;
            if (!Duplicates.TryGetValue(characterId, out info))
            {
                info = new DuplicatesInfo();
                Duplicates[characterId] = info;
            }
            return info;
        }

        public int? CardDublicatesCost(string characterId)
        {
            int cost;
            return DuplicateCosts.TryGetValue(characterId, out cost) ? cost : (int?)null;
        }

        public bool HasEnoughGems(string characterId)
        {
            var cost = CardDublicatesCost(characterId);
            return cost.HasValue && Gems >= cost.Value;
        }

        /// <summary>
        /// Counts the duplicate's purchase; bought with gems, its cost is paid from them.
        /// </summary>
        public void PurchaseCharacter(string characterId, bool withGems)
        {
            CardDublicatesInfo(characterId).PreviousPurchases++;
            if (withGems)
            {
                Gems -= DuplicateCosts[characterId];
            }
        }

        public sealed class DuplicatesInfo
        {
            public bool Current;
            public int PreviousPurchases;
        }
    }
}
