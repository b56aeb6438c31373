/*
 * Holds the troops tutorial's Started, Completed and MagicSummonCompleted flags, which are saved
 * to JSON, and grants free battles and free troop summons. Initialize must supply the config
 * before TrackOperation runs, because that method compares purchases against the configured magic
 * lottery product. The static helpers choose a promo team id: they take the first non-sacrificed
 * hero of the last team used, or else the hero with the highest Attack, and map that hero's
 * element through TeamIdPerElementType.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Inventory;
using GameLogic.Offers;
using GameLogic.Tutorials;
using GameLogicSupport.Json;
using GameLogicSupport.Operations;
using JetBrains.Annotations;

namespace GameLogicSupport.Tutorials
{
    public sealed class TroopsTutorialState : BaseTutorialState
    {
        /// <summary>
        /// Indexed directly by GetHeroTeamForRushPromo, so an element missing here throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<ElementType, string> TeamIdPerElementType = new Dictionary<ElementType, string>
        {
            { ElementType.Red, "red_uncommon_barbarian" },
            { ElementType.Green, "green_uncommon_archer" },
            { ElementType.Blue, "blue_uncommon_knight" },
            { ElementType.Purple, "purple_uncommon_female_rogue" },
            { ElementType.Yellow, "yellow_uncommon_monk" }
        };

        /// <summary>
        /// Not saved to JSON; set by Initialize and read by TrackOperation.
        /// </summary>
        private GameLogicConfig _gameLogicConfig;

        [Json]
        public bool Started { get; private set; }

        [Json]
        public bool Completed { get; private set; }

        [Json]
        public bool MagicSummonCompleted { get; private set; }

        public void Initialize(GameLogicConfig gameLogicConfig)
        {
            _gameLogicConfig = gameLogicConfig;
        }

        /// <summary>
        /// Active only until Start or Complete sets Started.
        /// </summary>
        public bool IsActive
        {
            get { return !Started; }
        }

        public void Start()
        {
            Started = true;
        }

        public void Complete()
        {
            // Quick complete
            Started = true;
            Completed = true;
            MagicSummonCompleted = true;
        }

        /// <summary>
        /// Only FreeBattle and FreeTroopSummon are granted; every other modifier returns false.
        /// </summary>
        public bool AddGameLogicModifiers(GameLogicModifier modifier)
        {
            switch (modifier)
            {
                case GameLogicModifier.FreeBattle:
                case GameLogicModifier.FreeTroopSummon:
                    return true;
                default:
                    return false;
            }
        }

        public void TrackOperation(GameStateOperation operation, OperationResult result, List<GameStateEvent> resultEvents)
        {
            switch (operation.OperationType)
            {
                case OperationType.PurchaseProduct:

                    // Set once, on the first purchase whose product id matches the configured
                    // magic lottery id; result and resultEvents are not read.
                    if (!MagicSummonCompleted && ((PurchaseProductOperation)operation).ProductId == _gameLogicConfig.Shop.Lottery.MagicLotteryProductId)
                    {
                        MagicSummonCompleted = true;
                    }

                    break;
            }
        }

        /// <summary>
        /// Walks the team at LastTeamIdUsed in listed order and takes the first member not
        /// sacrificed. If every member is sacrificed or the team is empty, it falls back to
        /// FindStrongestOwnedHero. The chosen hero's element then selects the team id.
        /// </summary>
        public static string GetHeroTeamForRushPromo(CharactersState charactersState, GameLogicConfig gameLogicConfig)
        {
            // first non-sacrificed hero of the last team used
            int currentTeamIndex = charactersState.TeamsState.LastTeamIdUsed;
            string knightPromoHeroId = null;

            foreach (PlayerTeamMember teamMember in charactersState.TeamsState.Teams[currentTeamIndex].TeamMembers)
            {
                if (!teamMember.IsSacrificed)
                {
                    // The hero id comes from the character found through the member's OwnedHeroId.
                    knightPromoHeroId = charactersState.GetCharacter(teamMember.OwnedHeroId).Id;
                    break;
                }
            }

            // If no alive hero found, use the "strongest" hero
            if (string.IsNullOrEmpty(knightPromoHeroId))
            {
                knightPromoHeroId = FindStrongestOwnedHero(charactersState, gameLogicConfig).HeroDefinition.Id;
            }

            ElementType elementType = gameLogicConfig.GetHeroById(knightPromoHeroId).Element;

            return TeamIdPerElementType[elementType];
        }

        /// <summary>
        /// Compares the Attack stat of each owned hero. A tie goes to the larger Key by ordinal
        /// order: with equal power and keys "a" then "b", "b" wins because Compare("a", "b") &lt;
        /// 0. The first hero is always taken because strongestHero starts null. With no owned
        /// heroes the result is null.
        /// </summary>
        public static OwnedHeroDefinition FindStrongestOwnedHero(CharactersState charactersState, GameLogicConfig gameLogicConfig)
        {
            int currentPower = 0;
            OwnedHeroDefinition strongestHero = null;

            foreach (OwnedHeroDefinition v in charactersState.OwnedIdToHeroDefinitions.Values)
            {
                int power = gameLogicConfig.GetHeroById(v.HeroDefinition.Id).GetStat(CharacterStat.Attack, v.HeroDefinition, gameLogicConfig.CharacterLevelUp);
                if (currentPower < power ||
                    strongestHero == null ||
                    (currentPower == power && StringComparer.Ordinal.Compare(strongestHero.Key, v.Key) < 0))
                {
                    currentPower = power;
                    strongestHero = v;
                }
            }

            return strongestHero;
        }
    }
}
