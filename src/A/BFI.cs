using System.Collections.Generic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;
using GameLogic.Items;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Battle item config: what the item does to its targets when used in battle.
    /// </summary>
    public sealed class BFI : NFI
    {
        [Json] public SideAffectedType SideAffected;
        [Json] public TargetType TypeOfTarget;
        [Json] public int HealthPoints;
        [Json] public HealthEffectType HealthEffect;
        [Json(Optional = true)] public int ManaRestoredPerMil;
        [Json] public int AmountLimitPerBattle;
        [Json] public ElementType TargetElement;
        [Json] public List<string> StatusEffects;
        [Json(Optional = true)] public BuffType BuffToRemove;
        [Json(Optional = true)] public UniqueEffectType UniqueEffect;
        [Json(Optional = true)] public int StatusEffectTurns;

        public override ItemType ItemType
        {
            get { return ItemType.Battle; }
        }

        /// <summary>
        /// Items that leave effects or remove them may be used on a unit at full health.
        /// </summary>
        public bool FA
        {
            get { return StatusEffects.Count > 0 || BuffToRemove != BuffType.None; }
        }
    }
}
