using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Special skill config of a hero or an enemy. Sides are written from the caster's side;
    /// multipliers are per mil and grow by their increment for every level above 1.
    /// </summary>
    public sealed class JMF
    {
        [Json] public string Id;
        [Json] public int MaxLevel;
        [Json] public HealthEffectType HealthEffect;
        [Json] public TargetType TypeOfTarget;
        [Json] public SideAffectedType SideAffected;
        [Json] public ElementType TargetElement;
        [Json] public int MultiplierPerMil;
        [Json(Optional = true)] public int MultiplierIncrementPerLevelPerMil;
        [Json(Optional = true)] public int ManaPerMil;
        [Json(Optional = true)] public ElementType StrongAttackElement;
        [Json(Optional = true)] public int DrainPerMil;
        [Json(Optional = true)] public BuffType BuffToRemove;
        [Json(Optional = true)] public SideAffectedType BuffRemovalSide;
        [Json(Optional = true)] public TargetType BuffRemovalTarget;
        [Json(Optional = true)] public List<string> StatusEffects = new List<string>();
        [Json(Optional = true)] public SideAffectedType StatusEffectsSide;
        [Json(Optional = true)] public TargetType StatusEffectsTarget;
        [Json(Optional = true)] public int StatusEffectTurns;

        public bool I
        {
            get { return StatusEffects != null && StatusEffects.Count > 0; }
        }
    }
}
