/*
 * Holds hero ascension recipes loaded from JSON and indexes them by rarity and target ascension
 * level. HeroAscensionConfig.Initialize must run before RecipesByPair is read. It initializes each
 * recipe, which fills the recipe's per-element cost table and builds its PairId, and then files
 * the recipe under that key.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Items;
using GameLogicSupport.Json;

namespace A
{
	public sealed class HeroAscensionConfig
	{
		[Json]
		public List<HeroAscensionRecipe> Recipes;

		public readonly Dictionary<RarityAscensionPairId, HeroAscensionRecipe> RecipesByPair = new Dictionary<RarityAscensionPairId, HeroAscensionRecipe>();

		public void Initialize(XNF config)
		{
			foreach (var recipe in Recipes)
			{
				recipe.Initialize(config);
				// Indexer assignment, so when two recipes share a rarity and level, only the later
				// one can be found.
				RecipesByPair[recipe.PairId] = recipe;
			}
		}
	}

	public sealed class HeroAscensionRecipe
	{
		[Json]
		public int Rarity;

		[Json]
		public int AscensionLevel;

		[Json]
		public KNF RedAscensionCost;

		[Json]
		public KNF GreenAscensionCost;

		[Json]
		public KNF BlueAscensionCost;

		[Json]
		public KNF YellowAscensionCost;

		[Json]
		public KNF PurpleAscensionCost;
		
		public RarityAscensionPairId PairId;
		public readonly Dictionary<ElementType, KNF> CostsByElement = new Dictionary<ElementType, KNF>();

		public void Initialize(XNF config)
		{
			CostsByElement[ElementType.Red] = RedAscensionCost;
			CostsByElement[ElementType.Green] = GreenAscensionCost;
			CostsByElement[ElementType.Blue] = BlueAscensionCost;
			CostsByElement[ElementType.Yellow] = YellowAscensionCost;
			CostsByElement[ElementType.Purple] = PurpleAscensionCost;
			foreach (var cost in CostsByElement.Values)
			{
				cost.RA(config.Inventory);
			}
			// HeroesState looks recipes up by the hero's rarity and its current ascension level
			// plus one.
			PairId = new RarityAscensionPairId(Rarity, AscensionLevel);
		}
	}
}
