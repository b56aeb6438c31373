using System.Collections.Generic;
using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic.Inbox
{
    /// <summary>
    /// A mail carrying gifts. The gifts are given once; the flag is saved, so a reload does not
    /// give them again.
    /// </summary>
    public sealed class RFI : SFI
    {
        [Json] private bool _applied;
        [Json] private List<XCI> _donations;

        [UsedImplicitly]
        public RFI()
        {
        }

        public RFI(string id, long serverTime, string title, string body, List<XCI> donations) : base(id, serverTime, title, body)
        {
            _donations = donations;
        }

        public List<XCI> KA => _donations;

        public override MailType MailType => MailType.Donation;

        public override bool Applied => _applied;

        public override void Apply(HNF state)
        {
            XUF.GA(!Applied, "DonationMail.cs:31");
            state.LF.GiveEntities(_donations);
            _applied = true;
        }
    }
}
