/*
 * Rematch-PvP-raid operation that carries no parameters of its own.
 */
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    public sealed class PVF : OperationBase
    {
        public override OperationType OperationType => OperationType.RematchPvpRaid;
    }
}
