/*
 * Special skill defence modifier definition: a per-mil defence multiplier and its per-level
 * increment, both loaded from JSON.
 */
using A;
using GameLogicSupport.Json;

namespace GameLogic.Characters.StatusEffects {
  public sealed class SpecialSkillDefenseModifierStatusEffect : OAI {
    [Json] public int DefenseMultiplierPerMil;
    [Json] public int DefenseMultiplierIncrementPerLevelPerMil;

    public override StatusEffectType StatusEffect => StatusEffectType.SpecialSkillDefenseModifier;
  }
}
