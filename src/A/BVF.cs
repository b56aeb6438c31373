/*
 * Update-teams operation carrying a serialized list of QMF teams and an integer DefenseTeamId.
 */
using System.Collections.Generic;
using GameLogic;

namespace A
{
    public sealed class BVF : OperationBase
    {
        // Parameters
        [GameLogicSupport.Json.Json]
        public List<QMF> Teams;
        [GameLogicSupport.Json.Json]
        public int DefenseTeamId;

        public override OperationType OperationType => OperationType.UpdateTeams;
    }
}
