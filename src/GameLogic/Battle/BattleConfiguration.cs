using System.Collections.Generic;
using GameLogic.Characters;
using GameLogic.Battle;
using GameLogicSupport.Json;
using Support;
using GameLogicSupport;
using GameLogic.Configurations;
using GameLogic.Map;
using Support.RemoteConfig;
using System;

namespace GameLogic.Battle
{
	/// <summary>
	/// Battle balance settings loaded from config; PerMil fields are scaled by 1000.
	/// </summary>
	public sealed class BattleConfiguration
	{
		[Json] [IndexKey("id")] public IndexedDictionary<string, HeroDefinition> Heroes;
		[Json] [IndexKey("id")] public IndexedDictionary<string, CharacterSpecialDefinition> CharacterSpecials;
		[Json] [IndexKey("id")] public IndexedDictionary<string, TroopDefinition> Troops;
		public Dictionary<ElementType, string> TroopByElement;

		[Json] public int DamageDivisorForTroopsPerMil;

		[Json] public int TroopBaseDamageMultiplierIncrementPerComboPerMil;
		[Json] public int WeakPointHitBaseDamageMultiplierIncrementPerMil;

		[Json] public int DamageAttackMultiplierPerMil;
		[Json] public int DamageDefenseMultiplierPerMil;
		[Json] public int SecondDamageAttackMultiplier;
		[Json] public int CriticalBaseDamageMultiplierIncrementPerMil;
		[Json] public int StrongElementBaseDamageMultiplierIncrementPerMil;
		[Json] public int WeakElementBaseDamageMultiplierDecrementPerMil;
		[Json] public int StrongElementSpecialDamageMultiplierIncrementPerMil;
		[Json] public int FinalVariableDamageMultiplierPerMil;

		[Json] public int MonstersSpecialStrengthMultiplierPerMil;
		[Json] public int FastMaxMana;
		[Json] public int AverageMaxMana;
		[Json] public int SlowMaxMana;
		[Json] public int VerySlowBossMaxMana;
		[Json] public int ManaPerTroopReachingEndOfTheField;
		[Json] public int ManaPerTroopAttack;
		[Json] public int EnemyManaPerTurn;
		[Json] public int PvpHeroManaPerTurn;
		[Json] public int PvpHeroMaxManaMultiplierPerRarityPerMil;
		[Json] public int PvpHeroTurnsToAttackPerMil;
		[Json] public int TitanManaPerTurn;
		[Json] public int ConsumedManaPerMissedSpecialPerMil;
		[Json] public int TitanDefenseMultiplierPerLevelPerMil;
		[Json] public int TitanAttackMultiplierPerLevelPerMil;
		[Json] public int EnemyManaPerTroopHit;
		[Json] public int PvpHeroManaPerTroopHit;
		[Json] public int ManaPerTroopHitDecrementPerComboPerMil;
		[Json] public int MinManaPerTroopHitMultiplierPerMil;
		[Json] public int TitanManaPerTroopHit;

		[Json] public int PvpHeroNormalAttackMultiplierPerMil;
		[Json] public int PvpHeroSpecialAttackMultiplierPerMil;
		[Json] public int PvpHeroDefenseMultiplierPerMil;

		[Json] public int MinimumDamage;

		[Json] public int HeroPowerHealthWeightPerMil;
		[Json] public int HeroPowerAttackWeightPerMil;
		[Json] public int HeroPowerDefenseWeightPerMil;
		[Json] public int HeroPowerSpecialBonusPerLevel;
		[Json] public List<int> HeroPowerBonusPerRarity;

		[Json] public int TroopPowerBonusPerStatPerMil;

		[Json] [IndexKey("id")] public IndexedDictionary<string, EnemyDefinition> Enemies;
		[Json] [IndexKey("id")] public IndexedDictionary<string, StatusEffect> StatusEffects;
		[Json] [IndexKey("id")] public IndexedDictionary<string, WaveFormation> WaveFormations;
		[Json] public int RewardExtraFoodMaximum;
		[Json] public int RewardExtraIronMaximum;
		[Json] public int RewardExtraRecruitsMaximum;
		[Json] public List<string> Backgrounds;
		[Json] public string PvpBackgroundId;
		[Json] public string TitanBackgroundId;

		[Json] public List<VirtualCurrencyAmount> PvpRerollCosts;
		[Json] public int TitanBattleSecondsLimit;
		[Json] public int PvpBattleSecondsLimit;
		[Json] public int PvpTieBreakerStartTurns;
		[Json] public int PvpTieBreakerDamageIncrementPerTurnPerMil;

		[Json] public bool PvpRetryEnabled;

		private BattleConfigurationHolder _holder;

		public WaveFormation PvpFormation
		{
			get { return WaveFormations["pvp"]; }
		}

		public WaveFormation FallbackTitanFormation
		{
			get
			{
				WaveColumnDefinition column = new WaveColumnDefinition();
				column.SizeInColumns = 5;
				column.LeftPositionPerMil = 1000;
				WaveFormation formation = new WaveFormation { Id = "titan", EnemyPositions = new List<WaveColumnDefinition> { column } };
				return formation;
			}
		}


		/// <summary>
		/// Checks cross-references between battle, map and base configs and builds derived data;
		/// must run before lookups such as GetHeroPower, which needs _holder.
		/// </summary>
		public void FinalizeLoading(BattleConfigurationHolder holder)
		{
			_holder = holder;
			foreach (HeroDefinition hero in Heroes.Values)
			{
				Assert.Contains<CharacterSpecialDefinition, string>(hero.SpecialId, CharacterSpecials, "BattleConfiguration.cs:96");
			}

			foreach (CharacterSpecialDefinition special in CharacterSpecials.Values)
			{
				if (special.HasStatusEffects)
				{
					foreach (string statusId in special.StatusEffects)
					{
						Assert.Contains<StatusEffect, string>(statusId, StatusEffects, "BattleConfiguration.cs:104");
					}
				}
			}

			foreach (TroopDefinition troop in Troops.Values)
			{
				// Troop derived data depends on the holder's troop level-up table, so that must
				// already be loaded.
				troop.GenerateDependentData(holder.TroopLevelUp);
			}

			foreach (ProvinceConfiguration province in holder.Map.Provinces.Values)
			{
				foreach (RewardHero rewardHero in province.RewardHeroes)
				{
					Assert.Contains<HeroDefinition, string>(rewardHero.Id, holder.Battle.Heroes, "BattleConfiguration.cs:116");
				}
			}


			foreach (Level level in holder.Map.Levels)
			{
				Assert.ContainsAll<EnemyDefinition, string>(level.CommonEnemyIds, Enemies, "BattleConfiguration.cs:121");
				Assert.ContainsAll<WaveFormation, string>(level.CommonFormationIds, WaveFormations, "BattleConfiguration.cs:122");
				Assert.Contains<WaveFormation, string>(level.BossFormationId, WaveFormations, "BattleConfiguration.cs:123");
				Assert.Contains(level.BattlegroundId, Backgrounds, "BattleConfiguration.cs:124");

				foreach (BossEnemyDefinition bossEnemyDefinition in level.BossEnemyDefinitions)
				{
					Assert.Contains<EnemyDefinition, string>(bossEnemyDefinition.Id, Enemies, "BattleConfiguration.cs:127");
				}
			}

			foreach (EnemyDefinition enemy in Enemies.Values)
			{
				// Enemy stats are built after the level checks above and use the special
				// definitions.
				enemy.GenerateEnemyCharacteristics(CharacterSpecials);
			}


			Assert.Contains(PvpBackgroundId, Backgrounds, "BattleConfiguration.cs:135");
			Assert.Contains(TitanBackgroundId, Backgrounds, "BattleConfiguration.cs:136");

			TroopByElement = new Dictionary<ElementType, string>(Troops.Count);
			foreach (TroopDefinition definition in Troops.Values)
			{
				// The first troop seen for an element is kept; later troops of the same element
				// are ignored.
				if (TroopByElement.ContainsKey(definition.Element))
				{
					continue;
				}
				TroopByElement.Add(definition.Element, definition.Id);
			}

			BuildingConfiguration strongholdBuilding = Assert.Get<BuildingConfiguration, string>("stronghold", holder.Base.Buildings);
			// One reroll cost is required per stronghold level.
			Assert.AreEqual(PvpRerollCosts.Count, strongholdBuilding.MaxLevel, "BattleConfiguration.cs:147");
		}

		/// <summary>
		/// Rebuilds enemy stats, for example after the enemy or special definitions change.
		/// </summary>
		public void RefreshEnemyList()
		{
			foreach (EnemyDefinition enemy in Enemies.Values)
			{
				enemy.GenerateEnemyCharacteristics(CharacterSpecials);
			}
		}

		public List<StatusEffect> MapStatusEffects(IEnumerable<string> statuses)
		{
			List<StatusEffect> statusList = new List<StatusEffect>();

			foreach (string status in statuses)
			{
				// Throws on an unknown status id instead of skipping it.
				statusList.Add(StatusEffects[status]);
			}

			return statusList;
		}
			
		/// <summary>
		/// Weighted stats scaled by 1000, plus a bonus per special level above 1 and a rarity
		/// bonus. Example with weights 500, 1000, 1000: health 2000, attack 300, defense 200 gives
		/// 1500; special level 3 with bonus 10 adds 20.
		/// </summary>
		public int HeroPower(int health, int attack, int defense, int specialLevel, int rarity)
		{
			int power = (health * HeroPowerHealthWeightPerMil + attack * HeroPowerAttackWeightPerMil + defense * HeroPowerDefenseWeightPerMil) / 1000;
			int specialBonus = (specialLevel - 1) * HeroPowerSpecialBonusPerLevel;
			// Rarity 0 or below uses the first entry; a rarity above the list length throws.
			int rarityBonus = HeroPowerBonusPerRarity[Math.Max(0, rarity - 1)];
			return power + specialBonus + rarityBonus;
		}

		public List<string> HeroIdsWithRarity(int rarity)
		{
			List<string> ids = new List<string>();
			foreach (HeroDefinition hero in Heroes.Values)
			{
				if (!hero.IsTrainer || hero.Rarity != rarity)
				{
					continue;
				}
				ids.Add(hero.Id);
			}
			return ids;
		}

        public List<List<string>> HeroesByRarityWithElement(ElementType element, EventId eventId, bool exceptTrainer = true)
        {
            // Five slots for rarities 1 to 5; a rarity with no matching hero stays null, not an
            // empty list.
            var heroes = new List<List<string>>();

            for (int i = 0; i < 5; ++i)
            {
                heroes.Add(null);
            }

            foreach (HeroDefinition hero in Heroes.Values)
            {
                if (exceptTrainer && hero.IsTrainer)
                {
                    continue;
                }

                // Heroes with no origin always pass; event heroes pass only for the given event.
                if ((element != ElementType.All && element != hero.Element) || ( hero.Origin != EventId.None && hero.Origin != eventId))
                {
                    continue;
                }

                // A hero rarity outside 1..5 throws here.
                int index = hero.Rarity - 1;
                List<string> heroesWithSameRarity = heroes[index];
                if (heroesWithSameRarity == null)
                {
                    heroesWithSameRarity = new List<string>();
                    heroes[index] = heroesWithSameRarity;
                }
                heroesWithSameRarity.Add(hero.Id);
            }
            return heroes;
        }

        public List<string> HeroIdsWithOrigin(EventId eventId)
        {
            List<string> ids = new List<string>();
            foreach (HeroDefinition hero in Heroes.Values)
            {
                if (hero.Origin != eventId)
                {
                    continue;
                }
                ids.Add(hero.Id);
            }
            return ids;
        }

		public List<List<string>> TroopsByRarityWithElement(ElementType element, bool exceptCommonTroop)
		{
			List<List<string>> troops = new List<List<string>>();
			for (int i = 0; i < 5; ++i)
			{
				troops.Add(null);
			}
			foreach (TroopDefinition troop in Troops.Values)
			{
				// Troops whose id ends with "_common_villager" are skipped when exceptCommonTroop
				// is set.
				if ((element != ElementType.All && element != troop.Element) || (exceptCommonTroop && troop.Id.EndsWith("_common_villager")))
				{
					continue;
				}

				int index = troop.Rarity - 1;
				List<string> troopsWithSameRarity = troops[index];
				if (troopsWithSameRarity == null)
				{
					troopsWithSameRarity = new List<string>();
					troops[index] = troopsWithSameRarity;
				}
				troopsWithSameRarity.Add(troop.Id);
			}
			return troops;
		}

		public int GetHeroPower(HeroState heroState)
		{
			HeroDefinition hero = Heroes[heroState.Id];
			AmplifierSet info = _holder.CharacterLevelUp;

			int health = hero.IntParameterAtLevel(CharacterStat.Health, heroState, info);
			int attack = hero.IntParameterAtLevel(CharacterStat.Attack, heroState, info);
			int defense = hero.IntParameterAtLevel(CharacterStat.Defense, heroState, info);
			return HeroPower(health, attack, defense, heroState.SpecialLevel, hero.Rarity);
		}

		/// <summary>
		/// Asserts each hero's element counters the strong-attack element of its special.
		/// </summary>
		public void HardcodedFixForElements()
		{
			foreach (HeroDefinition hero in Heroes.Values)
			{
				CharacterSpecialDefinition special = CharacterSpecials[hero.SpecialId];
				if (special.StrongAttackElement != ElementType.None && special.StrongAttackElement != ElementType.All)
				{
					Assert.IsTrue(hero.Element.Counters(special.StrongAttackElement), "BattleConfiguration.cs:270");
				}
			}
		}
	}
}
