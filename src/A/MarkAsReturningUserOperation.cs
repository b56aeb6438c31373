/*
 * A pending operation with no payload besides its id; its Z makes a single call,
 * MarkEligibleForReturningUserOffer on the state's LF member, so running it twice repeats that
 * call.
 */
using GameLogic;
using JetBrains.Annotations;

namespace A
{
    [QUF]
    public sealed class MarkAsReturningUserOperation : PendingOperation
    {
        [UsedImplicitly]
        public MarkAsReturningUserOperation()
        {
        }

        [PUF]
        public MarkAsReturningUserOperation(string id) : base(id)
        {
        }

        public override PendingOperationType OperationType => PendingOperationType.MarkAsReturningUser;

        public override void Z(HNF a)
        {
            a.LF.MarkEligibleForReturningUserOffer();
        }
    }
}
