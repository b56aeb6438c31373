/*
 * Builds the automatic moves for a running battle and manages the battle lifecycle around it. JVF
 * only pairs a list of NUF values with a seed. EVF wraps an IVF state and the battle data, and
 * routes each action it builds through AddAction, which keeps only the actions State.CC accepts.
 * WA chooses one automatic move from a hero special, a special tile or a swap. CVF starts a battle
 * by checking and charging costs, recording the team and creating BattleData, which must be null
 * beforehand. OA then resolves the battle by type, applies its results and sets BattleData back to
 * null.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogicSupport;
using GameLogicSupport.Json;
using GameLogic.Map;
using GameLogic.Tutorials;

namespace A
{
	public sealed class JVF
	{
		public readonly List<NUF> I;
		public readonly int    Z;

		public JVF(List<NUF> actions, int randomSeed)
		{
			// The list is stored by reference, so later changes to the caller's list are seen
			// here.
			this.I = actions;
			this.Z = randomSeed;
		}
	}

	public sealed class EVF
	{
		private readonly BattleState     _battleData;
		/// <summary>
		/// Taken from b.Random.RA() once at construction; every random choice in EVF draws from it.
		/// </summary>
		private readonly UUF      _random;
		/// <summary>
		/// Set only while State.CC validates an action, so a nested AddAction call during
		/// validation is caught.
		/// </summary>
		private bool _isAddingAction;
		/// <summary>
		/// Stays false until EA is called; it only changes how ChooseTarget picks targets for
		/// damaging specials.
		/// </summary>
		private bool _smartTargeting;

		public EVF(IVF a, BattleState b)
		{
			this.State       = a;
			this._battleData = b;
			this._random     = b.Random.RA();
		}

		private List<BattleActionState> Actions
		{
			get
			{
				return this._battleData.I;
			}
		}

		public IVF State { get; private set; }

		public void JA()
		{
			this.State.ZI();
		}

		[PUF]
		public void EA()
		{
			this._smartTargeting = true;
		}

		public void  CA(NUF a, NUF b) 
			=> AddAction(new OBF(a.I, a.Z, b.I, b.Z));

		public void RA(int a, int b, bool c) 
			=> AddAction(new PBF(a, b, c));

		public void HA(string a, int b, bool c) 
			=> AddAction(new ZBF(a, b, c));

		public void GA() 
			=> AddAction(new WBF());

		public void YA(NUF a) 
			=> AddAction(new QBF(a.I, a.Z));

		/// <summary>
		/// The flag is checked before it is set, so re-entry is reported by XUF.YA. An action is
		/// appended only when State.CC returns Ok, and any other result drops it without notice.
		/// </summary>
		private void AddAction(BattleActionState action)
		{
			XUF.YA(!this._isAddingAction, "Adding " + action, "BattleStateManager.cs:65");
			this._isAddingAction = true;
			if (this.State.CC(action) == BattleActionResultCode.Ok)
			{
				this.Actions.Add(action);
			}
			this._isAddingAction = false;
		}

		/// <summary>
		/// Queues at most one move and bumps _battleData.Z when one is issued. The order is the
		/// first hero whose TA succeeds, then the first special tile, then XA's swap. a is passed
		/// to TA as a preferred enemy index, and -1 means none.
		/// </summary>
		public void WA (int a = -1)
		{
			foreach (UVF hero in State.Heroes)
			{
				if (this.TA(hero, a))
				{
					this._battleData.Z++;
					return;
				}
			}

			// The board is 7 columns by 5 rows, and the modulo visits each cell once from a random
			// start. For example, with row = 2 the loop from i = 4 down gives rows 1, 0, 4, 3, 2,
			// and with column = 5 the columns are 5, 6, 0, 1, 2, 3, 4.
			int column  = _random.EA(7);
			int row     = _random.EA(5);
			for (int i = 4; i >= 0; i--)
			{
				int    index      = (i + row) % 5;
				for (int j = 0; j < 7; j++)
				{
					int               lhs      = (j + column) % 7;
					NUF               position   = new NUF(lhs, index);
					YVF               element    = State.VE(position);
					if (element.Z != YVF.SpecialType.None)
					{
						this.YA(position);
						_battleData.Z++;
						return;
					}
				}
			}
			// If neither a special nor a swap is found, nothing is queued and Z is unchanged.
			if (XA(out NUF l, out NUF m))
			{
				this.CA(l, m);
				this._battleData.Z++;
			}
		}

		/// <summary>
		/// Returns false when a.YF is false or YJ yields no candidates. For Heal specials the
		/// target stays index 0 with flag false.
		/// </summary>
		public bool TA(RVF a, int b)
		{
			if (!a.YF)
			{
				return false;
			}
			List<RVF> sideAffected = this.State.YJ(a.Special.JA, a.Special.HA, a.Special.CA, true);
			if (sideAffected.Count <= 0)
			{
				return false;
			}
			int num                   = 0;
			bool flag                 = false;
			if (a.Special.CA != HealthEffectType.Heal)
			{
				bool flag2 = false;
				// Hero-side specials target the caster itself, and enemy-side specials use b only
				// when b is among the candidates.
				if (a.Special.JA == SideAffectedType.Heroes)
				{
					num   = a.Index;
					flag  = a.MA;
					flag2 = true;
				}
				else if (a.Special.JA == SideAffectedType.Enemies && b >= 0)
				{
					foreach (RVF iF2 in sideAffected)
					{
						if (iF2.Index == b)
						{
							flag2 = true;
							num   = b;
							flag  = true;
							break;
						}
					}
				}
				// If no target has been fixed yet, ChooseTarget is consulted only when there is
				// more than one candidate.
				if (!flag2)
				{
					RVF iF3 = sideAffected.Count > 1 ? this.ChooseTarget(a, sideAffected) : sideAffected[0];
					num                  = iF3.Index;
					flag = iF3.MA;
				}
			}
			this.RA(a.Index, num, flag);
			return true;
		}

		/// <summary>
		/// Picks a random candidate unless smart targeting is on and the special deals damage.
		/// </summary>
		private RVF ChooseTarget(RVF hero, List<RVF> candidates)
		{
			if (_smartTargeting && hero.Special.CA == HealthEffectType.Damage)
			{
				RVF best = null;
				int bestScore = 0;
				int lowestRemaining = 99;
				foreach (RVF target in candidates)
				{
					int damage = hero.WF(true, 0);
					int dealt = this.State.LJ(damage, target.TF(true, hero.HF), false, false, false, false, false, 0);
					// score is damage dealt per mille of current health. For example, 30 dealt
					// against 20 health gives 1500, while exactly lethal damage gives 1000 and
					// falls to the else branch.
					int score = (1000 * dealt) / target.CurrentHealth;
					// Among candidates scoring above 1000, the lowest HI wins, starting from a 99
					// ceiling. Such a winner's score also exceeds any score of 1000 or less, so it
					// can no longer be displaced by a non-lethal candidate.
					if (score > 1000)
					{
						int remaining = ((TVF)target).HI;
						if (remaining < lowestRemaining)
						{
							bestScore       = score;
							lowestRemaining = remaining;
							best            = target;
						}
					}
					else if (score > bestScore)
					{
						bestScore = score;
						best      = target;
					}
				}
				// Falls back to a random candidate when no candidate scored above zero and none
				// qualified in the over-1000 branch.
				RVF chosen = best ?? candidates[_random.EA(candidates.Count)];
				return chosen;
			}
			return candidates[_random.EA(candidates.Count)];
		}

		/// <summary>
		/// Board-side items need no target, so they are queued with index -1 and flag false. Other
		/// items pick a random candidate and fail when there is none.
		/// </summary>
		public bool OA(BattleItemConfig a)
		{
			List<RVF> list = State.YJ(a.SideAffected, a.TargetElement, a.HealthEffect, a.FA);
			bool flag = a.SideAffected == SideAffectedType.Board;
			if (list.Count <= 0 && !flag)
			{
				return false;
			}
			if (flag)
			{
				this.HA(a.Id, -1, false);
			}
			else
			{
				RVF iF = ((list.Count > 1) ? list[_random.EA(list.Count)] : list[0]);
				this.HA(a.Id, iF.Index, iF.MA);
			}
			return true;
		}

		/// <summary>
		/// Scans from random offsets and tries swapping each cell with its right neighbour and with
		/// the cell in the row above. Every valid swap overwrites s and t, so when no swap passes
		/// IsUsefulSwap the result is the last valid swap found. found stays false, and s and t
		/// stay default, only when no valid swap exists.
		/// </summary>
		public bool XA(out NUF s, out NUF t)
		{
			int columnOffset = _random.EA(7);
			int rowOffset = _random.EA(5);
			s = new NUF();
			t = new NUF();
			bool found = false;
			for (int i = 0; i < 5; i++)
			{
				int row = (i + rowOffset) % 5;
				for (int j = 0; j < 7; j++)
				{
					int column = (j + columnOffset) % 7;
					NUF position = new NUF(column, row);
					// right may lie off the board when column is 6, but ZE is short-circuited by
					// the column < 6 test.
					NUF right = new NUF(column + 1, row);
					ElementType element = State.VE(position).I;
					if (column < 6 && State.ZE(position, right))
					{
						s = position;
						t = right;
						found = true;
						ElementType rightElement = State.VE(right).I;
						if (IsUsefulSwap(position, right, rightElement))
						{
							return true;
						}
						if (IsUsefulSwap(right, position, element))
						{
							return true;
						}
					}
					NUF neighbour = new NUF(column, row - 1);
					if (row > 0 && State.ZE(position, neighbour))
					{
						s = position;
						t = neighbour;
						found = true;
						ElementType neighbourElement = State.VE(neighbour).I;
						if (IsUsefulSwap(position, neighbour, neighbourElement))
						{
							return true;
						}
						if (IsUsefulSwap(neighbour, position, element))
						{
							return true;
						}
					}
				}
			}
			return found;
		}

		/// <summary>
		/// type is the element that would land on source. After ZE accepts the move, source counts
		/// as useful if DJ holds there. Otherwise the same-typed run along the row is walked right
		/// and then left, stopping at the board edge, at target or at a different type, and any
		/// cell with DJ makes the swap useful.
		/// </summary>
		private bool IsUsefulSwap(NUF source, NUF target, ElementType type)
		{
			if (!State.ZE(source, target, type))
			{
				return false;
			}
			if (State.DJ(source))
			{
				return true;
			}
			NUF cursor = new NUF(source);
			while (true)
			{
				cursor.I++;
				if (cursor.I >= 7 || (cursor.I == target.I && cursor.Z == target.Z) || State.VE(cursor).I != type)
				{
					break;
				}
				if (State.DJ(cursor))
				{
					return true;
				}
			}
			cursor = new NUF(source);
			while (true)
			{
				cursor.I--;
				if (cursor.I < 0 || (cursor.I == target.I && cursor.Z == target.Z) || State.VE(cursor).I != type)
				{
					break;
				}
				if (State.DJ(cursor))
				{
					return true;
				}
			}
			return false;
		}
	}

	public sealed class CVF : XVF
	{
		private HNF  _game;
		private XNF  _config;

		public CVF()
		{
			
		}

		/// <summary>
		/// Non-null only between a start method (YA, SA, TA or UA) and resolution. Each start
		/// checks that it is null, so only one battle can be pending.
		/// </summary>
		[Json(Optional = true)]
		public BattleState BattleData { get; private set; }

		/// <summary>
		/// Holds the RaidOpponent kept after a non-outpost defeat so that GA can restore it.
		/// </summary>
		[Json(Optional = true, IgnoreInHash = true)]
		private HBF _lastRaidOpponent;

		[Json(Optional = true, IgnoreInHash = true)]
		public HBF RaidOpponent { get; set; }

		[Json(IgnoreInHash = true)] 
		private Dictionary<string, HBF> _opponentsByOutpost;

		[Json] 
		public int LastTeamIdUsed { get; private set; }

		/// <summary>
		/// Must run before the other members, since they read _game and _config. b resets the
		/// outpost opponents; without it, _opponentsByOutpost keeps whatever value it already has.
		/// </summary>
		public void RA(HNF a, bool b)
		{
			this._game = a;
			this._config = this._game.Config;
			if (b)
			{
				_opponentsByOutpost = new Dictionary<string, HBF>();
			}
		}

		/// <summary>
		/// Outpost opponents are keyed by LevelId.ToString(). JA returns null for a missing key,
		/// and HA with a null hbf removes the entry.
		/// </summary>
		public HBF IA(LevelId levelId) 
			=> XUF.IA(levelId.ToString(), _opponentsByOutpost);

		[PUF]
		public HBF JA(LevelId levelId) 
			=> _opponentsByOutpost.TryGetValue(levelId.ToString(), out HBF hbf) ? hbf : null;

		public void HA(LevelId levelId, HBF hbf)
		{
			if (hbf == null)
			{
				_opponentsByOutpost.Remove(levelId.ToString());
			}
			else
			{
				_opponentsByOutpost[levelId.ToString()] = hbf;
			}
		}

		public OperationResult EA()
		{
			MDF mdf = CA();
			return mdf.AA(_game);
		}

		/// <summary>
		/// Costs are indexed by level minus one, so level 1 uses the first entry.
		/// </summary>
		public MDF CA()
		{
			int num = _game.VA.CA.Level;
			return _config.Battle.PvpRerollCosts[num - 1];
		}

		/// <summary>
		/// Moves _lastRaidOpponent back into RaidOpponent and clears the saved copy, after passing
		/// it to XUF.UA.
		/// </summary>
		public void GA()
		{
			XUF.UA(_lastRaidOpponent, "BattlingLogic.cs:64");
			this.RaidOpponent    = this._lastRaidOpponent;
			this._lastRaidOpponent = null;
		}

		public void YA(LVF a)
		{
			LevelId levelId = a.LevelId;
			// While onboarding is incomplete on province_1, QI is called on the current level
			// repeatedly until BA.IA accepts the requested level.
			if (!_game.PA.IA(TutorialType.Onboarding) && levelId.ProvinceId == "province_1")
			{
				while (!_game.BA.IA(levelId))
				{
					_game.QI(_game.BA.CurrentLevelId);
				}
			}
			XUF.GA(_game.BA.IA(levelId), "BattlingLogic.cs:80");
			LevelConfiguration rII = _config.Map.IA(levelId);
			// Energy is charged unless the FreeBattle modifier is active.
			if (!_game.PA.JA(GameLogicModifier.FreeBattle))
			{
				XUF.GA(_game.CF.AA() >= rII.EnergyCost, "BattlingLogic.cs:86");
				_game.MF(-rII.EnergyCost);
			}
			_game.MissionsState.WA(new BII());
			this.LastTeamIdUsed = a.TeamId;
			NamedDefinitions cZF = _game.HeroesState.DA(a.TeamId);
			Dictionary<string, FII> dictionary = _game.HeroesState.RF(a.TeamId);
			XUF.GA(BattleData == null, "BattlingLogic.cs:95");
			JBF modifiers = null;
			if (_game.PA.JA(GameLogicModifier.BattleGuaranteedHit))
			{
				modifiers = new JBF(new[] { GameLogicModifier.BattleGuaranteedHit });
			}
			// Each battle gets its own random source, seeded from the game's random stream.
			BattleData = new IBF(UUF.FA(_game.Random.EA()), a.ConfigHash, levelId, cZF, modifiers, dictionary);
		}

		public void SA(QVF q)
		{
			XUF.GA(_game.HF.AA() >= 1, "BattlingLogic.cs:112");
			_game.AI(-1);
			this._game.MissionsState.WA(new FJI());
			this.LastTeamIdUsed = q.TeamId;
			NamedDefinitions heroes = _game.HeroesState.DA(q.TeamId);
			Dictionary<string, FII> dictionary = _game.HeroesState.RF(q.TeamId);
			XUF.GA(BattleData == null, "BattlingLogic.cs:121");
			this.BattleData = new XBF(UUF.FA(_game.Random.EA()), q.ConfigHash, q.Z, q.InitialDamage, heroes, dictionary);
		}

		/// <summary>
		/// A negative trophy count is lifted back to zero, so -5 calls II(5). A reroll then charges
		/// the cost given by CA.
		/// </summary>
		public void WA(NVF a)
		{
			XUF.UA(_game.VA.DA(), "BattlingLogic.cs:134");
			if (_game.Trophies < 0)
			{
				_game.II(-_game.Trophies);
			}
			if (a.Reroll)
			{
				MDF mdf = CA();
				mdf.FA(_game);
			}
		}

		public void TA(ZVF a)
		{
			LevelId levelId = a.LevelId;
			if (levelId != null)
			{
				XUF.GA(_game.BA.IA(levelId), "BattlingLogic.cs:145");
				XUF.GA(_config.Map.IA(levelId).KA, "BattlingLogic.cs:146");
			}
			HBF hbf;
			// A null level means the raid opponent; otherwise the level must pass BA.IA and its
			// map config KA, and the opponent comes from the outpost dictionary.
			if (levelId == null)
			{
				hbf = RaidOpponent;
			}
			else
			{
				hbf = IA(levelId);
			}
			XUF.UA(hbf, "BattlingLogic.cs:150");
			XUF.GA(_game.RF.AA() >= 1, "BattlingLogic.cs:152");
			_game.KI(-1);
			this._game.MissionsState.WA(new KJI());
			this.LastTeamIdUsed = a.TeamId;
			NamedDefinitions heroes = _game.HeroesState.DA(a.TeamId);
			XUF.GA(BattleData == null, "BattlingLogic.cs:159");
			this.BattleData = new RBF(UUF.FA(_game.Random.EA()), a.ConfigHash, levelId, heroes, hbf);
		}

		public void UA(DVF a)
		{
			LevelId levelId = a.LevelId;
			QuestEntryConfig xIF = _config.Quests.KA(levelId);
			LevelConfiguration rII = xIF.Level;
			XUF.GA(_game.CF.AA() >= rII.EnergyCost, "BattlingLogic.cs:175");
			_game.MF(-rII.EnergyCost);
			this._game.MissionsState.WA(new EJI());
			this.LastTeamIdUsed = a.TeamId;
			NamedDefinitions heroes = _game.HeroesState.DA(a.TeamId);
			var heroLevels = _game.HeroesState.RF(a.TeamId);
			XUF.GA(BattleData == null, "BattlingLogic.cs:183");
			this.BattleData = new YBF(UUF.FA(_game.Random.EA()), a.ConfigHash, levelId, a.ActiveQuestLineId, heroes, heroLevels);
		}

		/// <summary>
		/// Dispatches on the battle type, and any other type throws CNF.
		/// </summary>
		public OperationResult OA(VVF a)
		{
			XUF.UA(BattleData, "BattlingLogic.cs:195");
			switch (BattleData.BattleType)
			{
				case BattleType.PvE:
					return ResolvePve(a);
				case BattleType.PvP:
					return ResolvePvp(a);
				case BattleType.Titan:
					return ResolveTitan(a);
				case BattleType.Quest:
					return ResolveQuest(a);
				default:
					throw new CNF("Unknown battle type" + BattleData.BattleType);
			}
		}

		private OperationResult ResolvePvp(VVF q)
		{
			RBF pvpData = (RBF)BattleData;
			// q.AA is simulated from q.KA and the player actions only if no result was supplied.
			if (q.AA == null)
			{
				XUF.UA(q.KA, "BattlingLogic.cs:215");
				q.AA = GBF.SC(pvpData, q.KA, q.PlayerActions, false);
			}
			MZF result = (MZF)q.AA;
			// On a win, an MA result clears that outpost opponent and calls RI, and any other win
			// clears RaidOpponent. On a loss without MA, RaidOpponent is saved for GA. A loss with
			// MA changes neither.
			if (result.Z)
			{
				if (result.MA)
				{
					_opponentsByOutpost.Remove(result.I.ToString());
					_game.RI(result.I);
				}
				else
				{
					RaidOpponent = null;
				}
			}
			else if (!result.MA)
			{
				_lastRaidOpponent = this.RaidOpponent;
				this.RaidOpponent   = null;
			}
			_game.MissionsState.WA(new AJI(result.Z, result.RA));
			_game.DI(BattleData, result);
			BattleData = null;
			return result.Z ? OperationResult.BattleVictory : OperationResult.BattleDefeat;
		}

		private OperationResult ResolvePve(VVF q)
		{
			if (q.AA == null)
			{
				XUF.UA(q.KA, "BattlingLogic.cs:251");
				q.AA = CBF.SC((IBF)BattleData, q.KA, q.PlayerActions, false);
			}
			BZF result = (BZF)q.AA;
			// Rewards are applied only on victory. The mission update, DI and ApplyPlayerActions
			// run either way, and DI sees BattleData before it is cleared.
			if (result.Z) 
			{
				_game.QI(result.I);
				_game.ZF(result.KA, false);
				_game.VF(result.AA, false);
				_game.BF(result.HA, false);
				_game.NF(result.GA);
				foreach (string itemId in result.SA)
				{
					_game.JI(itemId, 1);
				}
				foreach (string itemId2 in result.WA)
				{
					_game.HeroesState.VA(itemId2, null, false, true);
				}
				foreach (string heroId in result.TA)
				{
					_game.HeroesState.MA(heroId, true);
				}
			}
			// A null SA list counts as zero items.
			this._game.MissionsState.WA(new MII(result.Z, result.SA?.Count ?? 0, result.RA));
			_game.DI(BattleData, result);
			ApplyPlayerActions(q.PlayerActions);
			BattleData = null;
			return result.Z ? OperationResult.BattleVictory : OperationResult.BattleDefeat;
		}

		private OperationResult ResolveTitan(VVF q)
		{
			if (q.AA == null)
			{
				XUF.UA(q.KA, "BattlingLogic.cs:289");
				q.AA = LBF.SC((XBF)BattleData, q.KA, q.PlayerActions, false);
			}
			KVF result = (KVF)q.AA;
			this._game.MissionsState.WA(new IJI(result.PA));
			this._game.DI(BattleData, result);
			this.ApplyPlayerActions(q.PlayerActions);
			BattleData = null;
			return result.Z ? OperationResult.BattleVictory : OperationResult.BattleDefeat;
		}

		private OperationResult ResolveQuest(VVF q)
		{
			if (q.AA == null)
			{
				XUF.UA(q.KA, "BattlingLogic.cs:306");
				q.AA = SBF.SC((YBF)BattleData, q.KA, q.PlayerActions, false);
			}
			AVF result = (AVF)q.AA;
			if (result.Z) 
			{
				_game.QI(result.I);
				_game.ZF(result.KA, false);
				_game.VF(result.AA, false);
				_game.BF(result.HA, false);
				_game.NF(result.GA);
				_game.PF(result.VA);
				foreach (string itemId in result.SA)
				{
					_game.JI(itemId, 1);
				}
				foreach (string itemId2 in result.WA)
				{
					_game.HeroesState.VA(itemId2, null, false, true);
				}
			}
			_game.MissionsState.WA(new CJI(result.Z, result.SA?.Count ?? 0, result.RA));
			_game.DI(BattleData, result);
			ApplyPlayerActions(q.PlayerActions);
			
			// The quest entry update follows DI and ApplyPlayerActions and happens only on a win.
			if (result.Z)
			{
				_game.QuestsState.IA(result.ZA);
			}
			BattleData = null;
			return result.Z ? OperationResult.BattleVictory : OperationResult.BattleDefeat;
		}

		/// <summary>
		/// Each UseItem removes one item. Paid revives use an increasing index, so the first costs
		/// GetReviveHeroesPrice(0) and the second GetReviveHeroesPrice(1). With FreeBattleContinue,
		/// revives are free and the index does not advance.
		/// </summary>
		private void ApplyPlayerActions(IEnumerable<BattleActionState> a)
		{
			int num = 0;
			foreach (BattleActionState item in a)
			{
				switch (item.ActionType)
				{
				case BattleActionType.UseItem:
					_game.JI(((ZBF)item).ItemId, -1);
					_game.MissionsState.WA(new VII(1));
					break;
				case BattleActionType.ReviveHeroes:
					if (!_game.PA.JA(GameLogicModifier.FreeBattleContinue))
					{
						_game.PF(-_config.Shop.GetReviveHeroesPrice(num));
						num++;
					}
					break;
				}
			}
		}

		public void PA(PvpBattleResult report)
		{
			WatchtowerState      g = (WatchtowerState)_game.VA.DA();
			XUF.UA(g, "BattlingLogic.cs:364");
			// Gains are added directly, while losses go to the watchtower as positive amounts with
			// the server time. For example, IronDelta -40 becomes LI(Iron, 40, ServerTime).
			if (report.IronDelta >= 0)
			{
				_game.VF(report.IronDelta, false);
			}
			else
			{
				g.LI(ResourceType.Iron, -report.IronDelta, report.ServerTime);
			}
			if (report.FoodDelta >= 0)
			{
				_game.ZF(report.FoodDelta, false);
			}
			else
			{
				g.LI(ResourceType.Food, -report.FoodDelta, report.ServerTime);
			}
			// An attack report with KA set marks the matching earlier report, if QF finds one, as
			// revenged.
			if (!report.IsDefense && report.KA)
			{
				PvpBattleResult dEI = _game.QF.JA(report.I.Id);
				if (dEI != null)
				{
					dEI.Revenged = true;
				}
			}
			// The report is passed to QF.FA after the resources and the revenge flag have been
			// handled.
			_game.QF.FA(report);
		}

		[PUF]
		public void ZA()
		{
			this.BattleData = null;
		}
	}
}
