using GameLogic.Characters.StatusEffects;

namespace A {
  public sealed class UAI : XAI {
    public UAI(OAI def, int level, int turnsDuration) : base(def, level,
      turnsDuration) {
    }

    public int KF {
      get {
        // Although the constructor accepts any OAI, this cast throws unless the
        // definition is a SpecialSkillDefenseModifierStatusEffect.
        var def = (SpecialSkillDefenseModifierStatusEffect)definition;

        // Same linear per-level rule as WAI, but read from a
        // SpecialSkillDefenseModifierStatusEffect definition.
        return def.DefenseMultiplierPerMil + def.DefenseMultiplierIncrementPerLevelPerMil * (Level - 1);
      }
    }

    public override string UA(string key) =>
      key == "defense" ? FormatUtils.ConvertMultiplierToPercentageString(KF) : base.UA(key);
  }
}
