/*
 * Definition with no JSON fields that only identifies itself as Paralyze; ParalyzeSEI carries it
 * at runtime.
 */
namespace Characters.Battle.StatusEffects
{
    using A;
    using GameLogic.Battle;
    using GameLogic.Characters.StatusEffects;

    public sealed class ParalyzeStatusEffect : OAI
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
