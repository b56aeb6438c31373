using System.Collections.Generic;
using GameLogic.Battle;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// Base of the player's battle actions, kept in the battle log and replayed from it. The JSON
    /// type tag picks the concrete class from _typesByTag.
    /// </summary>
    public abstract class QZF
    {
        [UsedImplicitly]
        static readonly Dictionary<object, System.Type> _typesByTag = new Dictionary<object, System.Type> {
            { BattleActionType.SwitchElements, typeof(OBF) },
            { BattleActionType.UseHeroSpecial, typeof(PBF) },
            { BattleActionType.UseItem, typeof(ZBF) },
            { BattleActionType.ReviveHeroes, typeof(WBF) },
            { BattleActionType.DebugWin, typeof(HVF) },
            { BattleActionType.TriggerSpecialElement, typeof(QBF) }
        };

        [Json(TypeTag = true)]
        public abstract BattleActionType ActionType { get; }
    }
}
