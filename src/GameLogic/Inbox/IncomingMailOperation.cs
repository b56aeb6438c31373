/*
 * Pending operation of type IncomingMail holding one mail, built from an id and the mail; Z
 * applies it by passing NewMail to state.YF.AA.
 */
using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic.Inbox {
  [JsonPolymorphic]
  public sealed class IncomingMailOperation : PendingOperation {
    [Json] public SFI NewMail;
    [UsedImplicitly]
    public IncomingMailOperation() {}

    [PUF]
    public IncomingMailOperation(string id, SFI newMail)
      : base(id) {
      NewMail = newMail;
    }

    public override PendingOperationType OperationType => PendingOperationType.IncomingMail;

    public override void Z(HNF state) {
      state.YF.AA(NewMail);
    }
  }
}
