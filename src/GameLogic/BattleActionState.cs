/*
 * Abstract base for battle actions; each subclass reports a fixed ActionType, which is marked as
 * the JSON type tag. _typesByTag pairs each BattleActionType with the subclass for it.
 */
using System;
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    public abstract class BattleActionState
    {
        [UsedImplicitly]
        static readonly Dictionary<object, Type> _typesByTag = new Dictionary<object, Type>
        {
            {BattleActionType.SwitchElements, typeof(OBF)},
            {BattleActionType.UseHeroSpecial, typeof(PBF)},
            {BattleActionType.UseItem, typeof(ZBF)},
            {BattleActionType.ReviveHeroes, typeof(WBF)},
            {BattleActionType.DebugWin, typeof(HVF)},
            {BattleActionType.TriggerSpecialElement, typeof(QBF)}
        };

        [Json(TypeTag = true)]
        public abstract BattleActionType ActionType { get; }

        protected BattleActionState()
        {
        }
    }
}
