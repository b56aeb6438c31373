using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic.Inbox
{
    /// <summary>
    /// Delivers a new mail to the player's inbox.
    /// </summary>
    public sealed class IncomingMailOperation : ZNF
    {
        [Json] public SFI NewMail;

        [UsedImplicitly]
        public IncomingMailOperation()
        {
        }

        [PUF]
        public IncomingMailOperation(string id, SFI newMail) : base(id)
        {
            NewMail = newMail;
        }

        public override PendingOperationType OperationType => PendingOperationType.IncomingMail;

        public override void Z(HNF a)
        {
            a.YF.AA(NewMail);
        }
    }
}
