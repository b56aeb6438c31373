/*
 * Keeps the player's owned heroes, troops, favourites and teams, and applies level-up and
 * ascension to them. Owned heroes and troops live in dictionaries keyed by ids from game.TI().
 * Team members refer to those keys or to the "empty" and "default" placeholders. LevelUp and
 * Ascend first require CanLevelUp or CanAscend to give Ok, then pay costs, change the stored
 * HeroDefinition in place and recompute DefenseTeamPower, the cached power of
 * Teams[DefenseTeamId]. Team power and cost are summed over non-empty members from config.Battle
 * and config.CharacterLevelUp, looked up by rarity and ascension level. Initialize must run before
 * any member that reads game or config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Items;
using GameLogicSupport;
using GameLogicSupport.Json;

namespace A
{
	public sealed class HeroConfig : MBF
	{
		[Json]
		public int Rarity;

		[Json]
		public string SpecialId;

		[Json]
		public EventId Origin;

		[Json]
		public bool IsTrainer;

		public override bool KA
		{
			get { return true; }
		}

		public override int AA()
		{
			return Rarity;
		}
	}

	public sealed class HeroDefinition : KMF
	{
		[Json]
		public int Xp;
	}

	public sealed class OwnedHero
	{
		[Json]
		public string Key;

		[Json]
		public HeroDefinition HeroDefinition;
	}

	public sealed class HeroesState : LMF
	{
		/// <summary>
		/// Placeholder put in TeamMember.OwnedHeroId for an unfilled slot; TeamMember copies it for
		/// its IsEmpty test.
		/// </summary>
		public static string EmptyHeroId = "empty";
		/// <summary>
		/// Number of slots in each team made by QMF.CreateEmpty.
		/// </summary>
		public static int TeamSize = 5;

		private HNF game;
		private XNF config;
		private Dictionary<string, OwnedHero> ownedIdToHeroDefinitions;
		private Dictionary<string, VMF> ownedIdToTroopDefinitions;
		private HashSet<string> favoriteHeroes;
		private List<QMF> teams;
		/// <summary>
		/// Index into Teams; a new state leaves it at its default of 0.
		/// </summary>
		private int defenseTeamId;
		/// <summary>
		/// Cached GetTeamPower of the defense team; SetTeams, LevelUp, Ascend and
		/// UpdateDefenseTeamPower recompute it.
		/// </summary>
		private int defenseTeamPower;

		[Json]
		public Dictionary<string, OwnedHero> OwnedIdToHeroDefinitions
		{
			get { return ownedIdToHeroDefinitions; }
			private set { ownedIdToHeroDefinitions = value; }
		}

		[Json]
		public Dictionary<string, VMF> OwnedIdToTroopDefinitions
		{
			get { return ownedIdToTroopDefinitions; }
			private set { ownedIdToTroopDefinitions = value; }
		}

		[Json]
		public HashSet<string> FavoriteHeroes
		{
			get { return favoriteHeroes; }
			private set { favoriteHeroes = value; }
		}

		[Json]
		public List<QMF> Teams
		{
			get { return teams; }
			private set { teams = value; }
		}

		[Json]
		public int DefenseTeamId
		{
			get { return defenseTeamId; }
			private set { defenseTeamId = value; }
		}

		[Json]
		public int DefenseTeamPower
		{
			get { return defenseTeamPower; }
			private set { defenseTeamPower = value; }
		}

		/// <summary>
		/// Stores the game and its config in every case. Only a new state is seeded: five starting
		/// heroes, empty troop and favourite collections, and three teams, the first filled with
		/// owned ids "0" to "4" and default troops.
		/// </summary>
		public void Initialize(HNF gameState, bool isNew)
		{
			game = gameState;
			config = gameState.Config;
			if (isNew)
			{
				var heroIds = new List<string>();
				var elements = new HashSet<ElementType>();
				foreach (var hero in config.Battle.Heroes.Values)
				{
					if (!elements.Contains(hero.Element))
					{
						heroIds.Add(hero.Id);
						elements.Add(hero.Element);
					}
				}
				OwnedIdToHeroDefinitions = new Dictionary<string, OwnedHero>();
				// notify is false, so the starting heroes raise no added-hero events.
				AddHero("forest_woodsman", null, false, false);
				AddHero("nordic_warrior", null, false, false);
				AddHero("nomad_scout", null, false, false);
				AddHero("cultist_female_poisoner", null, false, false);
				AddHero("oriental_brawler", null, false, false);
				OwnedIdToTroopDefinitions = new Dictionary<string, VMF>();
				FavoriteHeroes = new HashSet<string>();
				Teams = new List<QMF>
				{
					new QMF
					{
						TeamMembers = new List<TeamMember>
						{
							new TeamMember {OwnedHeroId = "0", OwnedTroopId = "default"},
							new TeamMember {OwnedHeroId = "1", OwnedTroopId = "default"},
							new TeamMember {OwnedHeroId = "2", OwnedTroopId = "default"},
							new TeamMember {OwnedHeroId = "3", OwnedTroopId = "default"},
							new TeamMember {OwnedHeroId = "4", OwnedTroopId = "default"}
						},
						BattleItemIds = new List<string>(4)
					},
					QMF.CreateEmpty(),
					QMF.CreateEmpty()
				};
				// DefenseTeamId is still 0 here, so the first team's power is cached.
				DefenseTeamPower = GetTeamPower(Teams[DefenseTeamId]);
			}
		}

		/// <summary>
		/// Adds one copy of every configured hero and troop with notify on; each copy gets a new
		/// owned key even if that hero or troop is already owned.
		/// </summary>
		public void AddAllHeroesAndTroops()
		{
			foreach (var heroId in config.Battle.Heroes.Keys)
			{
				AddHero(heroId, null, false, true);
			}
			foreach (var troopId in config.Battle.Troops.Keys)
			{
				AddTroop(troopId, true);
			}
		}

		/// <summary>
		/// The set makes repeated adds or removes of the same id harmless.
		/// </summary>
		public void SetFavorite(string heroId, bool isFavorite)
		{
			if (isFavorite)
			{
				FavoriteHeroes.Add(heroId);
			}
			else
			{
				FavoriteHeroes.Remove(heroId);
			}
		}

		public bool IsFavorite(string heroId)
		{
			return FavoriteHeroes.Contains(heroId);
		}

		/// <summary>
		/// The definition is stored before the trainer adjustment below; HeroDefinition is a class,
		/// so the stored entry sees that change. With notify on, a non-null source sends GMF.BA
		/// with the recipe id and ignores highlight; otherwise a GMF carrying highlight is sent.
		/// </summary>
		public void AddHero(string heroId, TrainingCampRecipe source = null, bool highlight = false, bool notify = true)
		{
			var definition = new HeroDefinition
			{
				Id = heroId,
				Level = 1,
				AscensionLevel = 1,
				SpecialLevel = 1
			};
			var ownedId = game.TI();
			OwnedIdToHeroDefinitions.Add(ownedId, new OwnedHero
			{
				Key = ownedId,
				HeroDefinition = definition
			});
			game.MissionsState.WA(new PII());
			var heroConfig = XUF.IA(heroId, config.Battle.Heroes);
			// Trainer heroes replace the starting ascension and level of 1 with values read from
			// CharacterLevelUp for their rarity. The level is the MaxLevel for that rarity and the
			// new ascension.
			if (heroConfig.IsTrainer)
			{
				definition.AscensionLevel = config.CharacterLevelUp.Z(heroConfig.Rarity);
				definition.Level = config.CharacterLevelUp.KA(heroConfig.Rarity, definition.AscensionLevel).MaxLevel;
			}
			if (notify)
			{
				if (source == null)
				{
					game.XI(new GMF(definition, highlight));
					return;
				}
				game.XI(GMF.BA(definition, source.Id));
			}
		}

		/// <summary>
		/// Unlike AddHero, this takes the level as given, skips the trainer adjustment and always
		/// raises the GMF event.
		/// </summary>
		public void AddHeroWithLevel(string heroId, int level)
		{
			var definition = new HeroDefinition
			{
				Id = heroId,
				Level = level,
				AscensionLevel = 1,
				SpecialLevel = 1
			};
			var ownedId = game.TI();
			OwnedIdToHeroDefinitions.Add(ownedId, new OwnedHero
			{
				Key = ownedId,
				HeroDefinition = definition
			});
			game.MissionsState.WA(new PII());
			game.XI(new GMF(definition));
		}

		/// <summary>
		/// Troops start at level 1 under a fresh owned key; notify controls whether a
		/// TroopAddedEvent is raised.
		/// </summary>
		public void AddTroop(string troopId, bool notify = true)
		{
			var ownedId = game.TI();
			var troopDefinition = new TroopState
			{
				Id = troopId,
				Level = 1
			};
			OwnedIdToTroopDefinitions.Add(ownedId, new VMF
			{
				Key = ownedId,
				TroopDefinition = troopDefinition
			});
			if (notify)
			{
				game.XI(new TroopAddedEvent(troopDefinition));
			}
		}

		/// <summary>
		/// Checks teams in list order and returns the first failure. A cost above game.DA.CA gives
		/// NotEnoughTeamCost, checked before an all-empty defense team gives EmptyDefense. The
		/// range of defenseTeamIndex is checked by SetTeams, not here.
		/// </summary>
		public OperationResult ValidateTeams(List<QMF> teamList, int defenseTeamIndex)
		{
			for (var i = 0; i < teamList.Count; i++)
			{
				var team = teamList[i];
				AssertTeamValid(team);
				if (game.AF.XA(team) > game.DA.CA)
				{
					return OperationResult.NotEnoughTeamCost;
				}
				if (team.IsEmpty() && defenseTeamIndex == i)
				{
					return OperationResult.EmptyDefense;
				}
			}
			return OperationResult.Ok;
		}

		/// <summary>
		/// Teams takes the operation's list by reference, so later changes to that list show up in
		/// state. Power is then recomputed for the possibly new defense team.
		/// </summary>
		public void SetTeams(BVF operation)
		{
			XUF.SA(ValidateTeams(operation.Teams, operation.DefenseTeamId), OperationResult.Ok, "Heroes.cs:182");
			XUF.GA(operation.DefenseTeamId >= 0 && operation.DefenseTeamId < operation.Teams.Count, "Heroes.cs:183");
			Teams = operation.Teams;
			DefenseTeamId = operation.DefenseTeamId;
			DefenseTeamPower = GetTeamPower(Teams[DefenseTeamId]);
		}

		/// <summary>
		/// Rules hold per team only: each owned hero key may appear once, each non-default troop
		/// key once, and a non-default troop must share its hero's element. Empty slots are skipped
		/// and default troops bypass the troop checks. The same hero in two different teams is not
		/// checked here.
		/// </summary>
		private void AssertTeamValid(QMF team)
		{
			var heroIds = new HashSet<string>();
			var troopIds = new HashSet<string>();
			foreach (var member in team.TeamMembers)
			{
				if (!member.IsEmpty)
				{
					XUF.OA(member.OwnedHeroId, (IDictionary<string, OwnedHero>)OwnedIdToHeroDefinitions, "Heroes.cs:197");
					XUF.YA(!heroIds.Contains(member.OwnedHeroId), member.OwnedHeroId, "Heroes.cs:198");
					heroIds.Add(member.OwnedHeroId);
					if (!member.HasDefaultTroop)
					{
						XUF.OA(member.OwnedTroopId, (IDictionary<string, VMF>)OwnedIdToTroopDefinitions, "Heroes.cs:203");
						XUF.YA(!troopIds.Contains(member.OwnedTroopId), member.OwnedHeroId, "Heroes.cs:204");
						troopIds.Add(member.OwnedTroopId);
						var heroConfig = XUF.IA(GetHeroDefinition(member.OwnedHeroId).Id, config.Battle.Heroes);
						var troopConfig = XUF.IA(GetTroopDefinition(member.OwnedTroopId).Id, config.Battle.Troops);
						XUF.SA(heroConfig.Element, troopConfig.Element, "Heroes.cs:209");
					}
				}
			}
		}

		public HeroDefinition GetHeroDefinition(string ownedId)
		{
			return XUF.IA(ownedId, OwnedIdToHeroDefinitions).HeroDefinition;
		}

		public TroopState GetTroopDefinition(string ownedId)
		{
			return XUF.IA(ownedId, OwnedIdToTroopDefinitions).TroopDefinition;
		}

		/// <summary>
		/// Requires 1 to 10 sacrifice keys, all owned, none equal to the target and none in the
		/// defense team; other teams are not checked. The food cost is the per-level amount for the
		/// target's current level times the sacrifice count, e.g. 40 with 3 sacrifices needs 120
		/// Food.
		/// </summary>
		public OperationResult CanLevelUp(string ownedHeroId, ICollection<string> sacrificeIds)
		{
			var count = sacrificeIds.Count;
			XUF.GA(count > 0 && count <= 10, "Heroes.cs:227");
			XUF.XA(sacrificeIds, OwnedIdToHeroDefinitions, "Heroes.cs:228");
			XUF.GA(!sacrificeIds.Contains(ownedHeroId), "Heroes.cs:229");
			XUF.GA(!Teams[DefenseTeamId].TeamMembers.Any(member => sacrificeIds.Contains(member.OwnedHeroId)), "Heroes.cs:230");
			var definition = XUF.IA(ownedHeroId, OwnedIdToHeroDefinitions).HeroDefinition;
			var heroConfig = XUF.IA(definition.Id, config.Battle.Heroes);
			var levelUpConfig = config.CharacterLevelUp.KA(heroConfig.Rarity, definition.AscensionLevel);
			var foodCost = levelUpConfig.Z(definition.Level)*count;
			if (game.Food < foodCost)
			{
				return OperationResult.NotEnoughFood;
			}
			return OperationResult.Ok;
		}

		/// <summary>
		/// True while the number of owned heroes is below game.DA.JA.
		/// </summary>
		public bool HasFreeSlot
		{
			get { return OwnedIdToHeroDefinitions.Count < game.DA.JA; }
		}


		public void LevelUp(MVF operation)
		{
			var ownedHeroId = operation.OwnedHeroIdToLevelUp;
			var ownedHeroIdsToSacrifice = operation.OwnedHeroIdsToSacrifice;
			XUF.SA(CanLevelUp(ownedHeroId, ownedHeroIdsToSacrifice), OperationResult.Ok, "Heroes.cs:248");
			var definition = XUF.IA(ownedHeroId, OwnedIdToHeroDefinitions).HeroDefinition;
			var heroConfig = XUF.IA(definition.Id, config.Battle.Heroes);
			var levelUpConfig = config.CharacterLevelUp.KA(heroConfig.Rarity, definition.AscensionLevel);
			var foodCost = levelUpConfig.Z(definition.Level)*ownedHeroIdsToSacrifice.Count;
			game.ZF(-foodCost, false);
			// Sacrifice XP and the special chance both read the sacrifices' definitions, so they
			// must be computed before the removal loop below.
			var xp = definition.Xp + GetSacrificeXp(heroConfig, ownedHeroIdsToSacrifice);
			// The special level is rolled once per level-up, whatever the sacrifice count;
			// GetSpecialLevelUpChance caps the per-mil chance at 1000.
			if (definition.SpecialLevel < XUF.IA(heroConfig.SpecialId, config.Battle.CharacterSpecials).MaxLevel)
			{
				var chance = GetSpecialLevelUpChance(heroConfig, ownedHeroIdsToSacrifice);
				if (game.Random.CA(chance))
				{
					definition.SpecialLevel++;
				}
			}
			foreach (var sacrificeId in ownedHeroIdsToSacrifice)
			{
				var sacrificed = XUF.IA(sacrificeId, OwnedIdToHeroDefinitions).HeroDefinition;
				OwnedIdToHeroDefinitions.Remove(sacrificeId);
				game.XI(new HeroRemovedEvent(sacrificed));
			}
			// XP is spent against the levelUpConfig of the current ascension, so the level cap is
			// that ascension's MaxLevel and any XP left at the cap is dropped. Example: a stored
			// 20 plus 100 from sacrifices is 120. If level 1 needs 50 and level 2 needs 80, the
			// hero reaches level 2 and keeps 70 XP.
			definition.Xp = 0;
			while (xp > 0)
			{
				if (definition.Level >= levelUpConfig.MaxLevel)
				{
					definition.Xp = 0;
					break;
				}
				var xpToNextLevel = levelUpConfig.I(definition.Level);
				if (xp >= xpToNextLevel)
				{
					definition.Level++;
					xp -= xpToNextLevel;
				}
				else
				{
					definition.Xp = xp;
					break;
				}
			}
			// Recomputed even when the hero is not in the defense team.
			DefenseTeamPower = GetTeamPower(Teams[DefenseTeamId]);
			game.MissionsState.WA(new PII());
		}

		/// <summary>
		/// Sums per-mil chances per sacrifice. A copy of the same hero adds the fixed same-hero
		/// value. Any other hero adds rarity times the rarity multiplier, scaled by the same-color
		/// multiplier over 1000 when elements match. Example: rarity 3 and multiplier 50 give 150,
		/// and a same-color 1500 makes it 225. The sum stops once it reaches 1000 and is capped
		/// there.
		/// </summary>
		public int GetSpecialLevelUpChance(HeroConfig heroConfig, IEnumerable<string> sacrificeIds)
		{
			var total = 0;
			foreach (var sacrificeId in sacrificeIds)
			{
				var definition = XUF.IA(sacrificeId, OwnedIdToHeroDefinitions).HeroDefinition;
				var sacrificeConfig = XUF.IA(definition.Id, config.Battle.Heroes);
				var chance = 0;
				if (sacrificeConfig.Id == heroConfig.Id)
				{
					chance = config.CharacterLevelUp.SpecialLevelUpChancePerSameHeroSacrificePerMil;
				}
				else
				{
					chance = sacrificeConfig.AA()*config.CharacterLevelUp.SpecialLevelUpChanceMultiplierPerSacrificeRarityPerMil;
					if (sacrificeConfig.Element == heroConfig.Element)
					{
						chance = chance*config.CharacterLevelUp.SpecialLevelUpChanceMultiplierPerSameColorSacrificePerMil/1000;
					}
				}
				total += chance;
				if (total >= 1000)
				{
					break;
				}
			}
			return Math.Min(1000, total);
		}

		/// <summary>
		/// Each sacrifice gives XP from its own level-up config by level, or a rarity-based value
		/// if it is a trainer. A matching element adds SameElementSacrificeXpBonusPerMil, e.g. 200
		/// XP with a 250 bonus becomes 200*1250/1000 = 250. Integer division truncates, and the
		/// total has no cap.
		/// </summary>
		public int GetSacrificeXp(HeroConfig heroConfig, IEnumerable<string> sacrificeIds)
		{
			var total = 0;
			foreach (var sacrificeId in sacrificeIds)
			{
				var heroDefinition = GetHeroDefinition(sacrificeId);
				var sacrificeConfig = XUF.IA(heroDefinition.Id, config.Battle.Heroes);
				var levelUpConfig = config.CharacterLevelUp.KA(sacrificeConfig.Rarity, heroDefinition.AscensionLevel);
				var xp = !sacrificeConfig.IsTrainer ? levelUpConfig.KA(heroDefinition.Level) : config.CharacterLevelUp.I(sacrificeConfig.Rarity);
				if (heroConfig.Element == sacrificeConfig.Element)
				{
					xp = xp*(1000 + levelUpConfig.SameElementSacrificeXpBonusPerMil)/1000;
				}
				total += xp;
			}
			return total;
		}

		public void UpdateDefenseTeamPower()
		{
			DefenseTeamPower = GetTeamPower(Teams[DefenseTeamId]);
		}

		/// <summary>
		/// Sums TeamCost for each non-empty member, looked up by hero rarity and ascension level;
		/// troops add nothing.
		/// </summary>
		public int GetTeamCost(QMF team)
		{
			var total = 0;
			foreach (var member in team.TeamMembers)
			{
				if (!member.IsEmpty)
				{
					var heroDefinition = GetHeroDefinition(member.OwnedHeroId);
					var heroConfig = XUF.IA(heroDefinition.Id, config.Battle.Heroes);
					var levelUpConfig = config.CharacterLevelUp.KA(heroConfig.Rarity, heroDefinition.AscensionLevel);
					total += levelUpConfig.TeamCost;
				}
			}
			return total;
		}

		/// <summary>
		/// Heroes come from game.AF.YA, not this class's dictionary. A default troop is replaced by
		/// a level-1 troop whose id config.Battle.Z gives for the hero's element.
		/// </summary>
		public int GetTeamPower(QMF team)
		{
			var total = 0;
			foreach (var member in team.TeamMembers)
			{
				if (!member.IsEmpty)
				{
					var heroDefinition = game.AF.YA(member.OwnedHeroId);
					var heroConfig = XUF.IA(heroDefinition.Id, config.Battle.Heroes);
					var troopDefinition = member.HasDefaultTroop ? new TroopState
					{
						Id = config.Battle.Z[heroConfig.Element],
						Level = 1
					} : GetTroopDefinition(member.OwnedTroopId);
					var power = GetMemberPower(heroConfig, heroDefinition, troopDefinition);
					total += power;
				}
			}
			return total;
		}

		/// <summary>
		/// Pairs heroes and troops by index, so TroopDefinitions must be at least as long as
		/// HeroDefinitions; GetTeamDefinitions builds lists aligned this way.
		/// </summary>
		public int GetTeamPower(NamedDefinitions teamDefinitions)
		{
			var total = 0;
			for (var i = 0; i < teamDefinitions.HeroDefinitions.Count; i++)
			{
				var heroDefinition = teamDefinitions.HeroDefinitions[i];
				var heroConfig = XUF.IA(heroDefinition.Id, config.Battle.Heroes);
				var power = GetMemberPower(heroConfig, heroDefinition, teamDefinitions.TroopDefinitions[i]);
				total += power;
			}
			return total;
		}

		/// <summary>
		/// A troop id missing from config.Battle.Troops adds 0 power instead of failing. Hero
		/// stats, special level and rarity go through config.Battle.CA.
		/// </summary>
		private int GetMemberPower(HeroConfig heroConfig, HeroDefinition heroDefinition, TroopState troopDefinition)
		{
			var troopConfig = FindTroop(troopDefinition.Id, heroConfig.Element);
			var troopPower = (troopConfig == null) ? 0 : troopConfig.KA(troopDefinition.Level, config.TroopLevelUp, false).KA(config.Battle);
			var attack = heroConfig.IA(CharacterStat.Attack, heroDefinition, config.CharacterLevelUp);
			var defense = heroConfig.IA(CharacterStat.Defense, heroDefinition, config.CharacterLevelUp);
			var health = heroConfig.IA(CharacterStat.Health, heroDefinition, config.CharacterLevelUp);
			return config.Battle.CA((int)health, (int)attack, defense, heroDefinition.SpecialLevel, heroConfig.AA()) + troopPower;
		}

		/// <summary>
		/// Resolves "default" per element here too, for troop states that still carry that id.
		/// </summary>
		private TroopConfiguration FindTroop(string troopId, ElementType element)
		{
			if (troopId == "default")
			{
				troopId = config.Battle.Z[element];
			}
			TroopConfiguration result;
			return config.Battle.Troops.TryGetValue(troopId, out result) ? result : null;
		}

		/// <summary>
		/// The recipe is keyed by rarity and the next ascension level, and only the cost for the
		/// hero's own element is used; cost.AA(game) supplies the result.
		/// </summary>
		public OperationResult CanAscend(string ownedHeroId)
		{
			var definition = XUF.IA(ownedHeroId, OwnedIdToHeroDefinitions).HeroDefinition;
			var heroConfig = XUF.IA(definition.Id, config.Battle.Heroes);
			XUF.GA(!definition.Z(heroConfig, config.CharacterLevelUp), "Heroes.cs:431");
			var recipe = XUF.IA(new RarityAscensionPairId(heroConfig.Rarity, definition.AscensionLevel + 1), config.HeroAscension.RecipesByPair);
			var cost = recipe.CostsByElement[heroConfig.Element];
			return cost.AA(game);
		}

		/// <summary>
		/// The cost comes from the recipe fetched before definition.I() changes the definition.
		/// Unlike LevelUp, a special level below its max always rises by one here, with no roll.
		/// </summary>
		public void Ascend(KBF operation)
		{
			var ownedHeroId = operation.OwnedHeroIdToAscend;
			XUF.SA(CanAscend(ownedHeroId), OperationResult.Ok, "Heroes.cs:441");
			var definition = XUF.IA(ownedHeroId, OwnedIdToHeroDefinitions).HeroDefinition;
			var heroConfig = XUF.IA(definition.Id, config.Battle.Heroes);
			var recipe = XUF.IA(new RarityAscensionPairId(heroConfig.Rarity, definition.AscensionLevel + 1), config.HeroAscension.RecipesByPair);
			var cost = recipe.CostsByElement[heroConfig.Element];
			cost.FA(game);
			definition.I();
			if (definition.SpecialLevel < XUF.IA(heroConfig.SpecialId, config.Battle.CharacterSpecials).MaxLevel)
			{
				definition.SpecialLevel++;
			}
			DefenseTeamPower = GetTeamPower(Teams[DefenseTeamId]);
			game.MissionsState.WA(new PII());
		}

		/// <summary>
		/// Empty slots are skipped, so both lists hold one entry per filled slot in slot order and
		/// stay index-aligned for GetTeamPower(NamedDefinitions).
		/// </summary>
		public NamedDefinitions GetTeamDefinitions(int teamIndex)
		{
			var heroDefinitions = new List<HeroDefinition>();
			var troopDefinitions = new List<TroopState>();
			foreach (var member in Teams[teamIndex].TeamMembers)
			{
				if (!member.IsEmpty)
				{
					var heroDefinition = GetHeroDefinition(member.OwnedHeroId);
					heroDefinitions.Add(heroDefinition);
					var heroConfig = XUF.IA(heroDefinition.Id, config.Battle.Heroes);
					var troopDefinition = member.HasDefaultTroop ? new TroopState
					{
						Id = config.Battle.Z[heroConfig.Element],
						Level = 1
					} : GetTroopDefinition(member.OwnedTroopId);
					troopDefinitions.Add(troopDefinition);
				}
			}
			return new NamedDefinitions(heroDefinitions, troopDefinitions);
		}

		/// <summary>
		/// Each battle item gets the smaller of the owned amount and its per-battle limit, e.g. 7
		/// owned with a limit of 3 gives 3. A repeated id in BattleItemIds makes Dictionary.Add
		/// throw.
		/// </summary>
		public Dictionary<string, FII> GetTeamBattleItems(int teamIndex)
		{
			var team = Teams[teamIndex];
			var dictionary = new Dictionary<string, FII>();
			foreach (var itemId in team.BattleItemIds)
			{
				var availableAmount = game.IF.Z(itemId);
				var item = XUF.IA(itemId, config.Inventory.Items);
				XUF.SA(item.ItemType, ItemType.Battle, "Heroes.cs:488");
				// The cast depends on the Battle item type required just before it.
				dictionary.Add(itemId, new FII(item, Math.Min(availableAmount, ((BattleItemConfig)item).AmountLimitPerBattle)));
			}
			return dictionary;
		}

		/// <summary>
		/// Compares raw ids, so passing the "empty" placeholder matches any unfilled slot.
		/// </summary>
		public bool IsInAnyTeam(string ownedHeroId)
		{
			for (var i = 0; i < Teams.Count; i++)
			{
				var team = Teams[i];
				foreach (var member in team.TeamMembers)
				{
					if (member.OwnedHeroId == ownedHeroId)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// This member and the short-named members after it forward unchanged to the named methods
		/// above.
		/// </summary>
		public void VA(string heroId, TrainingCampRecipe source = null, bool highlight = false, bool notify = true)
		{
			AddHero(heroId, source, highlight, notify);
		}

		public void BA(string heroId, int level)
		{
			AddHeroWithLevel(heroId, level);
		}

		public void MA(string troopId, bool notify = true)
		{
			AddTroop(troopId, notify);
		}

		public OperationResult WA(string ownedHeroId, ICollection<string> sacrificeIds)
		{
			return CanLevelUp(ownedHeroId, sacrificeIds);
		}

		public OperationResult QA(string ownedHeroId)
		{
			return CanAscend(ownedHeroId);
		}

		public OperationResult GA(List<QMF> teamList, int defenseTeamIndex)
		{
			return ValidateTeams(teamList, defenseTeamIndex);
		}

		public bool TA
		{
			get { return HasFreeSlot; }
		}

		public HeroDefinition YA(string ownedId)
		{
			return GetHeroDefinition(ownedId);
		}

		public TroopState SA(string ownedId)
		{
			return GetTroopDefinition(ownedId);
		}

		public bool HA(string heroId)
		{
			return IsFavorite(heroId);
		}

		public bool HF(string ownedHeroId)
		{
			return IsInAnyTeam(ownedHeroId);
		}

		public int OA(HeroConfig heroConfig, IEnumerable<string> sacrificeIds)
		{
			return GetSacrificeXp(heroConfig, sacrificeIds);
		}

		public int UA(HeroConfig heroConfig, IEnumerable<string> sacrificeIds)
		{
			return GetSpecialLevelUpChance(heroConfig, sacrificeIds);
		}

		public int XA(QMF team)
		{
			return GetTeamCost(team);
		}

		public int LA(QMF team)
		{
			return GetTeamPower(team);
		}

		public int LA(NamedDefinitions teamDefinitions)
		{
			return GetTeamPower(teamDefinitions);
		}

		public NamedDefinitions DA(int teamIndex)
		{
			return GetTeamDefinitions(teamIndex);
		}

		public Dictionary<string, FII> RF(int teamIndex)
		{
			return GetTeamBattleItems(teamIndex);
		}

		public void IF()
		{
			UpdateDefenseTeamPower();
		}
	}

	/// <summary>
	/// LevelUp raises this for each sacrificed hero after removing it, carrying the removed
	/// definition.
	/// </summary>
	public sealed class HeroRemovedEvent : GNF
	{
		public readonly HeroDefinition Definition;

		public override GameProgressEventType VA
		{
			get { return GameProgressEventType.HeroRemoved; }
		}

		public HeroRemovedEvent(HeroDefinition definition)
		{
			Definition = definition;
		}
	}

	public sealed class QMF
	{
		[Json]
		public List<TeamMember> TeamMembers;

		[Json]
		public List<string> BattleItemIds;
		
		/// <summary>
		/// Builds TeamSize empty slots; the 4 passed to the item list is only its initial capacity,
		/// not a limit.
		/// </summary>
		public static QMF CreateEmpty()
		{
			var list = new List<TeamMember>();
			for (var i = 0; i < HeroesState.TeamSize; i++)
			{
				list.Add(TeamMember.CreateEmpty());
			}
			return new QMF
			{
				TeamMembers = list,
				BattleItemIds = new List<string>(4)
			};
		}

		/// <summary>
		/// All returns true for a member list with no entries, so such a team also counts as empty.
		/// </summary>
		public bool IsEmpty()
		{
			return TeamMembers.All(member => member.IsEmpty);
		}
	}

	/// <summary>
	/// A slot is empty when OwnedHeroId is the "empty" placeholder, and it uses its hero's element
	/// default troop when OwnedTroopId is "default"; Clear and CreateEmpty set both.
	/// </summary>
	public sealed class TeamMember
	{
		public static string EmptyHeroId = HeroesState.EmptyHeroId;

		private static string DefaultTroopId = "default";

		[Json]
		public string OwnedHeroId;

		[Json]
		public string OwnedTroopId;
		
		public bool HasDefaultTroop
		{
			get { return OwnedTroopId == DefaultTroopId; }
		}

		public bool IsEmpty
		{
			get { return OwnedHeroId == EmptyHeroId; }
		}

		public static TeamMember CreateEmpty()
		{
			return new TeamMember
			{
				OwnedHeroId = HeroesState.EmptyHeroId,
				OwnedTroopId = DefaultTroopId
			};
		}

		public void Clear()
		{
			OwnedHeroId = HeroesState.EmptyHeroId;
			OwnedTroopId = DefaultTroopId;
		}

		public bool AA
		{
			get { return IsEmpty; }
		}

		public bool KA
		{
			get { return HasDefaultTroop; }
		}

		public void IA()
		{
			Clear();
		}
	}

	/// <summary>
	/// AddTroop raises this when notify is on; SA holds the new troop's state.
	/// </summary>
	public sealed class TroopAddedEvent : GNF
	{
		public readonly TroopState SA;

		public override GameProgressEventType VA
		{
			get { return GameProgressEventType.TroopAdded; }
		}

		public TroopAddedEvent(TroopState definition)
		{
			SA = definition;
		}
	}
}
