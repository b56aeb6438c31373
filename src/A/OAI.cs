/*
 * Base class for status-effect definitions read from JSON. Each subclass reports its
 * StatusEffectType through StatusEffect, and _typesByTag pairs that tag with the concrete class. Z
 * turns a definition into a runtime effect instance by switching on the same tag and casting this
 * to the matching subclass. The tag a subclass reports, its table entry and its switch case must
 * therefore agree for every effect type.
 */
using System.Collections.Generic;
using Characters.Battle.StatusEffectInstances;
using Characters.Battle.StatusEffects;
using GameLogic.Battle;
using GameLogic.Characters.StatusEffects;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A {
  public abstract class OAI {
    /// <summary>
    /// Computed once, when the class is first initialised, from the StatusEffectType enum type, and
    /// shared by all subclasses.
    /// </summary>
    public static readonly int I = XUF.Z(typeof(StatusEffectType));

    /// <summary>
    /// Maps each StatusEffectType tag to the concrete definition class for polymorphic JSON. A new
    /// effect type needs an entry here as well as a case in Z.
    /// </summary>
    [UsedImplicitly]
    static readonly Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type> {
      { StatusEffectType.Poison, typeof(PoisonStatusEffect) },
      { StatusEffectType.Bleeding, typeof(BleedStatusEffect) },
      { StatusEffectType.Burn, typeof(BurnStatusEffect) },
      { StatusEffectType.AttackModifier, typeof(AttackModifierStatusEffect) },
      { StatusEffectType.FixedHealthRecovery, typeof(FixedHealthRecoveryStatusEffect) },
      { StatusEffectType.DodgeModifier, typeof(DodgeModifierStatusEffect) },
      { StatusEffectType.AccuracyModifier, typeof(AccuracyModifierStatusEffect) },
      { StatusEffectType.DefenseModifier, typeof(DefenseModifierStatusEffect) },
      { StatusEffectType.Paralyze, typeof(ParalyzeStatusEffect) },
      { StatusEffectType.SoulConnection, typeof(SoulConnectionStatusEffect) },
      { StatusEffectType.DamageDeflection, typeof(DamageDeflectionStatusEffect) },
      { StatusEffectType.Gamble, typeof(GambleStatusEffect) },
      { StatusEffectType.Berserk, typeof(BerserkStatusEffect) },
      { StatusEffectType.ManaFreeze, typeof(ManaFreezeStatusEffect) },
      { StatusEffectType.CrushedDefense, typeof(CrushedDefenseStatusEffect) },
      { StatusEffectType.CritModifier, typeof(CritModifierStatusEffect) },
      { StatusEffectType.ManaGenerationModifier, typeof(ManaGenerationModifierStatusEffect) },
      { StatusEffectType.ElementBarrier, typeof(ElementBarrierStatusEffect) },
      { StatusEffectType.SpecialSkillDefenseModifier, typeof(SpecialSkillDefenseModifierStatusEffect) }
    };

    [Json] public string Id;
    [Json] public BuffType Buff;
    /// <summary>
    /// Abstract and read-only, so each subclass fixes the tag in code instead of storing it per
    /// instance; TypeTag = true sets it apart from the plain [Json] fields.
    /// </summary>
    [Json(TypeTag = true)] public abstract StatusEffectType StatusEffect { get; }
    [Json] public ElementType TargetElement;

    /// <summary>
    /// Level and turnsDuration reach every effect built here, while amount goes only to the Poison
    /// and Burn instances and is ignored for the rest. A tag with no case returns null instead of
    /// throwing, so callers must check the result.
    /// </summary>
    public XAI Z(int level, int amount, int turnsDuration) {
      switch (StatusEffect) {
        case StatusEffectType.Poison:
          // Each cast succeeds only if the subclass reporting this tag is the class named for it;
          // a mismatch throws InvalidCastException.
          return new DamageOverTimeEffect((PoisonStatusEffect)this, level, amount, turnsDuration);
        case StatusEffectType.Bleeding:
          return new BleedSEI((BleedStatusEffect)this, level, turnsDuration);
        case StatusEffectType.Burn:
          return new BurnSEI((BurnStatusEffect)this, level, amount, turnsDuration);
        case StatusEffectType.AttackModifier:
          return new AttackModifierSEI((AttackModifierStatusEffect)this, level, turnsDuration);
        case StatusEffectType.FixedHealthRecovery:
          return new FixedHealthRecoverySEI((FixedHealthRecoveryStatusEffect)this, level, turnsDuration);
        case StatusEffectType.DodgeModifier:
          return new DodgeModifierSEI((DodgeModifierStatusEffect)this, level, turnsDuration);
        case StatusEffectType.AccuracyModifier:
          return new AccuracyModifierSEI((AccuracyModifierStatusEffect)this, level, turnsDuration);
        case StatusEffectType.DefenseModifier:
          return new DefenseModifierSEI((DefenseModifierStatusEffect)this, level, turnsDuration);
        case StatusEffectType.Paralyze:
          return new ParalyzeSEI((ParalyzeStatusEffect)this, level, turnsDuration);
        case StatusEffectType.SoulConnection:
          return new WAI((SoulConnectionStatusEffect)this, level, turnsDuration);
        case StatusEffectType.DamageDeflection:
          return new DamageDeflectionSEI((DamageDeflectionStatusEffect)this, level, turnsDuration);
        case StatusEffectType.Gamble:
          return new GambleSEI((GambleStatusEffect)this, level, turnsDuration);
        case StatusEffectType.Berserk:
          return new BerserkSEI((BerserkStatusEffect)this, level, turnsDuration);
        case StatusEffectType.ManaFreeze:
          return new ManaFreezeSEI((ManaFreezeStatusEffect)this, level, turnsDuration);
        case StatusEffectType.CrushedDefense:
          return new CrushedDefenseSEI((CrushedDefenseStatusEffect)this, level, turnsDuration);
        case StatusEffectType.CritModifier:
          return new CritModifierSEI((CritModifierStatusEffect)this, level, turnsDuration);
        case StatusEffectType.ManaGenerationModifier:
          return new ManaGenerationModifierSEI((ManaGenerationModifierStatusEffect)this, level, turnsDuration);
        case StatusEffectType.ElementBarrier:
          return new ElementBarrierSEI((ElementBarrierStatusEffect)this, level, turnsDuration);
        case StatusEffectType.SpecialSkillDefenseModifier:
          return new UAI((SpecialSkillDefenseModifierStatusEffect)this, level,
            turnsDuration);
        default:
          return null;
      }
    }
  }
}
