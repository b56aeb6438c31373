using A;
using GameLogicSupport.Json;

namespace GameLogic.Inbox
{
    /// <summary>
    /// Gives a mail's gifts to the player.
    /// </summary>
    public sealed class UFI : DNF
    {
        [Json] public string MailId;

        public override OperationType OperationType => OperationType.ApplyMail;
    }
}
