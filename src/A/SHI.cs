using GameLogic.Battle;

namespace A
{
    /// <summary>
    /// Picks for the troops tutorial the troop its free summon hands out.
    /// </summary>
    public static class SHI
    {
        /// <summary>
        /// The first common troop of the element of the player's first hero; the first common
        /// troop when none has that element.
        /// </summary>
        public static string BA(HNF game, XNF config)
        {
            ElementType? element = null;
            foreach (OwnedHero owned in game.AF.OwnedIdToHeroDefinitions.Values)
            {
                element = config.Battle.Heroes[owned.HeroDefinition.Id].Element;
                break;
            }

            string firstCommon = null;
            foreach (TroopConfiguration troop in config.Battle.Troops.Values)
            {
                if (troop.Rarity != 1)
                {
                    continue;
                }

                if (troop.Element == element)
                {
                    return troop.Id;
                }

                if (firstCommon == null)
                {
                    firstCommon = troop.Id;
                }
            }

            return firstCommon;
        }
    }
}
