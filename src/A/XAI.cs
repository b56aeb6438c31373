/*
 * Base of an active status effect. It reads its id, buff and type from its definition, tracks the
 * turns left out of its starting duration, and maps the text keys turnsleft and turns to those
 * numbers. Each GF call spends one turn and leaves the effect's work to a subclass's
 * TriggerAction, which returns null by default.
 */
using GameLogic.Characters.StatusEffects;

namespace A {
  public abstract class XAI {
    protected readonly OAI definition;
    int _turnsDuration;
    int _turnsLeft;
    int _level;

    protected XAI(OAI def, int level, int turnsDuration) {
      definition = def;
      _turnsDuration = turnsDuration;
      // The count starts full, so an effect with a duration of 3 has 3 turns left before its first
      // GF call.
      _turnsLeft = _turnsDuration;
      _level = level;
    }

    public string CF => definition.Id;

    public BuffType RF => definition.Buff;

    public StatusEffectType HF => definition.StatusEffect;

    protected int TurnsDuration => _turnsDuration;

    public int TurnsLeft => _turnsLeft;

    protected int Level => _level;

    protected virtual TBF TriggerAction(int currentTurn, RVF gen) => null;

    /// <summary>
    /// The remaining turn count is decremented before TriggerAction runs, so an effect on its last turn
    /// reports 0 turns left while it triggers.
    /// </summary>
    public TBF GF(int currentTurn, RVF gen) {
      _turnsLeft--;

      return TriggerAction(currentTurn, gen);
    }

    public virtual string UA(string key) {
      switch (key) {
        case "turnsleft":
          return _turnsLeft.ToString();
        case "turns":
          return _turnsDuration.ToString();
        default:
          return string.Empty;
      }
    }

    public override string ToString() => $"{CF} (Turns: {_turnsLeft})";
  }
}
