/*
 * Soul connection status effect definition: a per-mil defence multiplier and a per-level amount,
 * both loaded from JSON.
 */
using A;
using GameLogicSupport.Json;

namespace GameLogic.Characters.StatusEffects {
  public sealed class SoulConnectionStatusEffect : OAI {
    [Json] public int DefenseMultiplierPerMil;
    [Json] public int DefenseMultiplierPerLevelPerMil;

    public override StatusEffectType StatusEffect => StatusEffectType.SoulConnection;
  }
}
