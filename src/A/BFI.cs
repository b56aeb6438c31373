using System;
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
            get { return AA || BuffToRemove != BuffType.None; }
        }

        public bool AA
        {
            get { return StatusEffects.Count > 0; }
        }

        /// <summary>
        /// Wraps another key mapper for the item description: "health" and "mana" are handled
        /// here and every other key goes to previous.
        /// </summary>
        public Func<string, string> IA(Func<string, string> previous)
        {
            return key =>
            {
                switch (key)
                {
                    case "health":
                        return HealthPoints.ToString();
                    case "mana":
                        return (Math.Abs(ManaRestoredPerMil) / 10).ToString("D") + "%";
                    default:
                        return previous(key);
                }
            };
        }
    }
}
