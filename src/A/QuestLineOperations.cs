/*
 * Three operations that each carry only a list of active quest line ids. QuestsState consumes
 * them: it starts progress for each listed id, marks each listed line's end story as shown, or
 * removes every progress entry whose id is not listed.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    public sealed class StartQuestLineOperation : OperationBase
    {
        [Json] public List<int> ActiveQuestLineIds;

        public override OperationType OperationType => OperationType.StartQuestLine;
    }

    public sealed class ConcludeQuestLineOperation : OperationBase
    {
        [Json] public List<int> ActiveQuestLineIds;

        public override OperationType OperationType => OperationType.ConcludeQuestLine;
    }

    public sealed class RemoveOldQuestLinesOperation : OperationBase
    {
        [Json] public List<int> ActiveQuestLineIds;

        public override OperationType OperationType => OperationType.RemoveOldQuestLines;
    }
}
