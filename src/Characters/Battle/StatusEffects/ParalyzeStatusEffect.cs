namespace Characters.Battle.StatusEffects
{
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;
    using GameLogic.Expressions;

    /// <summary>
    /// Carries no data. Its effect depends only on its type.
    /// </summary>
    public sealed class ParalyzeStatusEffect : TimeBasedStatusEffect
    {
        public override StatusEffectType StatusEffect
        {
            get
            {
                return StatusEffectType.Paralyze;
            }
        }
    }
}
