/*
 * Holds one combatant's battle state (health, mana, base stats, special skill and one
 * status-effect slot per StatusEffectType) and derives effective stats from it. The constructor
 * scales definition stats by per-mil troop multipliers. WF, TF, UF, OF and XF then fold the active
 * status effects into attack, defense, accuracy, dodge and crit. FF, NF and PF change health and
 * mana, and KI, AI and FI spend mana and apply a special skill to a target, reporting each change
 * as a TBF stamped with battle.TE(). Subclasses supply the side (MA), the reach test (AF) and the
 * attack base (KF).
 */
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;
using System;
using System.Collections.Generic;
using System.Text;

namespace A
{
	public abstract class RVF
	{
		public string IF
		{
			get
			{
				return I.Id;
			}
		}

		public int JF
		{
			get
			{
				return Z.Level;
			}
		}

		public int EF
		{
			get
			{
				return Z.AscensionLevel;
			}
		}

		public int CF
		{
			get
			{
				return I.AA();
			}
		}

		public bool RF
		{
			get
			{
				return I.KA;
			}
		}

		public ElementType HF
		{
			get
			{
				return I.Element;
			}
		}

		public int MaxMana
		{
			get
			{
				return maxMana;
			}
			private set
			{
				maxMana = value;
			}
		}

		public bool GF
		{
			get
			{
				return CurrentHealth > 0;
			}
		}

		/// <summary>
		/// Ready to fire the special only when alive, mana is full and a special exists.
		/// </summary>
		public bool YF
		{
			get
			{
				return GF && CurrentMana >= MaxMana && SF;
			}
		}

		public int CurrentHealth
		{
			get
			{
				return currentHealth;
			}
			protected set
			{
				currentHealth = value;
			}
		}

		public int CurrentMana
		{
			get
			{
				return currentMana;
			}
			private set
			{
				currentMana = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			private set
			{
				index = value;
			}
		}

		public EMF Special
		{
			get
			{
				return special;
			}
			private set
			{
				special = value;
			}
		}

		public bool SF
		{
			get
			{
				return Special != null;
			}
		}

		/// <summary>
		/// Indexed by (int)StatusEffectType, so a unit holds at most one effect of each type and a
		/// new one replaces the old.
		/// </summary>
		protected XAI[] CurrentStatusEffects
		{
			get
			{
				return currentStatusEffects;
			}
			private set
			{
				currentStatusEffects = value;
			}
		}

		public TroopInformation Troop
		{
			get
			{
				return troop;
			}
			private set
			{
				troop = value;
			}
		}

		public int MaxHealth
		{
			get
			{
				return maxHealth;
			}
			protected set
			{
				maxHealth = value;
			}
		}

		public int BaseAttack
		{
			get
			{
				return baseAttack;
			}
			protected set
			{
				baseAttack = value;
			}
		}

		public int BaseDefense
		{
			get
			{
				return baseDefense;
			}
			set
			{
				baseDefense = value;
			}
		}

		public int BaseCriticalChancePerMil
		{
			get
			{
				return baseCriticalChancePerMil;
			}
			private set
			{
				baseCriticalChancePerMil = value;
			}
		}

		protected RVF(MBF definition, KMF progress, BattleConfiguration constants, AMF heroesData, JMF specialData, TroopInformation troop, int index)
		{
			Index = index;

			I = definition;
			Z = progress;
			Troop = troop;

			// Troop multipliers are per mil, so 1000 leaves a stat unchanged; with no troop the
			// TroopConfiguration defaults are used.
			var healthMultiplier = DF(TroopStat.HealthMultiplier);
			var defenseMultiplier = DF(TroopStat.DefenseMultiplier);
			var attackMultiplier = DF(TroopStat.AttackMultiplier);
			var criticalIncrement = DF(TroopStat.CriticalIncrement);

			// Integer per-mil scaling truncates, e.g. stat health 2003 with multiplier 1100 gives
			// 2203300 / 1000 = 2203.
			MaxHealth = (I.IA(CharacterStat.Health, Z, heroesData) * healthMultiplier) / 1000;
			CurrentHealth = MaxHealth;
			MaxMana = I.FA(constants);
			// Units start with full health and empty mana.
			CurrentMana = 0;
			BaseAttack = (I.IA(CharacterStat.Attack, Z, heroesData) * attackMultiplier) / 1000;
			BaseDefense = (I.IA(CharacterStat.Defense, Z, heroesData) * defenseMultiplier) / 1000;
			// The array must be longer than the largest StatusEffectType value used as an index.
			CurrentStatusEffects = new XAI[OAI.I];

			if (specialData != null)
			{
				// The special's status effects are resolved from the configuration only when
				// specialData.I is set; otherwise EMF receives null.
				var statusEffects = specialData.I ? constants.EA(specialData.StatusEffects) : null;
				// EMF gets BaseAttack as it stands now, so a later change to BaseAttack (as TVF
				// makes) is not seen here.
				Special = new EMF(specialData, statusEffects, progress.SpecialLevel, BaseAttack);
			}

			// The troop critical increment is added, not scaled per mil.
			BaseCriticalChancePerMil = definition.CriticalChancePerMil + criticalIncrement;
		}

		/// <summary>
		/// Attack base used by WF and FI; TVF overrides it to apply PvP multipliers.
		/// </summary>
		protected virtual int KF(bool useSpecial)
		{
			return BaseAttack;
		}
		
		/// <summary>
		/// Splits the multiplier into a boost part (at least 1000) and a reduction part (at most
		/// 1000); buffs add their excess over 1000 to the boost and debuffs scale the reduction.
		/// With useSpecial the special must be non-null. Example: Special.RA 1500 and bonus 200
		/// give 1500 + 300 = 1800, so the boost is 1800 and the reduction 1000; an AttackModifier
		/// LA of 800 makes the reduction 800, and a base of 1000 yields 1000 * 1800 * 800 / 1000000
		/// = 1440.
		/// </summary>
		public int WF(bool useSpecial, int bonusAttackPerMil = 0)
		{
            var attackMultiplierPerMil = useSpecial ? Special.RA + Special.RA * bonusAttackPerMil / 1000 : 1000;
			var recalculatedAttackMultiplierPerMil = Math.Max(attackMultiplierPerMil, 1000);
			var reducedAttackMultiplierPerMil = Math.Min(attackMultiplierPerMil, 1000);

			AttackModifierSEI attackModifierStatusEffect = QF<AttackModifierSEI>(StatusEffectType.AttackModifier);
			if (attackModifierStatusEffect != null)
			{
				// A modifier at or above 1000 counts as a boost, anything lower as a reduction.
				if (attackModifierStatusEffect.LA >= 1000)
				{
					recalculatedAttackMultiplierPerMil += attackModifierStatusEffect.LA - 1000;
				}
				else
				{
					reducedAttackMultiplierPerMil = reducedAttackMultiplierPerMil * attackModifierStatusEffect.LA / 1000;
				}
			}

			GambleSEI gambleStatusEffect = QF<GambleSEI>(StatusEffectType.Gamble);
			if (gambleStatusEffect != null)
			{
				// Gamble and Berserk always add LA - 1000 to the boost, so an LA below 1000 lowers
				// it.
				recalculatedAttackMultiplierPerMil += gambleStatusEffect.LA - 1000;
			}

			BerserkSEI berserkStatusEffect = QF<BerserkSEI>(StatusEffectType.Berserk);
			if (berserkStatusEffect != null)
			{
				recalculatedAttackMultiplierPerMil += berserkStatusEffect.LA - 1000;
			}

			// The product is taken in long because two per-mil factors can push it past int range
			// before the division.
			var attack = ((long)KF(useSpecial)) * recalculatedAttackMultiplierPerMil * reducedAttackMultiplierPerMil / 1000000L;
			return (int)attack;
		}

		/// <summary>
		/// Works like WF: additive effects raise recalculatedDefensePerMil by their excess over
		/// 1000 and reducing effects multiply recalculatedDefenseMultiplierPerMil. Example:
		/// BaseDefense 500, DefenseModifier KF 1200 and CrushedDefense ZA 500 give 500 * 1200 * 500
		/// / 1000000 = 300.
		/// </summary>
		public int TF(bool isForSpecialSkill = false, ElementType elementoAttackingUnit = ElementType.None)
		{
			var recalculatedDefensePerMil = 1000;
			var recalculatedDefenseMultiplierPerMil = 1000;
			DefenseModifierSEI defenseModifierStatusEffect = QF<DefenseModifierSEI>(StatusEffectType.DefenseModifier);
			if (defenseModifierStatusEffect != null)
			{
				if (defenseModifierStatusEffect.KF >= 1000)
				{
					recalculatedDefensePerMil += defenseModifierStatusEffect.KF - 1000;
				}
				else
				{
					recalculatedDefenseMultiplierPerMil = recalculatedDefenseMultiplierPerMil * defenseModifierStatusEffect.KF / 1000;
				}
			}

			WAI soulConnectionStatusEffect = QF<WAI>(StatusEffectType.SoulConnection);
			if (soulConnectionStatusEffect != null)
			{
				recalculatedDefensePerMil += soulConnectionStatusEffect.KF - 1000;
			}

			CrushedDefenseSEI crushedDefenseStatusEffect = QF<CrushedDefenseSEI>(StatusEffectType.CrushedDefense);
			if (crushedDefenseStatusEffect != null)
			{
				recalculatedDefenseMultiplierPerMil = recalculatedDefenseMultiplierPerMil * crushedDefenseStatusEffect.ZA / 1000;
			}

			ElementBarrierSEI elementBarrierStatusEffect = QF<ElementBarrierSEI>(StatusEffectType.ElementBarrier);
			// The element barrier counts only against an attacker of the barrier's element FF.
			if (elementBarrierStatusEffect != null && elementoAttackingUnit == elementBarrierStatusEffect.FF)
			{
				recalculatedDefensePerMil += elementBarrierStatusEffect.KF - 1000;
			}

			// The special-skill defense modifier counts only when the defense is computed for a
			// special-skill hit, as AI does.
			if (isForSpecialSkill)
			{
				var specialSkillDefenseModifierStatusEffect = QF<UAI>(StatusEffectType.SpecialSkillDefenseModifier);
				if (specialSkillDefenseModifierStatusEffect != null)
				{
					recalculatedDefensePerMil += specialSkillDefenseModifierStatusEffect.KF - 1000;
				}
			}
			var defense =  (((long)BaseDefense) * recalculatedDefensePerMil * recalculatedDefenseMultiplierPerMil / 1000000L);
			return (int)defense;
		}

		/// <summary>
		/// Accuracy per mil: the modifier is added first and Gamble then scales the sum, e.g. (900
		/// + 100) * 800 / 1000 = 800.
		/// </summary>
		public int UF
		{
			get
			{
				var accuracy = I.AccuracyPerMil;
				AccuracyModifierSEI accuracyModifierStatusEffect = QF<AccuracyModifierSEI>(StatusEffectType.AccuracyModifier);
				if (accuracyModifierStatusEffect != null)
				{
					accuracy += accuracyModifierStatusEffect.XA;
				}
				GambleSEI gambleStatusEffect = QF<GambleSEI>(StatusEffectType.Gamble);
				if (gambleStatusEffect != null)
				{
					accuracy = accuracy * gambleStatusEffect.JF / 1000;
				}
				return accuracy;
			}
		}

		/// <summary>
		/// Dodge per mil, with the modifier added.
		/// </summary>
		public int OF
		{
			get
			{
				var dodgeChance = I.DodgePerMil;
				DodgeModifierSEI dodgeModifierStatusEffect = QF<DodgeModifierSEI>(StatusEffectType.DodgeModifier);
				if (dodgeModifierStatusEffect != null)
				{
					dodgeChance += dodgeModifierStatusEffect.AF;
				}
				return dodgeChance;
			}
		}

		/// <summary>
		/// Critical chance per mil, with the modifier added to the troop-adjusted base.
		/// </summary>
		public int XF
		{
			get
			{
				var criticalChance = BaseCriticalChancePerMil;
				CritModifierSEI critModifierStatusEffect = QF<CritModifierSEI>(StatusEffectType.CritModifier);
				if (critModifierStatusEffect != null)
				{
					criticalChance += critModifierStatusEffect.PA;
				}
				return criticalChance;
			}
		}

		public bool LF(StatusEffectType type)
		{
			return CurrentStatusEffects[(int)type] != null;
		}

		/// <summary>
		/// Returns null when the slot is empty; a slot holding a type other than T throws
		/// InvalidCastException.
		/// </summary>
		public T QF<T>(StatusEffectType type) where T : XAI
		{
			return (T)CurrentStatusEffects[(int)type];
		}

		/// <summary>
		/// Per-mil troop stat, falling back to TroopConfiguration defaults when the unit has no
		/// troop.
		/// </summary>
		private int DF(TroopStat stat)
		{
			return Troop == null ? TroopConfiguration.FA(stat) : Troop.JA(stat);
		}

		public virtual void FF(int damage, bool triggeredStatusEffects = true, bool isInstantDamage = false)
		{
			CurrentHealth = Math.Max(0, CurrentHealth - damage);

			BerserkSEI berserkStatusEffect = QF<BerserkSEI>(StatusEffectType.Berserk);
			if (berserkStatusEffect != null)
			{
				berserkStatusEffect.I++;
			}

			CrushedDefenseSEI crushedDefenseStatusEffect = QF<CrushedDefenseSEI>(StatusEffectType.CrushedDefense);
			if (crushedDefenseStatusEffect != null)
			{
				crushedDefenseStatusEffect.I++;
			}

			// When the unit dies and triggeredStatusEffects is true, the status-effect array is
			// passed to ZF.
			if (!GF && triggeredStatusEffects)
			{
				ZF();
			}
		}

		/// <summary>
		/// Scales healing by the troop HealingBonus and caps health at MaxHealth. A negative health
		/// is lifted to zero first. The returned value is the scaled amount, not the health
		/// actually gained: with bonus 1200, healing 100 returns 120 even when only 50 was missing.
		/// </summary>
		public int NF(int amount)
		{
			var healingBonus = DF(TroopStat.HealingBonus);
			var healed = (amount * healingBonus) / 1000;
			CurrentHealth = Math.Min(MaxHealth, Math.Max(0, CurrentHealth) + healed);
			return healed;
		}

		/// <summary>
		/// Only gains are blocked by ManaFreeze (returning 0) and scaled by the troop bonus and
		/// ManaGenerationModifier; losses pass unscaled. Mana is clamped to 0..MaxMana, but the
		/// returned value is the unclamped change.
		/// </summary>
		public int PF(int amount)
		{
			var mana = amount;
			if (amount > 0)
			{
				if (LF(StatusEffectType.ManaFreeze))
				{
					return 0;
				}
				var manaBonus = DF(TroopStat.ManaBonus);
				mana = (amount * manaBonus) / 1000;
				ManaGenerationModifierSEI manaGenerationModifierStatusEffect = QF<ManaGenerationModifierSEI>(StatusEffectType.ManaGenerationModifier);
				if (manaGenerationModifierStatusEffect != null)
				{
					mana = mana * manaGenerationModifierStatusEffect.EF / 1000;
				}
			}
			CurrentMana = Math.Max(Math.Min(MaxMana, CurrentMana + mana), 0);
			return mana;
		}

		/// <summary>
		/// Hands the status-effect array to XUF.I; FF calls this when the unit dies.
		/// </summary>
		public void ZF()
		{
			XUF.I<XAI>(CurrentStatusEffects);
		}

		/// <summary>
		/// Empties every slot whose effect has the given RF. Returns null both for BuffType.None
		/// and when nothing matched, so callers must test for null rather than for an empty list.
		/// </summary>
		public List<StatusEffectType> VF(BuffType buffType)
		{
			if (buffType == BuffType.None)
			{
				return null;
			}
			var removed = new List<StatusEffectType>();
			foreach (var statusEffect in CurrentStatusEffects)
			{
				if (statusEffect == null)
				{
					continue;
				}
				if (statusEffect.RF == buffType)
				{
					removed.Add(statusEffect.HF);
					CurrentStatusEffects[(int)statusEffect.HF] = null;
				}
			}
			return removed.Count == 0 ? null : removed;
		}

		/// <summary>
		/// Per-turn tick: a living unit gets each effect's GF result, and an effect is dropped and
		/// reported as a UBF once TurnsLeft is zero or less. GF is re-checked per slot, so after
		/// death every remaining effect is removed without ticking.
		/// </summary>
		public void BF(List<TBF> healthEffects, List<UBF> removedStatusEffects, IVF battle)
		{
			foreach (var statusEffect in CurrentStatusEffects)
			{
				if (statusEffect == null)
				{
					continue;
				}
				if (GF)
				{
					var healthEffect = statusEffect.GF(battle.TE(), this);
					if (healthEffect != null)
					{
						healthEffects.Add(healthEffect);
					}
				}
				if (statusEffect.TurnsLeft <= 0 || !GF)
				{
					removedStatusEffects.Add(new UBF(this, statusEffect.HF));
					CurrentStatusEffects[(int)statusEffect.HF] = null;
				}
			}
		}

		public void MF(XAI statusEffect)
		{
			CurrentStatusEffects[(int)statusEffect.HF] = statusEffect;
		}

		/// <summary>
		/// Sets mana to MaxMana minus the cost instead of subtracting from current mana. In
		/// percentage mode the decrement is per mil of MaxMana, e.g. MaxMana 100 and decrement 400
		/// cost 40 and leave 60; otherwise the whole bar is spent. The returned effect carries the
		/// negative mana and XA = true.
		/// </summary>
		public TBF KI(bool isPercentageMana, int decrement, IVF battle)
		{
			int manaSpent;
			if (isPercentageMana)
			{
				manaSpent = (decrement * MaxMana) / 1000;
			}
			else
			{
				manaSpent = MaxMana;
			}
			CurrentMana = MaxMana - manaSpent;
			return new TBF(battle.TE(), this, HealthEffectType.None, 0, -manaSpent, false) { XA = true };
		}

		/// <summary>
		/// First grants the target Special.YA per mil of its MaxMana through PF. Heal and Revival
		/// restore Special.RA per mil of the target's MaxHealth through NF. Damage builds attack
		/// from WF with the strong-element bonus (scaled again for non-KA units), passes it with
		/// the target's special-skill defense to battle.LJ, scales by battle.WI, then lets XJ and
		/// OJ adjust it before FF applies it.
		/// </summary>
		public TBF AI(RVF target, bool targetIsEnemy, BattleConfiguration constants, IVF battle)
		{
			var mana = target.MaxMana * Special.YA / 1000;
			mana = target.PF(mana);
			var isStrongElement = Special.GA == target.HF;
			var healthDelta = 0;
			var deltaHealthEffects = new List<TBF>();
			var step = battle.TE();
			var consumedStatusEffects = false;
			switch (Special.CA)
			{
				case HealthEffectType.Heal:
				case HealthEffectType.Revival:
					healthDelta = target.MaxHealth * Special.RA / 1000;
					healthDelta = target.NF(healthDelta);
					break;
				case HealthEffectType.Damage:
					var bonusAttackPerMil = isStrongElement ? constants.StrongElementSpecialDamageMultiplierIncrementPerMil : 0;
					var attack = WF(true, bonusAttackPerMil);
					if (!I.KA)
					{
						attack = (attack * constants.MonstersSpecialStrengthMultiplierPerMil) / 1000;
					}
					healthDelta = battle.LJ(attack, target.TF(true, HF), false, false, false, false, false, 0);
					if (Special.EA == TargetType.NearToTarget && !targetIsEnemy)
					{
						// Splash on a non-enemy target is halved but never below 1, e.g. 7 becomes
						// 3 and 1 stays 1.
						healthDelta = Math.Max(1, healthDelta / 2);
					}
					healthDelta = healthDelta * battle.WI / 1000;
					healthDelta = battle.XJ(target, healthDelta, deltaHealthEffects);
					if (Special.SA > 0)
					{
						// Drain is based on damage capped by the target's remaining health, with a
						// minimum of 1: damage 500 against 300 health with SA 200 drains 300 * 200
						// / 1000 = 60.
						var drainedHealth = Math.Max(1, Math.Min(healthDelta, target.CurrentHealth) * Special.SA / 1000);
						drainedHealth = NF(drainedHealth);
						deltaHealthEffects.Add(new TBF(battle.TE(), this, HealthEffectType.Heal, drainedHealth, 0, false));
					}
					consumedStatusEffects = battle.OJ(target, new List<RVF>
					{
						this
					}, healthDelta, deltaHealthEffects);
					// Damage is applied last, so the drain and OJ see the target's health before
					// the hit.
					target.FF(healthDelta);
					break;
			}
			return new TBF(step, target, Special.CA, healthDelta, mana, targetIsEnemy) { CA = deltaHealthEffects, HA = isStrongElement, EA = consumedStatusEffects };
		}

		/// <summary>
		/// Applies each of the special's status-effect templates whose TargetElement is All or the
		/// target's element. Each template is built with the special level, KF(true) and
		/// Special.LA, and each applied one is reported as a TBF tagged with its Id. Returns an
		/// empty list when the special has no templates.
		/// </summary>
		public List<TBF> FI(RVF target, IVF battle, bool targetIsEnemy)
		{
			var healthEffects = new List<TBF>();
			if (Special.Z == null)
			{
				return healthEffects;
			}
			for (var i = 0; i < Special.Z.Count; i++)
			{
				var statusEffectData = Special.Z[i];
				if (statusEffectData.TargetElement != ElementType.All && statusEffectData.TargetElement != target.HF)
				{
					continue;
				}
				target.MF(statusEffectData.Z(Special.Level, KF(true), Special.LA));
				healthEffects.Add(new TBF(battle.TE(), target, HealthEffectType.None, 0, 0, targetIsEnemy) { TA = statusEffectData.Id });
			}
			return healthEffects;
		}

		public TBF II(int step, BuffType buffType)
		{
			var removed = VF(buffType);
			// A null result from VF, meaning nothing removed, yields a null TBF.
			return removed == null ? null : new TBF(step, this, HealthEffectType.None, 0, 0, false) { WA = removed };
		}

		/// <summary>
		/// The XOR makes Revival target only dead units and every other type only living units.
		/// Heal additionally skips full-health units unless ignoreFullHealth is set.
		/// </summary>
		public bool JI(ElementType element, HealthEffectType healthEffectType, bool ignoreFullHealth)
		{
			return (element == ElementType.All || HF == element) && (GF ^ healthEffectType == HealthEffectType.Revival) && (ignoreFullHealth || healthEffectType != HealthEffectType.Heal || CurrentHealth < MaxHealth);
		}
		
		public override string ToString()
		{
			// Joins the non-null status effects with ", " between brackets for the summary line.
			var stringBuilder = new StringBuilder("[");
			foreach (var statusEffect in CurrentStatusEffects)
			{
				if (statusEffect == null)
				{
					continue;
				}
				if (stringBuilder.Length > 1)
				{
					stringBuilder.Append(", ");
				}
				stringBuilder.Append(statusEffect);
			}
			stringBuilder.Append("]");
			return string.Format("{0} id:{1}, level:{2}, index:{3}, health:{4}, max health:{5}, mana:{6}, max mana:{7}, status effects:{8}", new object[]
			{
				MA ? "Enemy" : "Hero",
				IF,
				JF,
				Index,
				CurrentHealth,
				MaxHealth,
				CurrentMana,
				MaxMana,
				stringBuilder
			});
		}
		
		public abstract bool MA
		{
			get;
		}

		public abstract bool AF(RVF target);
		
		protected readonly MBF I;
		
		protected readonly KMF Z;
		
		private int maxMana;
		
		private int currentHealth;
		
		private int currentMana;
		
		private int index;
		
		private EMF special;
		
		private XAI[] currentStatusEffects;
		
		private TroopInformation troop;
		
		private int maxHealth;
		
		private int baseAttack;
		
		private int baseDefense;
		
		private int baseCriticalChancePerMil;
	}
}
