/*
 * Pairs a target RVF with a status effect type; the constructor sets both public fields.
 */
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;

namespace A
{
    public sealed class UBF
    {
        public RVF I;
        public StatusEffectType Z;

        public UBF(RVF targetId, StatusEffectType statusEffectType)
        {
            I = targetId;
            Z = statusEffectType;
        }
    }
}
