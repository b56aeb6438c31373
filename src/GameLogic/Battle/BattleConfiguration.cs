/*
 * Holds battle tuning loaded from JSON: heroes, specials, troops, enemies, status effects, wave
 * formations, backgrounds and many integer factors, most of them in thousandths. JA must run once
 * after loading. It stores the holder's LevelUp data, passes cross-table ids to XUF calls and
 * builds the element-to-troop map Z. The query methods then filter heroes and troops into rarity
 * buckets, resolve status ids and compute hero power from weighted stats.
 */
using System.Collections.Generic;
using GameLogic.Characters;
using GameLogic.Battle;
using GameLogicSupport.Json;
using Support;
using GameLogic;
using System;

namespace A
{
	public sealed class BattleConfiguration
	{
		[Json] [BUF("id")] public IndexedDictionary<string, HeroConfig> Heroes;
		[Json] [BUF("id")] public IndexedDictionary<string, JMF> CharacterSpecials;
		[Json] [BUF("id")] public IndexedDictionary<string, TroopConfiguration> Troops;
		/// <summary>
		/// Built by JA, not loaded, so it stays null until JA runs; each element maps to the first
		/// troop id of that element met in Troops.Values.
		/// </summary>
		public Dictionary<ElementType, string> Z;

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

		[Json] [BUF("id")] public IndexedDictionary<string, RMF> Enemies;
		[Json] [BUF("id")] public IndexedDictionary<string, OAI> StatusEffects;
		[Json] [BUF("id")] public IndexedDictionary<string, VBF> WaveFormations;
		[Json] public int RewardExtraFoodMaximum;
		[Json] public int RewardExtraIronMaximum;
		[Json] public int RewardExtraRecruitsMaximum;
		[Json] public List<string> Backgrounds;
		[Json] public string PvpBackgroundId;
		[Json] public string TitanBackgroundId;

		[Json] public List<MDF> PvpRerollCosts;
		[Json] public int TitanBattleSecondsLimit;
		[Json] public int PvpBattleSecondsLimit;
		[Json] public int PvpTieBreakerStartTurns;
		[Json] public int PvpTieBreakerDamageIncrementPerTurnPerMil;

		[Json] public bool PvpRetryEnabled;

		internal AMF LevelUp;

		/// <summary>
		/// Looks up the formation stored under the fixed id pvp on each access.
		/// </summary>
		public VBF AA
		{
			get { return WaveFormations["pvp"]; }
		}

		public VBF FallbackTitanFormation
		{
			// Builds a new single-column formation on every access, five columns wide at a left
			// position of 1000 per mil, so changing the result never touches the loaded
			// formations.
			get
			{
				BBF column = new BBF();
				column.SizeInColumns = 5;
				column.LeftPositionPerMil = 1000;
				VBF formation = new VBF { Id = "titan", EnemyPositions = new List<BBF> { column } };
				return formation;
			}
		}


		/// <summary>
		/// Checks cross-references between battle, map and base configs and builds derived data;
		/// must run before lookups such as CA(HeroDefinition), which needs the holder's LevelUp.
		/// </summary>
		public void JA(XNF holder)
		{
			LevelUp = holder.CharacterLevelUp;
			foreach (HeroConfig hero in Heroes.Values)
			{
				XUF.OA(hero.SpecialId, CharacterSpecials, "BattleConfiguration.cs:96");
			}

			foreach (JMF special in CharacterSpecials.Values)
			{
				if (special.I)
				{
					foreach (string statusId in special.StatusEffects)
					{
						XUF.OA(statusId, StatusEffects, "BattleConfiguration.cs:104");
					}
				}
			}

			// Province reward heroes are passed against holder.Battle.Heroes, the holder's battle
			// table, rather than this instance's Heroes.
			foreach (ProvinceConfiguration province in holder.Map.Provinces.Values)
			{
				foreach (ItemProbability rewardHero in province.RewardHeroes)
				{
					XUF.OA(rewardHero.Id, holder.Battle.Heroes, "BattleConfiguration.cs:116");
				}
			}


			foreach (LevelConfiguration level in holder.Map.Levels)
			{
				XUF.XA(level.CommonEnemyIds, Enemies, "BattleConfiguration.cs:121");
				XUF.XA(level.CommonFormationIds, WaveFormations, "BattleConfiguration.cs:122");
				XUF.OA(level.BossFormationId, WaveFormations, "BattleConfiguration.cs:123");
				XUF.OA(level.BattlegroundId, Backgrounds, "BattleConfiguration.cs:124");

				foreach (HMF bossEnemyDefinition in level.BossEnemyDefinitions)
				{
					XUF.OA(bossEnemyDefinition.Id, Enemies, "BattleConfiguration.cs:127");
				}
			}

			// Enemies get HA with CharacterSpecials here, the same step RefreshEnemyList repeats
			// later without redoing the other JA steps.
			foreach (RMF enemy in Enemies.Values)
			{
				enemy.HA(CharacterSpecials);
			}


			XUF.OA(PvpBackgroundId, Backgrounds, "BattleConfiguration.cs:135");
			XUF.OA(TitanBackgroundId, Backgrounds, "BattleConfiguration.cs:136");

			// Z is replaced on every call, so running JA again rebuilds it from the current
			// Troops.
			Z = new Dictionary<ElementType, string>(Troops.Count);
			foreach (TroopConfiguration definition in Troops.Values)
			{
				if (Z.ContainsKey(definition.Element))
				{
					continue;
				}
				Z.Add(definition.Element, definition.Id);
			}

			// The stronghold config is fetched by its fixed id, and its MaxLevel is passed to
			// XUF.SA together with the number of PvpRerollCosts entries.
			MPF strongholdBuilding = XUF.IA("stronghold", holder.Base.Buildings);
			XUF.SA(PvpRerollCosts.Count, strongholdBuilding.MaxLevel, "BattleConfiguration.cs:147");
		}

		/// <summary>
		/// Reruns only the enemy step of JA, so edited CharacterSpecials reach the enemies.
		/// </summary>
		public void RefreshEnemyList()
		{
			foreach (RMF enemy in Enemies.Values)
			{
				enemy.HA(CharacterSpecials);
			}
		}

		/// <summary>
		/// Results keep the input order; a repeated id adds the same status effect twice.
		/// </summary>
		public List<OAI> EA(IEnumerable<string> statuses)
		{
			List<OAI> statusList = new List<OAI>();

			foreach (string status in statuses)
			{
				statusList.Add(StatusEffects[status]);
			}

			return statusList;
		}
			
		/// <summary>
		/// The weighted sum is divided by 1000 with integer truncation. With health 1000, attack
		/// 200, defense 100 and weights 500, 2000 and 1000, power is (500000 + 400000 + 100000) /
		/// 1000 = 1000. A special level of 1 adds nothing. Rarity 0 and 1 both read
		/// HeroPowerBonusPerRarity[0], so the list needs an entry for every rarity minus one.
		/// </summary>
		public int CA(int health, int attack, int defense, int specialLevel, int rarity)
		{
			int power = (health * HeroPowerHealthWeightPerMil + attack * HeroPowerAttackWeightPerMil + defense * HeroPowerDefenseWeightPerMil) / 1000;
			int specialBonus = (specialLevel - 1) * HeroPowerSpecialBonusPerLevel;
			int rarityBonus = HeroPowerBonusPerRarity[Math.Max(0, rarity - 1)];
			return power + specialBonus + rarityBonus;
		}

		/// <summary>
		/// Returns only trainer heroes whose rarity matches exactly.
		/// </summary>
		public List<string> RA(int rarity)
		{
			List<string> ids = new List<string>();
			foreach (HeroConfig hero in Heroes.Values)
			{
				if (!hero.IsTrainer || hero.Rarity != rarity)
				{
					continue;
				}
				ids.Add(hero.Id);
			}
			return ids;
		}

        /// <summary>
        /// Returns five slots indexed by rarity minus one, so rarity must be 1 to 5. A slot with no
        /// matching hero stays null rather than empty. ElementType.All matches any element. A hero
        /// with Origin None passes for any eventId; other heroes pass only when their Origin equals
        /// it.
        /// </summary>
        public List<List<string>> HA(ElementType element, EventId eventId, bool exceptTrainer = true)
        {
            var heroes = new List<List<string>>();

            for (int i = 0; i < 5; ++i)
            {
                heroes.Add(null);
            }

            foreach (HeroConfig hero in Heroes.Values)
            {
                if (exceptTrainer && hero.IsTrainer)
                {
                    continue;
                }

                if ((element != ElementType.All && element != hero.Element) || ( hero.Origin != EventId.None && hero.Origin != eventId))
                {
                    continue;
                }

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

        /// <summary>
        /// Matches Origin exactly, so passing EventId.None returns the heroes that have no origin
        /// event.
        /// </summary>
        public List<string> GA(EventId eventId)
        {
            List<string> ids = new List<string>();
            foreach (HeroConfig hero in Heroes.Values)
            {
                if (hero.Origin != eventId)
                {
                    continue;
                }
                ids.Add(hero.Id);
            }
            return ids;
        }

		/// <summary>
		/// Uses the same five null-initialised rarity slots as HA; exceptCommonTroop drops troops
		/// whose id ends in _common_villager.
		/// </summary>
		public List<List<string>> YA(ElementType element, bool exceptCommonTroop)
		{
			List<List<string>> troops = new List<List<string>>();
			for (int i = 0; i < 5; ++i)
			{
				troops.Add(null);
			}
			foreach (TroopConfiguration troop in Troops.Values)
			{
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

		/// <summary>
		/// Stats come from hero.IA using the stored LevelUp, and rarity comes from the config
		/// rather than the definition. They then feed the integer power formula above.
		/// </summary>
		public int CA(HeroDefinition heroState)
		{
			HeroConfig hero = Heroes[heroState.Id];
			AMF info = LevelUp;

			int health = hero.IA(CharacterStat.Health, heroState, info);
			int attack = hero.IA(CharacterStat.Attack, heroState, info);
			int defense = hero.IA(CharacterStat.Defense, heroState, info);
			return CA(health, attack, defense, heroState.SpecialLevel, hero.Rarity);
		}

		/// <summary>
		/// Only heroes whose special names a specific strong element, neither None nor All, have
		/// that element paired with their own through SVF.Z and passed to XUF.GA.
		/// </summary>
		public void HardcodedFixForElements()
		{
			foreach (HeroConfig hero in Heroes.Values)
			{
				JMF special = CharacterSpecials[hero.SpecialId];
				if (special.StrongAttackElement != ElementType.None && special.StrongAttackElement != ElementType.All)
				{
					XUF.GA(SVF.Z(hero.Element, special.StrongAttackElement), "BattleConfiguration.cs:270");
				}
			}
		}
	}
}
