using System.Collections.Generic;
using GameLogic.Inbox;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// The player's mails by id. Reading, applying or deleting an id that is not in the inbox does
    /// nothing.
    /// </summary>
    public sealed class InboxState : HFI
    {
        [Json] private Dictionary<string, SFI> _inbox;

        private HNF _state;

        public void Initialize(HNF state, bool isNew)
        {
            _state = state;
            if (isNew)
            {
                _inbox = new Dictionary<string, SFI>();
            }
        }

        /// <summary>
        /// Number of unread mails.
        /// </summary>
        public int Z
        {
            get
            {
                int count = 0;
                foreach (SFI mail in _inbox.Values)
                {
                    if (!mail.Read)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public IList<SFI> KA()
        {
            return new List<SFI>(_inbox.Values);
        }

        /// <summary>
        /// A mail already in the inbox is kept as it is, so a mail delivered twice is not doubled.
        /// </summary>
        public void AA(SFI a)
        {
            if (!_inbox.ContainsKey(a.Id))
            {
                _inbox.Add(a.Id, a);
            }
        }

        public void FA(TFI a)
        {
            SFI mail;
            if (_inbox.TryGetValue(a.MailId, out mail))
            {
                mail.Read = true;
            }
        }

        public void IA(UFI a)
        {
            SFI mail;
            if (_inbox.TryGetValue(a.MailId, out mail))
            {
                mail.Apply(_state);
            }
        }

        public void JA(OFI a)
        {
            _inbox.Remove(a.MailId);
        }
    }
}
