/*
 * Recipe data filled from JSON fields. Initialize has to run after loading, because it needs the
 * config.
 */
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Forge recipe: researching it unlocks crafting ItemId. Times are in seconds.
    /// </summary>
    public sealed class NAI
    {
        [Json]
        public string ItemId;

        [Json]
        public int BuildingLevel;

        [Json]
        public MDF ResearchCost;

        [Json]
        public int ResearchTime;

        [Json]
        public int ResearchTimeSkipPrice;

        [Json]
        public KNF CraftingCost;

        [Json]
        public int CraftingTime;

        [Json]
        public int CraftingTimeSkipPrice;

        [Json]
        public bool Rare;

        /// <summary>
        /// Only the crafting cost is handed the inventory config; the research cost stays as it was
        /// loaded.
        /// </summary>
        public void Initialize(XNF config)
        {
            CraftingCost.RA(config.Inventory);
        }
    }
}
