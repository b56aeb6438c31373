/*
 * Deals a fixed amount of damage each time it triggers. The amount is scaled once, at
 * construction, by a level-dependent multiplier taken from its poison definition. The same amount
 * is exposed to description keys, per turn and over the whole duration.
 */
using A;
using Characters.Battle.StatusEffects;

namespace GameLogic.Characters.StatusEffects {
  public sealed class DamageOverTimeEffect : XAI {
    private readonly int _amountPerTurn;

    public DamageOverTimeEffect(PoisonStatusEffect def, int level, int amountPerTurn, int turnsDuration) : base(
      def, level, turnsDuration) {
      // Integer per-mil scaling truncates: 40 per turn at level 3, with a 1000 base and 100 per
      // level, gives 40 * 1200 / 1000 = 48.
      _amountPerTurn = amountPerTurn * DamageMultiplier / 1000;
    }

    int DamageMultiplier {
      get {
        // The cast throws unless the definition passed in is a PoisonStatusEffect, which the
        // constructor signature guarantees.
        PoisonStatusEffect def = (PoisonStatusEffect)definition;

        return def.DamageMultiplierPerMil + def.DamageMultiplierIncrementPerLevelPerMil * (Level - 1);
      }
    }

    protected override TBF TriggerAction(int currentTurn, RVF gen) {
      gen.FF(_amountPerTurn, false, false);

      return new TBF(currentTurn, gen, HealthEffectType.Damage, _amountPerTurn, 0, false) {
        TA = CF
      };
    }

    public override string UA(string key) {
      switch (key) {
        case "damage":
          // Total over the whole duration: 48 per turn for 3 turns reads "144".
          return (_amountPerTurn * TurnsDuration).ToString("D");
        case "damageperturn":
          return _amountPerTurn.ToString("D");
        default:
          return base.UA(key);
      }
    }
  }
}
