using System;
using System.Collections.Generic;
using GameLogic.Battle;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic
{
    /// <summary>
    /// Base of the saved player actions; the tag map picks the concrete class when loading.
    /// </summary>
    public abstract class BattleActionState
    {
        [UsedImplicitly]
        static readonly Dictionary<object, Type> _typesByTag = new Dictionary<object, Type>
        {
            {BattleActionType.SwitchElements, typeof(SwitchElementsAction)},
            {BattleActionType.UseHeroSpecial, typeof(UseHeroSpecialAction)},
            {BattleActionType.UseItem, typeof(UseItemAction)},
            {BattleActionType.ReviveHeroes, typeof(ReviveHeroesAction)},
            {BattleActionType.DebugWin, typeof(DebugWinAction)},
            {BattleActionType.TriggerSpecialElement, typeof(TriggerSpecialElementAction)}
        };

        [Json(TypeTag = true)]
        public abstract BattleActionType ActionType { get; }

        protected BattleActionState()
        {
        }
    }
}
