/*
 * Pending operation for leaving an alliance, built from the alliance id. Applying it through Z
 * calls YA on the game logic's missions state.
 */
using GameLogic;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    public sealed class LPF : PendingOperation
    {
        [UsedImplicitly]
        public LPF()
        {
        }

        [PUF]
        public LPF(string allianceId) : base(allianceId)
        {
        }

        public override PendingOperationType OperationType
        {
            get { return PendingOperationType.AllianceLeft; }
        }

        public override void Z(HNF gameLogic)
        {
            gameLogic.MissionsState.YA();
        }
    }
}
