/*
 * Enemy-side combatant (MA is true) that adds a board position, rewards, PvP attack multipliers
 * and a per-mil countdown to its next attack. PI runs once per turn and reports when an attack
 * fires. Titans (WI) also choose a target column with NI, which DI compares against a given value.
 * AF checks whether another enemy lies within 2000 per-mil units of this one's centre.
 */
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;
using GameLogicSupport.Json;
using System;
using System.Runtime.CompilerServices;

namespace A
{
	public sealed class TVF : RVF
	{
		public int FoodRewardOnDefeat
		{
			get
			{
				return foodRewardOnDefeat;
			}
			set
			{
				foodRewardOnDefeat = value;
			}
		}
		
		public int TroopsRewardOnDefeat
		{
			get
			{
				return troopsRewardOnDefeat;
			}
			set
			{
				troopsRewardOnDefeat = value;
			}
		}

		public TVF(RMF source, HMF start, BattleConfiguration constants, AMF playerHeroesData, BBF battlePosition, JMF data, int turnsPerAttack, TroopInformation troop, int index, int attackMultiplierPerMil) : base(source, start, constants, playerHeroesData, data, troop, index)
		{
			// No column chosen yet; NI sets one for titans.
			targetColumn = -1;
			
			position = battlePosition;
			
			// The countdown is kept in per mil, so 3 turns are stored as 3000.
			turnsUntilAttackPerMil = turnsPerAttack * 1000;
			
			// Scaled after the base constructor, e.g. 400 * 1500 / 1000 = 600.
			BaseAttack = (BaseAttack * attackMultiplierPerMil) / 1000;
			
			// Only sources with KA set use the PvP multipliers; the rest keep 1000, which leaves
			// attack unchanged.
			normalAttackMultiplierPerMil = source.KA ? constants.PvpHeroNormalAttackMultiplierPerMil : 1000;

			specialAttackMultiplierPerMil = source.KA ? constants.PvpHeroSpecialAttackMultiplierPerMil : 1000;
		}
		
		public override bool MA
		{
			get
			{
				return true;
			}
		}

		public bool IsRemovedFromBattle
		{
			get;
			private set; 
		}
		
		public int HI
		{
			get
			{
				return turnsUntilAttackPerMil / 1000;
			}
		}
		
		public int IronRewardOnDefeat
		{
			get
			{
				return ironRewardOnDefeat;
			}
			set
			{
				ironRewardOnDefeat = value;
			}
		}

		public RMF GI
		{
			get
			{
				return (RMF)I;
			}
		}

		public int EI
		{
			get
			{
				return GI.SizeInColumns;
			}
		}

		public int CI
		{
			get
			{
				return position.LeftPositionPerMil;
			}
		}

		public int RecruitsRewardOnDefeat
		{
			get
			{
				return recruitsRewardOnDefeat;
			}
			set
			{
				recruitsRewardOnDefeat = value;
			}
		}

		public int RI
		{
			get
			{
				return position.BottomPositionPerMil;
			}
		}

		public int ItemsRewardOnDefeat
		{
			get
			{
				return itemsRewardOnDefeat;
			}
			set
			{
				itemsRewardOnDefeat = value;
			}
		}
		
		public bool SI
		{
			get
			{
				return GI.Type == EnemyType.Normal;
			}
		}

		public int HeroesRewardOnDefeat
		{
			get
			{
				return heroesRewardOnDefeat;
			}
			set
			{
				heroesRewardOnDefeat = value;
			}
		}

		public bool WI
		{
			get
			{
				return GI.Type == EnemyType.Titan;
			}
		}
		
		public bool TI
		{
			get
			{
				return GI.Type == EnemyType.Elite;
			}
		}

		/// <summary>
		/// Target column measured from the enemy's leftmost whole column.
		/// </summary>
		public int UI
		{
			get
			{
				return targetColumn - CI / 1000;
			}
		}

		/// <summary>
		/// True after three or more instant hits since the last PI call.
		/// </summary>
		public bool OI
		{
			get
			{
				return instantHitsTaken >= 3;
			}
		}
		
		protected override int KF(bool useSpecial)
		{
			var baseAttack = BaseAttack;
			var specialSkillAttackMultiplier = useSpecial ? specialAttackMultiplierPerMil : normalAttackMultiplierPerMil;
			// WF calls this for its base, so PvP multipliers apply before status effects.
			return (baseAttack * specialSkillAttackMultiplier / 1000);
		}

		public override void FF(int damage, bool triggerStatusEffects = true, bool isInstantDamage = false)
		{
			base.FF(damage, triggerStatusEffects, isInstantDamage);
			if (isInstantDamage)
			{
				// The counter is read and reset by PI.
				instantHitsTaken++;
			}
		}

		/// <summary>
		/// Overwrites stats directly, bypassing troop scaling and caps.
		/// </summary>
		public void XI(int attack, int defense, int maxHealth, int currentHealth)
		{
			BaseAttack = attack;
			BaseDefense = defense;
			MaxHealth = maxHealth;
			CurrentHealth = currentHealth;
		}

		public void LI()
		{
			IsRemovedFromBattle = true;
		}

		public void QI(int turns)
		{
			turnsUntilAttackPerMil += turns * 1000;
		}

		public bool DI(int turn)
		{
			if (!WI)
			{
				return false;
			}
			return turn == targetColumn;
		}

		/// <summary>
		/// The number of candidate columns is the size plus one when the left edge is not on a
		/// whole column. If the draw repeats the current target, an offset of 1 plus a draw over
		/// the remaining count moves it to a different column. Example: CI 2500 and size 2 give
		/// base column 2 and 3 positions; when the target was 3 (draw 1), the new draw lands on 0
		/// or 2, giving column 2 or 4.
		/// </summary>
		public void NI(UUF random)
		{
			if (!WI)
			{
				return;
			}

			var noPositionsPerMil = CI / 1000;
			var numberOfPositions = EI + (CI % 1000 == 0 ? 0 : 1);
			var column = random.EA(numberOfPositions);
			if (targetColumn == column + noPositionsPerMil)
			{
				column = (column + 1 + random.EA(numberOfPositions - 1)) % numberOfPositions;
			}
			targetColumn = column + noPositionsPerMil;
		}

		/// <summary>
		/// Reads and resets the instant-hit count on every call. The countdown does not advance
		/// while the unit is dead, removed, frozen by Ice or just took three or more instant hits.
		/// Starting from 3000, it reaches 2000 and then 1000 without firing and fires on the third
		/// turn, when it drops below 1000 and TurnsToAttackPerMil is added back.
		/// </summary>
		public bool PI()
		{
			var waiting = OI;
			instantHitsTaken = 0;
			
			if (!GF || 
			    IsRemovedFromBattle || 
			    waiting || 
			    CurrentStatusEffects[(int)StatusEffectType.Ice] != null)
			{
				return false;
			}
			
			turnsUntilAttackPerMil -= 1000;
			if (turnsUntilAttackPerMil < 1000)
			{
				turnsUntilAttackPerMil += ((RMF)I).TurnsToAttackPerMil;
				return true;
			}
			return false;
		}

		public void ZI(BattleConfiguration dzf)
		{
			// Per-turn mana depends on kind, checked in order: PvP hero, titan, then other enemy.
			int manaPerTurn = GI.KA ? dzf.PvpHeroManaPerTurn : WI ? dzf.TitanManaPerTurn : dzf.EnemyManaPerTurn;
			PF(manaPerTurn);
		}

		/// <summary>
		/// Mana per hit falls by a fixed per-mil step for each hit after the first, down to a
		/// floor. With 100 per hit, a 200 per-mil step (20) and a 400 per-mil floor (40), hit 3
		/// gives 60 and hit 5 gives 40. A consecutiveHits of 0 gives more than the base. The
		/// returned value is the result of PF.
		/// </summary>
		public int VI(BattleConfiguration dzf, int consecutiveHits)
		{
			var manaPerHit = GI.KA ? dzf.PvpHeroManaPerTroopHit : WI ? dzf.TitanManaPerTroopHit : dzf.EnemyManaPerTroopHit;
			var manaDecrement = manaPerHit * dzf.ManaPerTroopHitDecrementPerComboPerMil / 1000;
			var minMana = manaPerHit * dzf.MinManaPerTroopHitMultiplierPerMil / 1000;
			var manaBasedOnCombo = Math.Max(manaPerHit - manaDecrement * (consecutiveHits - 1), minMana);
			manaBasedOnCombo = PF(manaBasedOnCombo);
			return manaBasedOnCombo;
		}

		/// <summary>
		/// Only other enemies are in reach. The source point is this unit's horizontal centre, and
		/// the offset clamp picks the nearest point on the target's horizontal span. The test
		/// passes when the squared distance is under 4,000,000, i.e. within 2000 per-mil units.
		/// </summary>
		public override bool AF(RVF target)
		{
			if (!target.MA)
			{
				return false;
			}

			var sourceX = CI + ((RMF)I).SizeInColumns * 500;
			TVF enemyUnitToAttack = (TVF)target;
			var targetX = enemyUnitToAttack.CI;
			var targetRadius = enemyUnitToAttack.GI.SizeInColumns * 1000;
			var offsetPerMil = Math.Max(0, Math.Min(1000, 1000 * (sourceX - targetX) / targetRadius));
			var deltaX = sourceX - (enemyUnitToAttack.CI + offsetPerMil * targetRadius / 1000);
			var deltaY = RI - enemyUnitToAttack.RI;
			var squaredDistance = deltaX * deltaX + deltaY * deltaY;
			return squaredDistance < 4E6;
		}

		private int normalAttackMultiplierPerMil;
		private int specialAttackMultiplierPerMil;
		private int foodRewardOnDefeat;
		private int ironRewardOnDefeat;
		private int recruitsRewardOnDefeat;
		private int itemsRewardOnDefeat;
		private int heroesRewardOnDefeat;
		private int troopsRewardOnDefeat;
		private int targetColumn;
		private int turnsUntilAttackPerMil;
		private BBF position;
		private int instantHitsTaken;
	}
}
