/*
 * A soul connection status effect whose defense multiplier grows linearly with its level.
 */
using GameLogic.Characters.StatusEffects;

namespace A {
  public sealed class WAI : XAI {
    public WAI(SoulConnectionStatusEffect def, int level, int turnsDuration) : base(def, level, turnsDuration) {
    }

    public int KF {
      get {
        var def = (SoulConnectionStatusEffect)definition;

        // The values are per mil: a base of 1000 plus 100 per level gives 1000 + 100 * 2 = 1200 at
        // level 3.
        return def.DefenseMultiplierPerMil + def.DefenseMultiplierPerLevelPerMil * (Level - 1);
      }
    }

    public override string UA(string key) =>
      key == "defense" ? FormatUtils.ConvertMultiplierToPercentageString(KF) : base.UA(key);
  }
}
