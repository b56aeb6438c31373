/*
 * Read-only view of one inventory troop that joins its TroopConfiguration with its TroopState. The
 * stats are computed once in the constructor via KA at the state's level, while Level is read from
 * the state on every call.
 */
namespace A
{
    using GameLogic;
    using GameLogic.Battle;
    using GameLogic.Characters;
    using Support;

    public sealed class TroopInformation
    {
        private TroopConfiguration abilities;
        private TroopState inventoryTroopState;
        private TroopStatsSet stats;

        public TroopInformation(TroopConfiguration configuration, TroopState inventoryState, TroopLevelConfiguration troopLevelConfig)
        {
            this.abilities = configuration;
            this.inventoryTroopState = inventoryState;
            // Called without extended interpolation, so a troop at MaxLevel gets the configured
            // maxima. If the state's Level changes later, the stats stay as computed here.
            this.stats = this.abilities.KA(this.inventoryTroopState.Level, troopLevelConfig);
        }

        public string Id
        {
            get
            {
                return this.abilities.Id;
            }
        }

        public ElementType Element
        {
            get
            {
                return this.abilities.Element;
            }
        }

        public int Level
        {
            get
            {
                return this.inventoryTroopState.Level;
            }
        }

        /// <summary>
        /// Per-mil value, so 1000 means 1.0×. Stats the troop does not list fall back to
        /// TroopConfiguration.FA.
        /// </summary>
        public int JA(TroopStat troopStat)
        {
            return this.stats.JA(troopStat);
        }
    }
}
