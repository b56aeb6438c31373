/*
 * Runs a turn-based match-three battle on a 7×5 board of elements against waves of enemies, and
 * reports each step to the view NA. The constructor builds the heroes, PI builds the enemy waves,
 * and ZI fills the board; these must run before CC or RC accept actions. A swap, item or special
 * feeds matched cells through explosions, troop attacks, dropping and cascades. The enemy turn
 * follows, and BE then advances the wave or ends the battle. The board, the IsMatched and
 * PendingSpecial flags on cells, and the combo and cascade counters are shared by these steps. All
 * random choices in this class are drawn from OA, and SC replays a list of actions against a fresh
 * state.
 */
namespace A {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using GameLogic.Battle;
	using GameLogic.Characters;
	using GameLogic.Characters.StatusEffects;
	using GameLogic.Map;
	using Support;

	public abstract class IVF {
		public static int IA;
		public static int JA;
		private static int reservedCounter;
		/// <summary>
		/// Single-character codes indexed by ElementType cast to int; ElementSymbol asserts the
		/// index is in range before reading.
		/// </summary>
		private static readonly char[] ElementSymbols = new char[] {
			'R',
			'G',
			'B',
			'Y',
			'P',
			'?'
		};
		/// <summary>
		/// Codes indexed by YVF.SpecialType cast to int, printed after each element's code in
		/// Describe.
		/// </summary>
		private static readonly char[] SpecialSymbols = new char[] {
			' ',
			'⁴',
			'⁵'
		};

		/// <summary>
		/// Columns x run 0..6 and rows y run 0..4. Each cell holds an element, a matched flag and a
		/// pending special, and whole cells are moved by SwapCells.
		/// </summary>
		private readonly LUF<BoardCell> board = new LUF<BoardCell>(7, 5);
		/// <summary>
		/// Pool that YI and SI draw element types from. Nothing in this class adds to it, so it
		/// must hold types before ZI runs; otherwise QE indexes an empty list and throws.
		/// </summary>
		protected readonly List<ElementType> UA = new List<ElementType>();
		public int XI {
			get { return this.XA.Count; }
		}
		/// <summary>
		/// Enemies of the current wave. CurrentWave starts at 1, so wave 1 is XA[0].
		/// </summary>
		public List<TVF> LI {
			get { return this.XA[(this.CurrentWave - 1)]; }
		}
		private List<UVF> heroes;
		public List<UVF> Heroes {
			get { return this.heroes; }
			private set {
				this.heroes = value;
			}
		}
		public Dictionary<string, FII> Items {
			get { return this.items; }
			protected set {
				this.items = value;
			}
		}
		/// <summary>
		/// Highest combo count reached during the battle, raised by UpdateMaxCombo.
		/// </summary>
		protected int CA;
		/// <summary>
		/// Matches counted within the current action. It is reset by a swap and by a board
		/// reshuffle, and set to 1 by a triggered special. It also scales troop damage in
		/// AttackWithTroops.
		/// </summary>
		private int comboCount;
		/// <summary>
		/// Number of ProcessMatches rounds in the current action, passed to the view with each
		/// round.
		/// </summary>
		private int cascadeCount;
		/// <summary>
		/// When true, RC and ProcessMatches make their diagnostic description calls.
		/// </summary>
		protected bool GA;
		/// <summary>
		/// Counts actions that returned Ok; Describe prints it as the action number.
		/// </summary>
		private int actionCount;
		public int QI {
			get { return this.turnCount; }
		}
		/// <summary>
		/// Enemy turns taken. On every third turn each enemy gets NI(OA) in EnemyTurn.
		/// </summary>
		private int turnCount;
		/// <summary>
		/// Last id handed out by TE; ids start at 1.
		/// </summary>
		private int lastEventId;
		/// <summary>
		/// The one random source used by this class, taken from the setup. Replays depend on the
		/// same sequence of draws.
		/// </summary>
		protected readonly UUF OA;
		/// <summary>
		/// One enemy list per wave. The constructor doesn't set it, so it must be assigned before
		/// LI, JC or BE are used; PI can produce the lists through its out parameter.
		/// </summary>
		protected List<List<TVF>> XA;
		/// <summary>
		/// Food reward summed by SE as enemies die.
		/// </summary>
		protected int LA;
		/// <summary>
		/// Iron reward summed by SE as enemies die.
		/// </summary>
		protected int QA;
		protected readonly XNF DA;
		protected readonly OVF NA;
		/// <summary>
		/// Per-mil scale applied to troop damage and enemy attack damage; 1000 leaves damage
		/// unchanged.
		/// </summary>
		public virtual int WI {
			get { return 1000; }
		}
		private readonly LevelId levelId;
		/// <summary>
		/// When true, PickTarget takes the candidate with the most current health instead of a
		/// random one.
		/// </summary>
		protected bool ZA;
		public LevelId DI {
			get { return this.levelId; }
		}
		private Dictionary<string, FII> items;
		private int currentWave;
		public int CurrentWave {
			get {
				return this.currentWave;
			}
			private set {
				this.currentWave = value;
			}
		}

		/// <summary>
		/// Builds one hero for each hero definition, paired by index with the troop definition at
		/// the same index. TroopDefinitions therefore needs at least as many entries as
		/// HeroDefinitions.
		/// </summary>
		protected IVF(OVF view, BattleState setup, XNF config) {
			this.DA = config;
			this.NA = view;
			this.OA = setup.Random.RA();
			this.levelId = setup.CA;
			int heroCount = setup.OwnTeam.HeroDefinitions.Count;
			this.Heroes = new List<UVF>(heroCount);
			for (int index = 0; index < heroCount; index++) {
				TroopState troopDefinition = setup.OwnTeam.TroopDefinitions[index];
				TroopInformation troop = new TroopInformation(
					this.DA.Battle.Troops[troopDefinition.Id], troopDefinition,
					config.TroopLevelUp);
				HeroDefinition heroDefinition = setup.OwnTeam.HeroDefinitions[index];
				HeroConfig heroConfig = this.DA.Battle.Heroes[heroDefinition.Id];
				JMF special = this.DA.Battle.CharacterSpecials[heroConfig.SpecialId];
				UVF hero = new UVF(
					heroConfig, heroDefinition, this.DA.Battle, this.DA.CharacterLevelUp, troop, special, index);
				this.Heroes.Add(hero);
			}
			this.CurrentWave = 1;
		}

		/// <summary>
		/// Returns new FII objects holding each source item's config and amount, so UseItem's
		/// decrements don't touch the source objects. Entries without a config first get
		/// AA(DA.Inventory) called on the source item.
		/// </summary>
		protected Dictionary<string, FII> NI(Dictionary<string, FII> source) {
			Dictionary<string, FII> copy = new Dictionary<string, FII>();
			foreach (KeyValuePair<string, FII> entry in source) {
				FII item = entry.Value;
				if (item.Config == null) {
					item.AA(this.DA.Inventory);
				}
				FII clone = new FII(item.Config, item.Amount);
				copy[entry.Key] = clone;
			}
			return copy;
		}

		/// <summary>
		/// Builds NumberOfWaves waves in which the last is the boss wave. Returns every enemy in
		/// one flat list and the per-wave lists through the out parameter.
		/// </summary>
		protected List<TVF> PI(
			LevelConfiguration level, bool limitRows, out List<List<TVF>> waves) {
			List<TVF> allEnemies = new List<TVF>();
			int waveCount = level.NumberOfWaves;
			waves = new List<List<TVF>>(waveCount);
			for (int waveIndex = 0; waveIndex < waveCount; waveIndex++) {
				bool isBossWave = waveIndex == waveCount - 1;
				// Common waves pick a random formation from CommonFormationIds; the boss wave
				// always uses BossFormationId.
				VBF formation = this.DA.Battle.WaveFormations[
					isBossWave ? level.BossFormationId : this.QE(level.CommonFormationIds)];
				int enemyCount = formation.EnemyPositions.Count;
				List<TVF> waveEnemies = new List<TVF>(enemyCount);
				// Row limiting applies only to common waves; the boss wave always gets up to four
				// rows.
				List<int> rows = this.VI(enemyCount, limitRows && !isBossWave);
				// Counts earlier appearances of each enemy id within this wave. The zero-based
				// repeat count goes to enemyConfig.CA to choose that copy's special.
				Dictionary<string, int> occurrences = new Dictionary<string, int>();
				for (int positionIndex = 0; positionIndex < enemyCount; positionIndex++) {
					BBF enemyPosition = formation.EnemyPositions[positionIndex];
					HMF definition;
					if (isBossWave) {
						definition = level.BossEnemyDefinitions[enemyPosition.EnemyIndex];
						// A boss definition with no positive level takes the common level. This
						// writes into the level's own definition object.
						if(definition.Level <= 0) {
							definition.Level = level.CommonEnemiesLevel;
						}
					} else {
						string enemyId;
						// Positions flagged Z draw a random common enemy whose SizeInColumns
						// equals the slot's; if none matches, QE gets an empty list and throws.
						if (enemyPosition.Z) {
							List<string> candidates = new List<string>();
							foreach (string candidateId in level.CommonEnemyIds) {
								int size = this.DA.Battle.Enemies[candidateId].SizeInColumns;
								if (size == enemyPosition.SizeInColumns) {
									candidates.Add(candidateId);
								}
							}
							enemyId = this.QE(candidates);
						} else {
							enemyId = level.CommonEnemyIds[enemyPosition.EnemyIndex];
						}
						int enemyLevel = level.CommonEnemiesLevel;
						// With a deviation of 2, EA(5) returns 0..4 and minus 2 gives an offset of
						// -2..+2, so level 10 becomes 8..12. The result is floored at 1.
						if (level.CommonEnemiesLevelDeviation > 0) {
							enemyLevel = Math.Max(
								1,
								enemyLevel + this.OA.EA(level.CommonEnemiesLevelDeviation * 2 + 1) -
								level.CommonEnemiesLevelDeviation);
						}
						definition = new HMF {
							Id = enemyId,
							Level = enemyLevel,
							AscensionLevel = 1,
							SpecialLevel = 1
						};
					}
					RMF enemyConfig = this.DA.Battle.Enemies[definition.Id];
					int occurrence;
					if (!occurrences.TryGetValue(enemyConfig.Id, out occurrence)) {
						occurrence = 0;
					}
					occurrences[enemyConfig.Id] = occurrence + 1;
					JMF special = enemyConfig.CA(occurrence);
					int row = rows[positionIndex];
					// Enemies that aren't common sit one row further than the row VI assigned.
					if (enemyConfig.Type != EnemyType.Common) {
						row += 1;
					}
					TVF enemy = new TVF(
						enemyConfig,
						definition,
						this.DA.Battle,
						this.DA.CharacterLevelUp,
						enemyPosition,
						special,
						row,
						null,
						positionIndex,
						this.TI(level));
					waveEnemies.Add(enemy);
					allEnemies.Add(enemy);
				}
				waves.Add(waveEnemies);
			}
			return allEnemies;
		}
		/// <summary>
		/// Per-mil attack multiplier handed to every enemy of the level; subclasses may override
		/// it.
		/// </summary>
		protected virtual int TI(LevelConfiguration level) {
			return level.EnemyAttackMultiplierPerMil;
		}
		/// <summary>
		/// Fills the board row by row, y from 0, so YI only inspects cells already set. It then
		/// shows the wave and board, reshuffles until a move exists, removes dead enemies and lets
		/// BE advance or end the battle.
		/// </summary>
		public void ZI() {
			List<YVF> elements = new List<YVF>();
			List<NUF> positions = new List<NUF>();
			for (int y = 0; y < 5; y++) {
				for (int x = 0; x < 7; x++) {
					ElementType type = this.YI(x, y);
					YVF element = new YVF(type, YVF.SpecialType.None);
					this.board.KA(x, y, new BoardCell(element));
					elements.Add(element);
					positions.Add(new NUF(x, y));
				}
			}
			this.NA.YKF(this.LI);
			this.NA.SKF(elements, positions);
			this.EnsureMovesAvailable();
			this.SE();
			this.BE();
		}
		/// <summary>
		/// Removes the type that would complete three in a row with the two cells below or the two
		/// cells to the left. For example, if (x,0) and (x,1) are both the same type, that type is
		/// excluded at (x,2), so the initial board starts without ready matches.
		/// </summary>
		protected virtual ElementType YI(int x, int y) {
			List<ElementType> candidates = new List<ElementType>(this.UA);
			if (y >= 2 && this.board.Z(x, y - 2).Element.I == this.board.Z(x, y - 1).Element.I) {
				candidates.Remove(this.board.Z(x, y - 1).Element.I);
			}
			if (x >= 2 && this.board.Z(x - 2, y).Element.I == this.board.Z(x - 1, y).Element.I) {
				candidates.Remove(this.board.Z(x - 1, y).Element.I);
			}
			return this.QE(candidates);
		}
		protected virtual ElementType SI() {
			return this.QE(this.UA);
		}
		/// <summary>
		/// The first rowLimit enemies get rows 1..rowLimit in order and later ones get a random row
		/// in that range; then count/2 swaps shuffle them. TakeRandom removes the indices it
		/// returns, so each position takes part in at most one swap. Example: count 5 without the
		/// limit gives rows 1,2,3,4,r with r in 1..4, then two swaps.
		/// </summary>
		protected List<int> VI(int count, bool limitRows = false) {
			List<int> rows = new List<int>(count);
			List<int> indices = new List<int>(count);
			int rowLimit = limitRows ? 3 : 4;
			for (int index = 0; index < count; index++) {
				int row;
				if (index < rowLimit) {
					row = index;
				} else {
					row = this.OA.EA(rowLimit);
				}
				int value = row + 1;
				rows.Add(value);
				indices.Add(index);
			}
			for (int swap = 0; swap < count / 2; swap++) {
				int first = this.TakeRandom(indices);
				int second = this.TakeRandom(indices);
				int temp = rows[second];
				rows[second] = rows[first];
				rows[first] = temp;
			}
			return rows;
		}
		/// <summary>
		/// The second FindMatch skips cells the first one marked IsMatched, so an overlapping line
		/// is not counted twice. Each match puts its pending special on the swapped cell. With no
		/// match the cells are swapped back, the view is told to reverse the swap, and the result
		/// is UselessAction.
		/// </summary>
		private BattleActionResultCode SwitchElements(NUF first, NUF second) {
			this.SwapCells(first, second);
			this.NA.WKF(first, second, false);
			List<JVF> matches = new List<JVF>();
			this.comboCount = 0;
			this.cascadeCount = 0;
			List<NUF> firstMatch = this.FindMatch(first);
			int firstLength = firstMatch.Count;
			if (firstLength > 0) {
				this.HI(first, firstLength);
				matches.Add(new JVF(firstMatch, 0));
				this.comboCount++;
			}
			List<NUF> secondMatch = this.FindMatch(second);
			int secondLength = secondMatch.Count;
			if (secondLength > 0) {
				this.HI(second, secondLength);
				matches.Add(new JVF(secondMatch, 0));
				this.comboCount++;
			}
			this.UpdateMaxCombo();
			bool matched = matches.Count > 0;
			if (matched) {
				this.AddSpecialExplosions(matches);
				this.ResolveTurn(matches);
			} else {
				this.SwapCells(first, second);
				this.NA.WKF(first, second, true);
				this.BE();
			}
			return matched ? BattleActionResultCode.Ok : BattleActionResultCode.UselessAction;
		}
		private void UpdateMaxCombo() {
			this.CA = Math.Max(this.comboCount, this.CA);
		}
		/// <summary>
		/// Hero turn effects run only while the battle continues, and enemy turn effects only while
		/// a hero lives. Dead enemies are removed and BE runs last, after both sides have acted.
		/// </summary>
		private void ResolveTurn(List<JVF> matches) {
			this.ProcessMatches(matches);
			this.EnsureMovesAvailable();
			if (this.JC()) {
				this.ApplyTurnEffects<UVF>(this.Heroes);
			}
			this.EnemyTurn();
			if (this.AC()) {
				this.ApplyTurnEffects<TVF>(this.LI);
			}
			this.SE();
			this.BE();
		}
		/// <summary>
		/// A line of 5 or more marks Match5 and a line of 4 marks Match4. The special appears only
		/// when DropElements turns the pending mark into a new element.
		/// </summary>
		protected virtual void HI(NUF position, int matchLength) {
			if (matchLength >= 5) {
				this.board.Z(position).PendingSpecial = YVF.SpecialType.Match5;
			} else if (matchLength >= 4) {
				this.board.Z(position).PendingSpecial = YVF.SpecialType.Match4;
			}
		}
		/// <summary>
		/// Cascade matches have no swapped cell, so a random cell of the match receives the pending
		/// special.
		/// </summary>
		protected virtual void GI(List<NUF> positions, int matchLength) {
			this.HI(this.QE(positions), matchLength);
		}
		private static char ElementSymbol(ElementType type) {
			int index = (int) type;
			XUF.GA(index < ElementSymbols.Length, "BattleState.cs:368");
			return ElementSymbols[index];
		}
		private static char SpecialSymbol(YVF.SpecialType type) {
			int index = (int) type;
			XUF.GA(index < SpecialSymbols.Length, "BattleState.cs:375");
			return SpecialSymbols[index];
		}
		public void IJ(BattleActionState action = null, bool includeDetails = true) {
		}
		public string JJ(BattleActionState action = null, bool includeDetails = true) {
			return this.Describe(action, includeDetails);
		}
		/// <summary>
		/// Prints rows from y = 4 down to 0, with each cell as its element code followed by its
		/// special code. The two cells of a switch action are wrapped in brackets. Details add the
		/// random state, heroes and current-wave enemies.
		/// </summary>
		private string Describe(BattleActionState action, bool includeDetails) {
			StringBuilder builder = new StringBuilder();
			builder.AppendLine("Action #" + this.actionCount + ": " + action);
			if (includeDetails) {
				builder.AppendLine("Random state:" + this.OA);
				builder.AppendLine("Board:");
			}
			for (int y = 4; y >= 0; y--) {
				for (int x = 0; x < 7; x++) {
					YVF element = this.board.Z(x, y).Element;
					bool highlighted = false;
					if (action != null && action.ActionType == BattleActionType.SwitchElements) {
						OBF switchAction = (OBF) action;
						if (switchAction.X1 == x && switchAction.Y1 == y || switchAction.X2 == x && switchAction.Y2 == y) {
							highlighted = true;
						}
					}
					builder.Append(" ");
					builder.Append(highlighted ? "[" : " ");
					builder.Append(IVF.ElementSymbol(element.I));
					builder.Append(IVF.SpecialSymbol(element.Z).ToString());
					builder.Append(highlighted ? "]" : " ");
				}
				builder.AppendLine();
			}
			if (includeDetails) {
				builder.AppendLine("Heroes:");
				foreach (UVF hero in this.Heroes) {
					builder.AppendLine(hero.ToString());
				}
				builder.AppendLine("Enemies (wave " + this.CurrentWave + "):");
				foreach (TVF enemy in this.LI) {
					builder.AppendLine(enemy.ToString());
				}
			}
			return builder.ToString();
		}
		/// <summary>
		/// When the hero isn't ready (YF false), the reason is reported in order: GF false gives
		/// DeadHeroUsed, mana below maximum gives NotEnoughMana, and anything else gives
		/// NoSpecialPower. A special with no health effect gets an empty target list, and its buffs
		/// and extras are targeted inside ApplySpecial.
		/// </summary>
		private BattleActionResultCode UseHeroSpecial(int heroIndex, int targetIndex, bool targetIsEnemy) {
			UVF hero = this.Heroes[heroIndex];
			if (!hero.YF) {
				if (!hero.GF) {
					return BattleActionResultCode.DeadHeroUsed;
				}
				if (hero.CurrentMana < hero.MaxMana) {
					return BattleActionResultCode.NotEnoughMana;
				}
				return BattleActionResultCode.NoSpecialPower;
			}
			List<RVF> targets = hero.Special.CA == HealthEffectType.None ? 
				new List<RVF>() : 
				this.GetTargets(
					hero.Special.EA, targetIsEnemy, targetIndex, hero.Special.JA,
					hero.Special.HA, hero.Special.CA, true);
			List<TBF> effects = this.ApplySpecial(hero, targets, targetIsEnemy, targetIndex);
			this.NA.DKF(hero, effects);
			this.SE();
			this.BE();
			return BattleActionResultCode.Ok;
		}
		/// <summary>
		/// Works in four stages: the status buff WA on its own targets, the health effect on the
		/// given targets, the extra effects Z, and finally the caster's KI entry. All results are
		/// gathered into one effect list for the view.
		/// </summary>
		private List<TBF> ApplySpecial(RVF caster, List<RVF> targets, bool targetIsEnemy, int targetIndex) {
			List<TBF> effects = new List<TBF>(targets.Count);
			if (caster.Special.WA != BuffType.None) {
				// A buff that reaches both sides cannot also have a target type, so that
				// configuration is only logged and the buff stage is skipped.
				if (caster.Special.TA == SideAffectedType.Both && 
					caster.Special.UA != TargetType.None) {
					UnityEngine.Debug.LogError(
						"Unsupported special configuration:" + caster.Special.IA);
				} else {
					// A buff aimed at the heroes' side is centred on the caster itself, by its own
					// index and side, rather than on the chosen target.
					int statusTargetIndex = caster.Special.TA == SideAffectedType.Heroes ? 
						caster.Index : targetIndex;
					bool statusTargetIsEnemy = caster.Special.TA == SideAffectedType.Heroes ? 
						caster.MA : targetIsEnemy;
					SideAffectedType statusSide = caster.MA ? 
						CMF.I(caster.Special.TA) : caster.Special.TA;
					List<RVF> statusTargets = this.GetTargets(
						caster.Special.UA, statusTargetIsEnemy, statusTargetIndex, statusSide, caster.Special.HA,
						HealthEffectType.None, true);
					for (int i = 0; i < statusTargets.Count; i++) {
						RVF statusTarget = statusTargets[i];
						TBF tbf = statusTarget.II(TE(), caster.Special.WA);
						if (tbf != null) {
							effects.Add(tbf);
						}
					}
				}
			}
			// True only for a damaging special that misses. The roll uses the caster's UF as
			// accuracy against zero evasion, and every target then gets TBF.NA instead of the
			// special's effect.
			bool isHealDamage = caster.Special.CA == HealthEffectType.Damage && 
				this.IsMissed(caster.UF, 0);
			for (int i = 0; i < targets.Count; i++) {
				RVF target = targets[i];
				effects.Add(!isHealDamage ? 
					caster.AI(target, target.Index == targetIndex, this.DA.Battle, this) : 
					TBF.NA(target));
			}
			if (caster.Special.Z != null) {
				// As with the buff stage, extras that reach both sides with a target type are only
				// logged and skipped.
				if (caster.Special.OA == SideAffectedType.Both && 
					caster.Special.XA != TargetType.None) {
					UnityEngine.Debug.LogError(
						"Unsupported special configuration:" + caster.Special.IA);
				} else {
					int extraTargetIndex = caster.Special.OA == SideAffectedType.Heroes ? 
						caster.Index : targetIndex;
					bool extraTargetIsEnemy = caster.Special.OA == SideAffectedType.Heroes ? 
						caster.MA : targetIsEnemy;
					SideAffectedType extraSide = caster.MA ? 
						CMF.I(caster.Special.OA) : caster.Special.OA;
					List<RVF> extraTargets = this.GetTargets(
						caster.Special.XA, extraTargetIsEnemy, extraTargetIndex, extraSide, caster.Special.HA,
						 HealthEffectType.None, true);
					for (int i = 0; i < extraTargets.Count; i++) {
						RVF extraTarget = extraTargets[i];
						List<TBF> extraEffects = caster.FI(
							extraTarget, this, extraTarget.Index == targetIndex);
						for (int j = 0; j < extraEffects.Count; j++) {
							TBF extraEffect = extraEffects[j];
							effects.Add(extraEffect);
						}
					}
				}
			}
			// The miss flag and the missed-special mana per mil go to the caster's KI, whose
			// effect is always appended last.
			effects.Add(caster.KI(
				isHealDamage, this.DA.Battle.ConsumedManaPerMissedSpecialPerMil,
				this));
			return effects;
		}
		/// <summary>
		/// Returns false without acting when the enemy isn't ready or no main target exists. After
		/// a successful cast it calls QI(1) on the enemy and reports the effects.
		/// </summary>
		protected virtual bool EI(TVF enemy) {
			if (!enemy.YF) {
				return false;
			}
			RVF mainTarget;
			List<RVF> targets = this.ChooseEnemySpecialTargets(out mainTarget, enemy, true);
			if (mainTarget == null) {
				return false;
			}
			List<TBF> effects = this.ApplySpecial(
				enemy, targets, mainTarget.MA, mainTarget.Index);
			enemy.QI(1);
			this.NA.NKF(enemy, effects);
			return true;
		}
		/// <summary>
		/// An index of -1 yields no targets, and Single yields only the indexed character. Other
		/// types take every YJ candidate, and NearToTarget keeps only those the indexed target's AF
		/// accepts.
		/// </summary>
		private List<RVF> GetTargets(TargetType targetType, bool targetIsEnemy, int targetIndex,
			SideAffectedType side, ElementType element, HealthEffectType healthEffect,
			bool checkState) {
			if (targetIndex == -1) {
				return new List<RVF>();
			}
			RVF target = targetIsEnemy ? (RVF)this.LI[targetIndex] : (RVF)this.Heroes[targetIndex];
			if (targetType == TargetType.Single) {
				return new List<RVF> { target };
			}
			List<RVF> candidates = this.YJ(side, element, healthEffect, checkState);
			if (targetType == TargetType.NearToTarget) {
				for (int i = candidates.Count - 1; i >= 0; i--) {
					RVF candidate = candidates[i];
					if (!target.AF(candidate)) {
						candidates.RemoveAt(i);
					}
				}
			}
			return candidates;
		}
		/// <summary>
		/// The main target is the enemy itself when the side resolves to Enemies, and otherwise
		/// PickTarget chooses one. A special with no health effect returns an empty list while
		/// still setting the main target, so EI can still apply its buffs and extras.
		/// </summary>
		private List<RVF> ChooseEnemySpecialTargets(out RVF mainTarget, TVF enemy, bool checkState) {
			SideAffectedType side = CMF.I(enemy.Special.JA);
			HealthEffectType healthEffect = enemy.Special.CA;
			List<RVF> candidates = this.YJ(
				side, enemy.Special.HA, healthEffect, checkState);
			if (candidates.Count <= 0) {
				mainTarget = null;
				return new List<RVF>();
			}
			mainTarget = side == SideAffectedType.Enemies ? 
				(RVF)enemy : this.PickTarget(candidates);
			if (healthEffect == HealthEffectType.None) {
				return new List<RVF>();
			}
			switch (enemy.Special.EA) {
			case TargetType.Single:
				return new List<RVF> { mainTarget };
			case TargetType.NearToTarget:
				for (int i = candidates.Count - 1; i >= 0; i--) {
					RVF candidate = candidates[i];
					if (!mainTarget.AF(candidate)) {
						candidates.Remove(candidate);
					}
				}
				break;
			}
			return candidates;
		}
		/// <summary>
		/// Heroes come before enemies in the result, each filtered by JI against element, health
		/// effect and state.
		/// </summary>
		public List<RVF> YJ(SideAffectedType side, ElementType element, HealthEffectType healthEffect,
			bool checkState) {
			List<RVF> result = new List<RVF>();
			if (side == SideAffectedType.Heroes || side == SideAffectedType.Both) {
				for (int i = 0; i < this.Heroes.Count; i++) {
					UVF hero = this.Heroes[i];
					if (hero.JI(element, healthEffect, checkState)) {
						result.Add(hero);
					}
				}
			}
			if (side == SideAffectedType.Enemies || side == SideAffectedType.Both) {
				for (int i = 0; i < this.LI.Count; i++) {
					TVF enemy = this.LI[i];
					if (enemy.JI(element, healthEffect, checkState)) {
						result.Add(enemy);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// One item is consumed as soon as it is found and has stock, before targets are resolved.
		/// </summary>
		private BattleActionResultCode UseItem(string itemId, int targetIndex, bool targetIsEnemy) {
			FII fii;
			if (!this.Items.TryGetValue(itemId, out fii)) {
				return BattleActionResultCode.UnknownItem;
			}
			if (fii.Amount < 1) {
				return BattleActionResultCode.NotEnoughItems;
			}
			fii.Amount--;
			BattleItemConfig bfi = (BattleItemConfig) XUF.IA<ItemConfig, string>(itemId, this.DA.Inventory.Items);
			List<RVF> list = this.GetTargets(
				bfi.TypeOfTarget, targetIsEnemy, targetIndex, bfi.SideAffected,
				bfi.TargetElement, bfi.HealthEffect, bfi.FA);
			List<TBF> list2 = new List<TBF>(list.Count);
			for (int i = 0; i < list.Count; i++) {
				RVF rvf = list[i];
				if (bfi.TargetElement != ElementType.All && 
					rvf.HF != bfi.TargetElement) {
					throw new CNF(
						"Trying to use item " + bfi.Id + 
						" with target element " + bfi.TargetElement + 
						" on character " + rvf.IF + " with element" + rvf.HF);
				}
				List<StatusEffectType> list3 = rvf.VF(bfi.BuffToRemove);
				int hp = bfi.HealthPoints;
				// Neighbours of the chosen target get half the item's health value, floored at 1:
				// 50 becomes 25, and 1 stays 1.
				if (bfi.TypeOfTarget == TargetType.NearToTarget && 
					rvf.Index != targetIndex) {
					hp = Math.Max(1, hp / 2);
				}
				HealthEffectType healthEffect = bfi.HealthEffect;
				List<TBF> healthDamageSideEffects = new List<TBF>();
				switch (healthEffect) {
				case HealthEffectType.Heal:
				case HealthEffectType.Revival:
					hp = rvf.NF(hp);
					break;
				// Item damage first goes through XJ, so a soul-connected target shares it, and the
				// target takes only the returned share.
				case HealthEffectType.Damage:
					hp = this.XJ(rvf, hp, healthDamageSideEffects);
					rvf.FF(hp, true, false);
					break;
				}
				bool attackTurnsReset = false;
				UniqueEffectType uniqueEffect = bfi.UniqueEffect;
				// Attack-turn reset applies only to enemies, that is characters with MA set.
				if (uniqueEffect == UniqueEffectType.ResetAttackTurns) {
					if (rvf.MA) {
						((TVF) rvf).QI(3);
						attackTurnsReset = true;
					}
				}
				// Mana is MaxMana times ManaRestoredPerMil over 1000; for example 200 max mana at
				// 250 per mil gives 50 before PF.
				int mana = rvf.MaxMana * bfi.ManaRestoredPerMil / 1000;
				mana = rvf.PF(mana);
				for (int j = 0; j < bfi.StatusEffects.Count; j++) {
					string id = bfi.StatusEffects[j];
					OAI statusEffectConfig = this.DA.Battle.StatusEffects[id];
					rvf.MF(statusEffectConfig.Z(1, bfi.HealthPoints, bfi.StatusEffectTurns));
					list2.Add(new TBF(TE(), rvf, HealthEffectType.None, 0, 0, false) {
						TA = id
					});
				}
				list2.Add(new TBF(TE(), rvf, healthEffect, hp, mana, false) {
					UA = attackTurnsReset,
					WA = list3,
					CA = healthDamageSideEffects
				});
			}
			this.NA.QKF(itemId, fii.Amount, list2);
			// A reshuffle item resets the counters and resolves any matches the shuffle creates,
			// so troop attacks can follow from it.
			if (bfi.UniqueEffect == UniqueEffectType.ReshuffleBoard) {
				this.cascadeCount = 0;
				this.comboCount = 0;
				this.ShuffleBoard();
				this.ResolveCascades();
			}
			this.SE();
			this.BE();
			return BattleActionResultCode.Ok;
		}

		/// <summary>
		/// Collects every character's turn effects into two lists and sends them to the view in one
		/// call.
		/// </summary>
		private void ApplyTurnEffects<TCharacter>(IEnumerable<TCharacter> characters) where TCharacter : RVF {
			List<TBF> list = new List<TBF>();
			List<UBF> list2 = new List<UBF>();
			foreach (TCharacter current in characters) {
				current.BF(list, list2, this);
			}
			this.NA.PKF(list, list2);
		}
		/// <summary>
		/// Attacks with one troop per matched cell, reading element types from the board. It
		/// therefore has to run before DropElements replaces the cells.
		/// </summary>
		private void AttackWithTroops(IEnumerable<JVF> matches) {
			List<NUF> list = new List<NUF>();
			foreach (JVF current in matches) {
				list.AddRange(current.I);
			}
			// Sorts cells by row and then by column, both descending, so the highest row's
			// rightmost cell attacks first.
			list.Sort(delegate(NUF pos, NUF tPos) {
				int result;
				if (pos.Z != tPos.Z) {
					result = tPos.Z - pos.Z;
				} else {
					result = tPos.I - pos.I;
				}
				return result;
			});
			List<DBF> list2 = new List<DBF>(list.Count);
			// Bonus per mil grows with each combo past the first; a combo of 3 with an increment
			// of 100 gives +200, and a single match gives 0.
			int comboMultiplier = this.DA.Battle.TroopBaseDamageMultiplierIncrementPerComboPerMil * (this.comboCount - 1);
			for (int i = 0; i < list.Count; i++) {
				NUF position = list[i];
				ElementType type = this.board.Z(position).Element.I;
				List<RVF> list3 = this.GetHeroesOfElement(type);
				bool noHero = list3.Count == 0;
				RVF rvf = noHero ? null : this.QE<RVF>(list3);
				// A random hero of the cell's element supplies the troop and attack. With no such
				// hero, a level-1 default troop attacks with zero hero attack.
				TroopInformation troop = noHero ? this.CreateDefaultTroop(type) : rvf.Troop;
				List<TVF> list4 = this.GetFrontEnemies(position);
				int count = list4.Count;
				// A column with no enemy sends the troop to the end of the field, which grants
				// mana to heroes of that element.
				if (count == 0) {
					int manaGainedByTroopsOutOfBattle = this.DA.Battle.ManaPerTroopReachingEndOfTheField;
					List<TBF> list5 = this.GainMana(type, manaGainedByTroopsOutOfBattle);
					list2.Add(DBF.RA(position, troop, list5));
				} else {
					int list3Attack = this.SumAttack(list3);
					// Critical is rolled once per cell and shared by all front enemies hit from
					// that cell.
					bool critical = !noHero && this.OA.CA(rvf.XF);
					DBF dBF = new DBF(position, troop);
					list2.Add(dBF);
					for (int j = 0; j < list4.Count; j++) {
						TVF tVF = list4[j];
						bool strong = SVF.Z(type, tVF.HF);
						bool weak = !strong && SVF.I(type, tVF.HF);
						bool weakPoint = tVF.DI(position.I);
						// Damage and mana are split evenly among the front enemies, with damage
						// floored at MinimumDamage; two enemies each take half.
						int damage = Math.Max(
							this.DA.Battle.MinimumDamage,
							this.LJ(
								list3Attack, tVF.TF(false, type), critical,
								strong, weak, true, weakPoint, comboMultiplier) / count);
						// Without a hero the troop's accuracy is 1000, so only the enemy's evasion
						// can make it miss.
						int unitHealthPercentage = noHero ? 1000 : rvf.UF;
						bool missed = this.IsMissed(unitHealthPercentage, tVF.OF);
						bool deflected = false;
						int mana = missed ? 0 : this.DA.Battle.ManaPerTroopAttack / count;
						int knockback = 0;
						List<TBF> list5 = new List<TBF>();
						List<TBF> list6 = new List<TBF>();
						if (!missed) {
							damage = this.XJ(tVF, damage, list6);
							if (!noHero) {
								deflected = this.OJ(tVF, list3, damage, list6);
							}
							damage = damage * this.WI / 1000;
							tVF.FF(damage, true, weakPoint);
							// A weak-point hit causes no knockback.
							if (!weakPoint) {
								knockback = tVF.VI(this.DA.Battle, this.comboCount);
							}
							list5 = this.GainMana(type, mana);
						}
						dBF.EA(new NBF(
							TE(), tVF, damage, critical || weakPoint, strong, weak, missed, noHero, tVF.OI, 
							list5) {
							FA = knockback, 
							CA = list6, 
							EA = deflected
						});
					}
				}
			}
			this.NA.UKF(list2);
		}
		/// <summary>
		/// Uses the element-to-troop mapping in the battle config.
		/// </summary>
		private TroopInformation CreateDefaultTroop(ElementType type) {
			string id = this.DA.Battle.Z[type];
			TroopState definition = new TroopState {
				Id = id,
				Level = 1
			};
			return new TroopInformation(
				this.DA.Battle.Troops[id], definition, this.DA.TroopLevelUp);
		}
		/// <summary>
		/// Reflects damage times the deflection effect's MA over 1000, capped at the target's
		/// current health, and splits it among living attackers with a floor of MinimumDamage.
		/// Example: damage 200 at MA 500 reflects 100, so two attackers take 50 each. The target's
		/// own damage is not reduced here.
		/// </summary>
		public bool OJ(RVF target, IEnumerable<RVF> attackers, int damage, List<TBF> effects) {
			DamageDeflectionSEI qKI = target.QF<DamageDeflectionSEI>(
				StatusEffectType.DamageDeflection);
			if (qKI == null) {
				return false;
			}
			List<RVF> list = new List<RVF>();
			foreach (RVF item in attackers) {
				if (item.GF) {
					list.Add(item);
				}
			}
			int count = list.Count;
			if (count == 0) {
				return false;
			}
			int val = Math.Min(
				target.CurrentHealth, damage * qKI.MA / 1000);
			int num = Math.Max(this.DA.Battle.MinimumDamage, val / count);
			for (int j = 0; j < list.Count; j++) {
				RVF rVF = list[j];
				rVF.FF(num, true, false);
				effects.Add(new TBF(TE(), rVF, HealthEffectType.Damage, num, 0, false));
			}
			return true;
		}
		/// <summary>
		/// For a soul-connected target, the damage is split equally across its living side, target
		/// included. Each other member takes its share now, and the share is returned for the
		/// caller to apply to the target. Example: 300 damage over 3 members gives 100 each.
		/// </summary>
		public int XJ(RVF target, int damage, List<TBF> effects) {
			if (!target.LF(StatusEffectType.SoulConnection)) {
				return damage;
			}
			List<RVF> list = new List<RVF>();
			if (target.MA) {
				for (int i = 0; i < this.LI.Count; i++) {
					TVF tVF = this.LI[i];
					if (!tVF.IsRemovedFromBattle) {
						list.Add(tVF);
					}
				}
			} else {
				for (int j = 0; j < this.Heroes.Count; j++) {
					UVF uVF = this.Heroes[j];
					if (uVF.GF) {
						list.Add(uVF);
					}
				}
			}
			int count = list.Count;
			if (count <= 0) {
				return damage;
			}
			int num = Math.Max(this.DA.Battle.MinimumDamage, damage / count);
			for (int k = 0; k < list.Count; k++) {
				RVF rVF = list[k];
				if (rVF.Index != target.Index) {
					rVF.FF(num, true, false);
					effects.Add(new TBF(TE(), rVF, HealthEffectType.Damage, num, 0, false));
				}
			}
			return num;
		}
		/// <summary>
		/// Enemy attacks on heroes use the plain formula, with no element, troop or weak-point
		/// modifiers.
		/// </summary>
		protected virtual int CI(TVF enemy, RVF target, bool critical) {
			return this.LJ(
				enemy.WF(false, 0), target.TF(false, enemy.HF), critical, false, false, false, false, 0);
		}
		/// <summary>
		/// Base damage is max(1, (attack·A − defense·D)/1000) + attack·S/defense. Bonuses are all
		/// taken from that base, so they add rather than compound. Example: base 75 with a critical
		/// increment of 500 gives 112; a variance of 100 per mil gives ±11, so the result is
		/// 101..123, floored at MinimumDamage.
		/// </summary>
		public int LJ(int attack, int defense, bool critical, bool strongElement, bool weakElement,
			bool byTroop, bool weakPointHit, int damageMultiplierPerMil = 0) {
			int val = Math.Max(
				1,
				(attack * this.DA.Battle.DamageAttackMultiplierPerMil - 
				defense * this.DA.Battle.DamageDefenseMultiplierPerMil) / 1000) + 
				attack * this.DA.Battle.SecondDamageAttackMultiplier / defense;
			int num = val + val * damageMultiplierPerMil / 1000;
			if (critical) {
				num += val * this.DA.Battle.CriticalBaseDamageMultiplierIncrementPerMil / 1000;
			}
			if (strongElement) {
				num += val * this.DA.Battle.StrongElementBaseDamageMultiplierIncrementPerMil / 1000;
			} else if (weakElement) {
				num -= val * this.DA.Battle.WeakElementBaseDamageMultiplierDecrementPerMil / 1000;
			}
			if (weakPointHit) {
				num += val * this.DA.Battle.WeakPointHitBaseDamageMultiplierIncrementPerMil / 1000;
			}
			if (byTroop) {
				num = num * 1000 / 
					this.DA.Battle.DamageDivisorForTroopsPerMil;
			}
			int val2 = Math.Max(
				1,
				num * this.DA.Battle.FinalVariableDamageMultiplierPerMil / 1000);
			// EA(2v+1) − v is a random offset between −v and +v.
			int num2 = this.OA.EA(val2 * 2 + 1) - val2;
			return Math.Max(this.DA.Battle.MinimumDamage, num + num2);
		}
		/// <summary>
		/// Keeps only the column's enemies with the lowest RI; ties are all kept and share the
		/// troop's damage.
		/// </summary>
		private List<TVF> GetFrontEnemies(NUF position) {
			List<TVF> list = new List<TVF>();
			int num = int.MaxValue;
			for (int i = 0; i < this.LI.Count; i++) {
				TVF tVF = this.LI[i];
				if (tVF.RI <= num) {
					if (this.IsEnemyInColumn(position, tVF)) {
						if (tVF.RI < num) {
							num = tVF.RI;
							list.Clear();
						}
						list.Add(tVF);
					}
				}
			}
			return list;
		}
		public bool DJ(NUF position) {
			for (int i = 0; i < this.LI.Count; i++) {
				TVF enemy = this.LI[i];
				if (this.IsEnemyInColumn(position, enemy)) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// An enemy covers columns from CI/1000 rounded down to CI/1000 rounded up plus EI,
		/// exclusive. Example: CI 1500 and EI 2 cover columns 1..3.
		/// </summary>
		private bool IsEnemyInColumn(NUF position, TVF enemy) {
			return !enemy.IsRemovedFromBattle && position.I >= enemy.CI / 1000 && 
				position.I < (enemy.CI + 999) / 1000 + enemy.EI;
		}
		private int SumAttack(IEnumerable<RVF> characters) {
			int num = 0;
			foreach (RVF rVF in characters) {
				num += rVF.WF(false, 0);
			}
			return num;
		}
		private List<RVF> GetHeroesOfElement(ElementType type) {
			List<RVF> list = new List<RVF>();
			for (int i = 0; i < this.Heroes.Count; i++) {
				UVF uVF = this.Heroes[i];
				if (uVF.HF == type) {
					list.Add(uVF);
				}
			}
			return list;
		}
		/// <summary>
		/// Only living heroes of the element that aren't already full are offered mana, and only
		/// positive gains become effects.
		/// </summary>
		private List<TBF> GainMana(ElementType type, int mana) {
			List<TBF> list = new List<TBF>();
			for (int i = 0; i < this.Heroes.Count; i++) {
				UVF uVF = this.Heroes[i];
				if (uVF.HF != type) {
					continue;
				}
				if (!uVF.GF) {
					continue;
				}
				if (uVF.CurrentMana >= uVF.MaxMana) {
					continue;
				}
				int num = uVF.PF(mana);
				if (num <= 0) {
					continue;
				}
				list.Add(new TBF(TE(), uVF, HealthEffectType.None, 0, num, false));
			}
			return list;
		}
		/// <summary>
		/// Swaps whole cells, so the IsMatched and PendingSpecial flags move with the elements.
		/// </summary>
		private void SwapCells(NUF first, NUF second) {
			BoardCell cell = this.board.Z(first);
			this.board.KA(first, this.board.Z(second));
			this.board.KA(second, cell);
		}
		/// <summary>
		/// Tries the horizontal line first. If that did not mark the origin, it tries the vertical
		/// one.
		/// </summary>
		private List<NUF> FindMatch(NUF position) {
			BoardCell cell = this.board.Z(position);
			List<NUF> list = this.FindLine(position, cell.Element.I, true);
			if (!cell.IsMatched) {
				list = this.FindLine(position, cell.Element.I, false);
			}
			return list;
		}
		/// <summary>
		/// Walks back to the start of the run, then forward counting every same-type cell but
		/// listing only unmatched ones. At least three in a run and one new cell are required.
		/// Example: the same type at x = 1..3 with the origin at x = 2 lists all three.
		/// </summary>
		private List<NUF> FindLine(NUF origin, ElementType type, bool horizontal) {
			List<NUF> list = new List<NUF>();
			int length = 0;
			int start = horizontal ? origin.I : origin.Z;
			for (int i = start - 1; i >= 0; i--) {
				BoardCell cell = horizontal ? this.board.Z(i, origin.Z) : this.board.Z(origin.I, i);
				if (cell.Element.I != type) {
					break;
				}
				start = i;
			}
			int index = start;
			while (index < (horizontal ? 7 : 5)) {
				NUF position = horizontal ? new NUF(index, origin.Z) : new NUF(origin.I, index);
				BoardCell current = this.board.Z(position);
				if (current.Element.I != type) {
					break;
				}
				length++;
				if (!current.IsMatched) {
					list.Add(position);
				}
				index++;
			}
			int count = list.Count;
			if (length >= 3 && count > 0) {
				for (int j = 0; j < count; j++) {
					NUF pos = list[j];
					BoardCell matched = this.board.Z(pos);
					matched.IsMatched = true;
				}
				// Each newly matched cell also searches its perpendicular line, so L and T shapes
				// join one match. Only the first count entries recurse, not the cells appended by
				// the recursion.
				for (int k = 0; k < count; k++) {
					NUF pos = list[k];
					list.AddRange(this.FindLine(pos, type, !horizontal));
				}
			} else {
				list.Clear();
			}
			return list;
		}
		/// <summary>
		/// Explodes the centre and its up to four orthogonal neighbours that are not yet matched. A
		/// Match4 caught in the blast chains another cross, and a Match5 clears its element; each
		/// chained group is one depth deeper.
		/// </summary>
		private List<JVF> ExplodeCross(NUF center, int depth) {
			List<JVF> list = new List<JVF>();
			int maxX = Math.Min(6, center.I + 1);
			int maxY = Math.Min(4, center.Z + 1);
			List<NUF> list2 = new List<NUF>();
			for (int i = Math.Max(0, center.I - 1); i <= maxX; i++) {
				for (int j = Math.Max(0, center.Z - 1); j <= maxY; j++) {
					if (i != center.I && j != center.Z) {
						continue;
					}
					BoardCell cell = this.board.Z(i, j);
					if (cell.IsMatched) {
						continue;
					}
					cell.IsMatched = true;
					NUF item = new NUF(i, j);
					list2.Add(item);
				}
			}
			list.Add(new JVF(list2, depth + 1));
			for (int k = 0; k < list2.Count; k++) {
				NUF position = list2[k];
				BoardCell exploded = this.board.Z(position);
				YVF.SpecialType special = exploded.Element.Z;
				if (special != YVF.SpecialType.Match4) {
					if (special == YVF.SpecialType.Match5) {
						list.AddRange(this.ExplodeElement(exploded.Element.I, depth + 1));
					}
				} else {
					list.AddRange(this.ExplodeCross(position, depth + 1));
				}
			}
			return list;
		}
		/// <summary>
		/// Claims every unmatched cell of the type. Only Match4 specials inside chain further, as
		/// crosses.
		/// </summary>
		private List<JVF> ExplodeElement(ElementType type, int depth) {
			List<JVF> list = new List<JVF>();
			List<NUF> list2 = new List<NUF>();
			for (int i = 0; i < 7; i++) {
				for (int j = 0; j < 5; j++) {
					BoardCell cell = this.board.Z(i, j);
					if (cell.IsMatched) {
						continue;
					}
					if (cell.Element.I != type) {
						continue;
					}
					cell.IsMatched = true;
					NUF item = new NUF(i, j);
					list2.Add(item);
				}
			}
			list.Add(new JVF(list2, depth + 1));
			for (int k = 0; k < list2.Count; k++) {
				NUF position = list2[k];
				BoardCell exploded = this.board.Z(position);
				YVF.SpecialType special = exploded.Element.Z;
				if (special != YVF.SpecialType.Match4) {
					continue;
				}
				list.AddRange(this.ExplodeCross(position, depth + 1));
			}
			return list;
		}
		/// <summary>
		/// Compacts each column toward row 4, scanning down from y = 4. A matched cell with a
		/// pending special becomes a new special element at the current landing row. An unmatched
		/// cell just above a gap is swapped into the landing row, which moves the matched cell up
		/// to be visited next. Rows left above the landing row are refilled with SI draws, and
		/// every move is reported to the view in one call.
		/// </summary>
		private void DropElements() {
			List<NUF> movedFrom = new List<NUF>();
			List<NUF> movedTo = new List<NUF>();
			List<NUF> newPositions = new List<NUF>();
			List<YVF> newElements = new List<YVF>();
			List<NUF> specialPositions = new List<NUF>();
			List<YVF> specialElements = new List<YVF>();
			for (int x = 0; x < 7; x++) {
				int targetRow = 4;
				for (int y = 4; y >= 0; y--) {
					BoardCell cell = this.board.Z(x, y);
					if (!cell.IsMatched) {
						targetRow--;
					} else {
						if (cell.HasPendingSpecial) {
							NUF target = new NUF(x, targetRow);
							YVF special = new YVF(cell.Element.I, cell.PendingSpecial);
							this.board.KA(target, new BoardCell(special));
							cell.PendingSpecial = YVF.SpecialType.None;
							targetRow--;
							NUF source = new NUF(x, y);
							movedFrom.Add(source);
							movedTo.Add(target);
							specialElements.Add(special);
							specialPositions.Add(source);
							if (targetRow < y) {
								continue;
							}
						}
						BoardCell above = y > 0 ? this.board.Z(x, y - 1) : null;
						if (above != null && !above.IsMatched) {
							NUF from = new NUF(x, y - 1);
							NUF to = new NUF(x, targetRow);
							this.SwapCells(from, to);
							targetRow--;
							movedFrom.Add(from);
							movedTo.Add(to);
						}
					}
				}
				for (int k = targetRow; k >= 0; k--) {
					ElementType type = this.SI();
					YVF element = new YVF(type, YVF.SpecialType.None);
					this.board.KA(x, k, new BoardCell(element));
					newElements.Add(element);
					newPositions.Add(new NUF(x, k));
				}
			}
			this.NA.OKF(movedFrom, movedTo, newElements, newPositions, specialElements, specialPositions);
		}
		/// <summary>
		/// Scans for fresh lines among unmatched cells and gives each a special at a random cell.
		/// Found matches are exploded and processed, and ProcessMatches calls back here, so
		/// cascades repeat until a scan finds nothing or the battle ends.
		/// </summary>
		private void ResolveCascades() {
			List<JVF> list = new List<JVF>();
			for (int i = 0; i < 5; i++) {
				for (int j = 0; j < 7; j++) {
					if (this.board.Z(j, i).IsMatched) {
						continue;
					}
					List<NUF> match = this.FindMatch(
						new NUF(j, i));
					int count = match.Count;
					if (count > 0) {
						this.GI(match, count);
						list.Add(new JVF(match, 0));
						this.comboCount++;
					}
				}
			}
			this.UpdateMaxCombo();
			if (list.Count > 0) {
				this.AddSpecialExplosions(list);
				this.ProcessMatches(list);
			}
		}
		/// <summary>
		/// Troop attacks come before DropElements because they read the matched cells' types. SE
		/// runs between them, so enemies killed by this round are removed before any cascade.
		/// </summary>
		private void ProcessMatches(List<JVF> matches) {
			this.cascadeCount++;
			this.NA.TKF(matches, this.cascadeCount, this.comboCount);
			if (this.GA) {
				this.Describe(null, false);
			}
			this.AttackWithTroops(matches);
			this.SE();
			this.DropElements();
			if (this.JC()) {
				this.ResolveCascades();
			}
		}
		/// <summary>
		/// Explosions are gathered first and appended after the loop, so the match lists are not
		/// changed while they are being read.
		/// </summary>
		private void AddSpecialExplosions(List<JVF> matches) {
			List<JVF> list = new List<JVF>();
			for (int i = 0; i < matches.Count; i++) {
				JVF match = matches[i];
				for (int j = match.I.Count, k = 0; k < j; k++) {
					NUF position = match.I[k];
					List<JVF> collection = this.ExplodeSpecial(position);
					list.AddRange(collection);
				}
			}
			matches.AddRange(list);
		}
		private List<JVF> ExplodeSpecial(NUF position) {
			YVF.SpecialType special = this.board.Z(position).Element.Z;
			if (special != YVF.SpecialType.Match4) {
				if (special != YVF.SpecialType.Match5) {
					return new List<JVF>();
				}
				return this.ExplodeElement(this.board.Z(position).Element.I, 0);
			} else {
				return this.ExplodeCross(position, 0);
			}
		}
		/// <summary>
		/// The pressed cell is marked matched first, so its own explosion skips it. It is then
		/// added as a group of its own.
		/// </summary>
		private BattleActionResultCode TriggerSpecialElement(NUF position) {
			BoardCell cell = this.board.Z(position);
			if (cell.Element.Z == YVF.SpecialType.None) {
				return BattleActionResultCode.ElementNotSpecial;
			}
			cell.IsMatched = true;
			List<JVF> list = this.ExplodeSpecial(position);
			list.Add(new JVF(new List<NUF> { position }, 0));
			this.cascadeCount = 0;
			this.comboCount = 1;
			this.ResolveTurn(list);
			return BattleActionResultCode.Ok;
		}
		/// <summary>
		/// Each reshuffle can create matches, and the cascades they cause can attack enemies, so
		/// this may change the battle as well as the board.
		/// </summary>
		private void EnsureMovesAvailable() {
			while (!this.HasAvailableMove()) {
				this.ShuffleBoard();
				this.ResolveCascades();
			}
		}
		/// <summary>
		/// Tests each cell against its right neighbour and the neighbour at y − 1, which covers
		/// every adjacent pair once.
		/// </summary>
		private bool HasAvailableMove() {
			for (int i = 4; i >= 0; i--) {
				for (int j = 0; j < 7; j++) {
					NUF current = new NUF(j, i);
					NUF right = new NUF(j + 1, i);
					if (j < 6 && this.ZE(current, right)) {
						return true;
					}
					NUF below = new NUF(j, i - 1);
					if (i > 0 && this.ZE(current, below)) {
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Skips enemies already removed or still alive. Each remaining one gets LI(), adds its
		/// food and iron rewards, and is passed to RI.
		/// </summary>
		protected void SE() {
			for (int i = 0; i < this.LI.Count; i++) {
				TVF tVF = this.LI[i];
				if (tVF.IsRemovedFromBattle) {
					continue;
				}
				if (tVF.CurrentHealth > 0) {
					continue;
				}
				tVF.LI();
				this.LA += tVF.FoodRewardOnDefeat;
				this.QA += tVF.IronRewardOnDefeat;
				this.RI(tVF);
			}
		}
		private void EnemyTurn() {
			this.turnCount++;
			List<WVF> list = new List<WVF>();
			for (int i = 0; i < this.LI.Count; i++) {
				TVF tVF = this.LI[i];
				// Every enemy, ready or not, gets NI(OA) on every third enemy turn.
				if (this.turnCount % 3 == 0) {
					tVF.NI(this.OA);
				}
				if (!tVF.YF) {
					continue;
				}
				if (tVF.LF(StatusEffectType.Paralyze)) {
					continue;
				}
				if (tVF.OI) {
					continue;
				}
				// Only ready enemies that are not paralysed and not flagged OI cast their special.
				this.EI(tVF);
			}
			List<RVF> list2 = new List<RVF>();
			for (int j = 0; j < this.LI.Count; j++) {
				TVF tVF2 = this.LI[j];
				// Each enemy whose PI() is true attacks one living hero chosen by PickTarget. Once
				// no hero is alive, the loop stops.
				if (tVF2.PI()) {
					list2.Clear();
					for (int k = 0; k < this.Heroes.Count; k++) {
						UVF uVF = this.Heroes[k];
						if (uVF.GF) {
							list2.Add(uVF);
						}
					}
					if (list2.Count <= 0) {
						break;
					}
					RVF item = this.PickTarget(list2);
					bool critical = this.OA.CA(tVF2.XF);
					int damage = this.CI(tVF2, item, critical);
					bool missed = this.IsMissed(tVF2.UF, item.OF);
					bool deflected = false;
					List<TBF> list3 = new List<TBF>();
					if (!missed) {
						damage = this.XJ(item, damage, list3);
						deflected = this.OJ(item, new List<RVF> { tVF2 }, damage, list3);
						item.FF(damage, true, false);
					}
					damage = damage * this.WI / 1000;
					list.Add(new WVF(TE(), tVF2, item, damage, critical, missed) {
						CA = list3,
						EA = deflected
					});
				}
				tVF2.ZI(this.DA.Battle);
			}
			this.NA.LKF(this.LI, list);
		}
		/// <summary>
		/// Gives each reported event a unique, increasing id.
		/// </summary>
		public int TE() {
			this.lastEventId++;
			return this.lastEventId;
		}
		private RVF PickTarget(List<RVF> candidates) {
			RVF result;
			if (this.ZA) {
				result = this.PickHealthiest(candidates);
			} else {
				result = this.QE<RVF>(candidates);
			}
			return result;
		}
		/// <summary>
		/// Returns the first candidate with the highest current health; ties keep the earlier one.
		/// </summary>
		private RVF PickHealthiest(List<RVF> candidates) {
			RVF rVF = candidates[0];
			int i = 0;
			int count = candidates.Count;
			while (i < count) {
				RVF rVF2 = candidates[i];
				if (rVF.CurrentHealth < rVF2.CurrentHealth) {
					rVF = rVF2;
				}
				i++;
			}
			return rVF;
		}
		/// <summary>
		/// A difference of 1000 or more never misses, and 0 or less always misses. Otherwise
		/// OA.CA(1000 − difference) decides; for example accuracy 900 against evasion 100 rolls
		/// CA(200).
		/// </summary>
		private bool IsMissed(int accuracy, int evasion) {
			int num = accuracy - evasion;
			if (num >= 1000) {
				return false;
			}
			if (num <= 0) {
				return true;
			}
			return this.OA.CA(1000 - num);
		}
		/// <summary>
		/// Makes 17 swaps of distinct cells drawn from 35 indices, where index n is cell (n % 7, n
		/// / 7), so 23 is (2,3). 34 cells move once and one stays in place.
		/// </summary>
		private void ShuffleBoard() {
			List<NUF> list = new List<NUF>();
			List<NUF> list2 = new List<NUF>();
			List<int> list3 = new List<int>();
			for (int i = 0; i < 35; i++) {
				list3.Add(i);
			}
			for (int j = 0; j < 17; j++) {
				int num = this.TakeRandom(list3);
				int num2 = this.TakeRandom(list3);
				NUF first = new NUF(num % 7, num / 7);
				NUF second = new NUF(num2 % 7, num2 / 7);
				this.SwapCells(first, second);
				list.Add(first);
				list2.Add(second);
			}
			this.NA.XKF(list, list2);
		}
		/// <summary>
		/// A one-item list returns without drawing from OA, which changes the random sequence seen
		/// by later draws.
		/// </summary>
		protected T QE<T>(IList<T> items) {
			T result;
			if (items.Count == 1) {
				result = items[0];
			} else {
				result = items[this.OA.EA(items.Count)];
			}
			return result;
		}
		/// <summary>
		/// Picks up to count distinct items in random order; fewer come back when the list is
		/// shorter.
		/// </summary>
		protected List<T> DE<T>(IList<T> items, int count) {
			List<T> list = new List<T>();
			List<int> list2 = new List<int>();
			for (int i = 0; i < items.Count; i++) {
				list2.Add(i);
			}
			while (list2.Count > 0 && list.Count < count) {
				list.Add(items[this.TakeRandom(list2)]);
			}
			return list;
		}
		private T TakeRandom<T>(IList<T> items) {
			int index = this.OA.EA(items.Count);
			T result = items[index];
			items.RemoveAt(index);
			return result;
		}
		/// <summary>
		/// Spreads amount over up to count random enemies, with a count of 0 or less treated as 1.
		/// Each gets the remainder divided by the enemies left, so nothing is lost: 10 over 3 gives
		/// 3, 3, 4.
		/// </summary>
		protected void PE(int amount, List<TVF> enemies, int count, Action<TVF, int> apply) {
			if (amount <= 0) {
				return;
			}
			List<TVF> list = this.DE<TVF>(enemies, Math.Max(1, count));
			int selected = list.Count;
			for (int i = 0; i < selected; i++) {
				TVF enemy = list[i];
				int num = amount / (selected - i);
				amount -= num;
				apply(enemy, num);
			}
		}
		/// <summary>
		/// Equal types can never produce a match by swapping. Otherwise each element is tested at
		/// the other's cell.
		/// </summary>
		public bool ZE(NUF first, NUF second) {
			ElementType firstType = this.board.Z(first).Element.I;
			ElementType secondType = this.board.Z(second).Element.I;
			return firstType != secondType && (this.ZE(first, second, secondType) || this.ZE(second, first, firstType));
		}
		public YVF VE(NUF position) {
			return this.board.Z(position).Element;
		}
		/// <summary>
		/// Checks whether type c placed at a would complete three in a line, counting only
		/// neighbours not on b's side, since the cell at b is the one moving. Example: a = (3,2)
		/// and b = (4,2) with type c at (1,2) and (2,2) returns true.
		/// </summary>
		public bool ZE(NUF a, NUF b, ElementType c) {
			int num = 0;
			if (a.I > 0 && a.I <= b.I && this.board.Z(a.I - 1, a.Z).Element.I == c) {
				num = 1;
				if (a.I > 1 && this.board.Z(a.I - 2, a.Z).Element.I == c) {
					return true;
				}
			}
			if (a.I < 6 && a.I >= b.I && this.board.Z(a.I + 1, a.Z).Element.I == c) {
				if (num > 0 || (a.I < 5 && this.board.Z(a.I + 2, a.Z).Element.I == c)) {
					return true;
				}
			}
			num = 0;
			if (a.Z > 0 && a.Z <= b.Z && this.board.Z(a.I, a.Z - 1).Element.I == c) {
				num = 1;
				if (a.Z > 1 && this.board.Z(a.I, a.Z - 2).Element.I == c) {
					return true;
				}
			}
			return a.Z < 4 && a.Z >= b.Z && 
				this.board.Z(a.I, a.Z + 1).Element.I == c && 
				(num > 0 || (a.Z < 3 && this.board.Z(a.I, a.Z + 2).Element.I == c));
		}
		/// <summary>
		/// Ends the battle when no hero lives, or when the last wave is cleared. A cleared earlier
		/// wave advances CurrentWave and shows the new wave; in every other case the view is told
		/// to continue.
		/// </summary>
		protected void BE() {
			if (!this.AC()) {
				this.NA.TQ();
				return;
			}
			if (!this.AnyEnemyAlive()) {
				if (this.CurrentWave >= this.XA.Count) {
					this.NA.TQ();
					return;
				}
				this.CurrentWave++;
				this.NA.YKF(this.LI);
			}
			this.NA.VKF();
		}
		public bool ME() {
			return !this.AC() || !this.JC();
		}
		protected bool AC() {
			for (int i = 0; i < this.Heroes.Count; i++) {
				UVF hero = this.Heroes[i];
				if (hero.GF) {
					return true;
				}
			}
			return false;
		}
		protected int FC() {
			int num = 0;
			for (int i = 0; i < this.Heroes.Count; i++) {
				UVF hero = this.Heroes[i];
				if (hero.GF) {
					num++;
				}
			}
			return num;
		}
		/// <summary>
		/// Refuses while any hero lives. Otherwise it restores every hero to full health, reports
		/// the revival and rechecks the battle state.
		/// </summary>
		protected BattleActionResultCode IC() {
			if (this.AC()) {
				return BattleActionResultCode.HeroesAlive;
			}
			List<TBF> list = new List<TBF>(this.Heroes.Count);
			for (int i = 0; i < this.Heroes.Count; i++) {
				UVF uVF = this.Heroes[i];
				uVF.NF(uVF.MaxHealth);
				list.Add(new TBF(
					TE(), uVF, HealthEffectType.Revival, uVF.MaxHealth, 0, false));
			}
			this.NA.ZKF(list);
			this.BE();
			return BattleActionResultCode.Ok;
		}
		/// <summary>
		/// Stays true while later waves remain even if the current one is dead, because BE advances
		/// waves only after an action.
		/// </summary>
		protected bool JC() {
			return this.CurrentWave < this.XA.Count || this.AnyEnemyAlive();
		}
		private bool AnyEnemyAlive() {
			for (int i = 0; i < this.LI.Count; i++) {
				TVF enemy = this.LI[i];
				if (enemy.CurrentHealth <= 0) {
					continue;
				}
				return true;
			}
			return false;
		}
		/// <summary>
		/// Only ReviveHeroes is accepted once no enemy remains. actionCount grows only for actions
		/// that return Ok.
		/// </summary>
		public BattleActionResultCode CC(BattleActionState action) {
			if (!this.JC() && action.ActionType != BattleActionType.ReviveHeroes) {
				UnityEngine.Debug.LogError(
					"Tried to perform a BattleAction but all enemies are already dead. This is a non-fatal bug.");
				return BattleActionResultCode.AllEnemiesDead;
			}
			BattleActionResultCode result;
			switch (action.ActionType) {
			case BattleActionType.SwitchElements:
				OBF oBF = (OBF) action;
				NUF pos = new NUF(oBF.X1, oBF.Y1);
				NUF pos2 = new NUF(oBF.X2, oBF.Y2);
				result = this.SwitchElements(pos, pos2);
				break;
			case BattleActionType.UseHeroSpecial:
				PBF pBF = (PBF) action;
				result = this.UseHeroSpecial(pBF.HeroIndex, pBF.TargetIndex, pBF.TargetIsEnemy);
				break;
			case BattleActionType.DebugWin:
				result = this.DebugWin();
				break;
			case BattleActionType.TriggerSpecialElement:
				QBF qBF = (QBF) action;
				result = this.TriggerSpecialElement(new NUF(qBF.X, qBF.Y));
				break;
			case BattleActionType.UseItem:
				if (this.II == BattleType.PvP) {
					throw new CNF("Can't use items in PVP");
				}
				ZBF zBF = (ZBF) action;
				result = this.UseItem(zBF.ItemId, zBF.TargetIndex, zBF.TargetIsEnemy);
				break;
			default:
				result = this.JI(action);
				break;
			}
			if (result == BattleActionResultCode.Ok) {
				this.actionCount++;
			}
			return result;
		}
		/// <summary>
		/// Dead heroes reject every action except ReviveHeroes. Any result other than Ok throws
		/// with a full board and team description.
		/// </summary>
		public void RC(BattleActionState action) {
			if (this.GA) {
				this.IJ(action, true);
			}
			BattleActionResultCode battleActionResultCode;
			if (action.ActionType != BattleActionType.ReviveHeroes && !this.AC()) {
				battleActionResultCode = BattleActionResultCode.DeadHeroUsed;
			} else {
				battleActionResultCode = this.CC(action);
			}
			if (battleActionResultCode == BattleActionResultCode.Ok) {
				return;
			}
			throw new RNF(
				string.Concat(new object[]
				{
					"Battle Action Failed: ",
					battleActionResultCode,
					"\n",
					this.Describe(action, true)
				}), "BattleReplay/" + battleActionResultCode);
		}
		public abstract BattleType II {
			get;
		}
		protected abstract void RI(TVF enemy);
		protected abstract BattleActionResultCode JI(BattleActionState action);
		private BattleActionResultCode DebugWin() {
			this.GC();
			return BattleActionResultCode.Ok;
		}
		/// <summary>
		/// Jumps straight to the last wave and deals each enemy its current health as damage. BE
		/// then sees no enemy alive in the last wave.
		/// </summary>
		public void GC() {
			this.CurrentWave = this.XA.Count;
			for (int i = 0; i < this.LI.Count; i++) {
				TVF enemy = this.LI[i];
				enemy.FF(enemy.CurrentHealth, true, false);
			}
			this.BE();
		}
		/// <summary>
		/// Kills only the current wave, so BE moves on to the next wave if one exists.
		/// </summary>
		public void YC() {
			for (int i = 0; i < this.LI.Count; i++) {
				TVF enemy = this.LI[i];
				enemy.FF(enemy.CurrentHealth, true, false);
			}
			this.BE();
		}
		/// <summary>
		/// Rebuilds the board with ZI and applies each action through RC, so the first failing
		/// action throws and stops the replay.
		/// </summary>
		[PUF]
		protected static void SC(IVF state, IEnumerable<BattleActionState> actions) {
			state.ZI();
			foreach (BattleActionState current in actions) {
				state.RC(current);
			}
		}
		/// <summary>
		/// True only in the last wave while the wave's remaining health is under 33% of its
		/// maximum; for example 300 of 1000 gives 0.3.
		/// </summary>
		protected bool WC() {
			if (this.CurrentWave != this.XI) {
				return false;
			}
			int num = 0;
			int num2 = 0;
			for (int i = 0; i < this.LI.Count; i++) {
				TVF tVF = this.LI[i];
				num += tVF.MaxHealth;
				num2 += Math.Max(0, tVF.CurrentHealth);
			}
			return (double) num2 / (double) num < 0.33;
		}
		/// <summary>
		/// Runs an enemy turn with no player action before it, then rechecks the battle state.
		/// </summary>
		public void TC() {
			this.EnemyTurn();
			this.BE();
		}
		/// <summary>
		/// IsMatched marks a cell claimed during the current resolution. PendingSpecial holds the
		/// special that DropElements turns into a new element. Dropped specials and new elements
		/// get fresh cells with both flags clear.
		/// </summary>
		private sealed class BoardCell {
			public readonly YVF Element;
			public bool IsMatched;
			public YVF.SpecialType PendingSpecial;
			public BoardCell(YVF element) {
				this.Element = element;
			}
			public bool HasPendingSpecial {
				get { return this.PendingSpecial != YVF.SpecialType.None; }
			}
		}
	}
}
