using System;
using GameLogic.Battle;
using GameLogic.Characters.StatusEffects;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Status effect config. The main value is per mil and grows by ValuePerLevelPerMil for
    /// every level above 1; effects that count hits add ValuePerHitPerMil per hit, up to
    /// MaxNumberOfHits.
    /// </summary>
    public sealed class OAI
    {
        /// <summary>
        /// Number of status effect types; a unit keeps one effect per type.
        /// </summary>
        public static readonly int I = Enum.GetValues(typeof(StatusEffectType)).Length;

        [Json] public string Id;
        [Json] public StatusEffectType StatusEffect;
        [Json(Optional = true)] public BuffType Buff;
        [Json(Optional = true)] public ElementType TargetElement = ElementType.All;
        [Json(Optional = true)] public int ValuePerMil;
        [Json(Optional = true)] public int ValuePerLevelPerMil;
        [Json(Optional = true)] public int SecondValuePerMil;
        [Json(Optional = true)] public int ValuePerHitPerMil;
        [Json(Optional = true)] public int MaxNumberOfHits;
        [Json(Optional = true)] public ElementType StrongAgainst;

        /// <summary>
        /// Builds the effect a unit carries. amount is the source of damage over time: the
        /// caster's attack for specials, the item's health points for items.
        /// </summary>
        public XAI Z(int level, int amount, int turnsDuration)
        {
            switch (StatusEffect)
            {
                case StatusEffectType.AttackModifier:
                    return new CKI(this, level, turnsDuration);
                case StatusEffectType.Gamble:
                    return new FAI(this, level, turnsDuration);
                case StatusEffectType.Berserk:
                    return new HKI(this, level, turnsDuration);
                case StatusEffectType.DefenseModifier:
                    return new NKI(this, level, turnsDuration);
                case StatusEffectType.SoulConnection:
                    return new WAI(this, level, turnsDuration);
                case StatusEffectType.CrushedDefense:
                    return new XKI(this, level, turnsDuration);
                case StatusEffectType.ElementBarrier:
                    return new BKI(this, level, turnsDuration);
                case StatusEffectType.SpecialSkillDefenseModifier:
                    return new UAI(this, level, turnsDuration);
                case StatusEffectType.AccuracyModifier:
                    return new JKI(this, level, turnsDuration);
                case StatusEffectType.DodgeModifier:
                    return new ZKI(this, level, turnsDuration);
                case StatusEffectType.CritModifier:
                    return new UKI(this, level, turnsDuration);
                case StatusEffectType.ManaGenerationModifier:
                    return new CAI(this, level, turnsDuration);
                case StatusEffectType.DamageDeflection:
                    return new QKI(this, level, turnsDuration);
                default:
                    return new XAI(this, level, amount, turnsDuration);
            }
        }

        public int EA(int level)
        {
            return ValuePerMil + ValuePerLevelPerMil * (level - 1);
        }
    }
}
