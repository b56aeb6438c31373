using System;
using System.Collections.Generic;
using Networking.Chat;

namespace A
{
    /// <summary>
    /// Chat: the messages of the global channel (LYA) and of the alliance channel (QYA), and all of
    /// them in arrival order (XYA). Chat lines come from the chat server; the alliance's events
    /// become system lines of the alliance channel. Messages of blocked players stay in the lists
    /// and are left out by the views through SOI.
    /// </summary>
    public sealed class UFF : Service
    {
        [SXF]
        private ServerConnection connection;

        [SXF]
        private ALA account;

        [SXF]
        private TQA alliances;

        private readonly List<OFF> globalMessages = new List<OFF>();
        private readonly List<OFF> allianceMessages = new List<OFF>();
        private readonly List<OFF> allMessages = new List<OFF>();

        private long globalSeenTime;

        public event Action NYA;

        public event Action PYA;

        public event Action DYA;

        public List<OFF> LYA => globalMessages;

        public List<OFF> QYA => allianceMessages;

        public List<OFF> XYA => allMessages;

        protected override void Initialize()
        {
            connection.AddChatHandler<ServerChatRequest>(OnChatMessage);
            alliances.AP += OnAllianceEvents;
            base.Initialize();
        }

        private void OnChatMessage(ServerChatRequest a)
        {
            Add(new OFF
            {
                I = a.AllianceId != 0 ? ChatChannel.Alliance : ChatChannel.Global,
                FA = a.Name,
                AA = a.PlayerId,
                JA = a.AvatarId,
                EA = JQF.ZA(a.Text),
                KA = a.Time,
                Z = ChatMessageType.User,
                CA = a.Developer
            });
        }

        /// <summary>
        /// A fresh batch after a reconnect replaces the alliance channel's lines. A join request
        /// becomes a pending request of its sender; any other event a system line named after it.
        /// </summary>
        private void OnAllianceEvents(List<UPF> a, bool reset)
        {
            if (reset)
            {
                allMessages.RemoveAll(m => m.I == ChatChannel.Alliance);
                allianceMessages.Clear();
            }

            foreach (UPF item in a)
            {
                string source = item.SourcePlayer != null ? item.SourcePlayer.Name : string.Empty;
                string target = item.TargetPlayer != null ? item.TargetPlayer.Name : string.Empty;
                bool joinRequest = item.Type == "joinrequest";
                allianceMessages.Add(Track(new OFF
                {
                    I = ChatChannel.Alliance,
                    FA = source,
                    AA = item.SourcePlayer != null ? item.SourcePlayer.Id : null,
                    JA = item.SourcePlayer != null ? item.SourcePlayer.AvatarId : null,
                    EA = new EQF("alliance.chat." + item.Type, source, target),
                    KA = item.Timestamp,
                    Z = joinRequest ? ChatMessageType.PendingJoinRequest : ChatMessageType.System,
                    IA = item.SourcePlayer != null ? item.SourcePlayer.Id : null
                }));
            }

            GVN.I(PYA);
            GVN.I(DYA);
        }

        private OFF Track(OFF a)
        {
            allMessages.Add(a);
            return a;
        }

        private void Add(OFF a)
        {
            Track(a);
            if (a.I == ChatChannel.Alliance)
            {
                allianceMessages.Add(a);
                GVN.I(PYA);
            }
            else
            {
                globalMessages.Add(a);
                GVN.I(NYA);
            }
            GVN.I(DYA);
        }

        public void GOI(string text)
        {
            connection.SendChat(new ClientChatRequest { Text = text });
        }

        public void YOI(string text)
        {
            connection.SendChat(new ClientChatRequest { Text = text, IsAlliance = true });
        }

        /// <summary>
        /// True for a message of a player the player has blocked.
        /// </summary>
        public bool SOI(OFF a)
        {
            return a.AA != null && account.RXF.QA.BlockedPlayers.ContainsKey(a.AA);
        }

        /// <summary>
        /// Time of the newest alliance message, 0 with none.
        /// </summary>
        public long HOI()
        {
            return allianceMessages.Count == 0 ? 0L : allianceMessages[allianceMessages.Count - 1].KA;
        }

        /// <summary>
        /// Alliance messages newer than the last time the alliance chat was seen, blocked players'
        /// left out.
        /// </summary>
        public int ROI()
        {
            long seen = account.RXF.LastAllianceChatSeenTime;
            int count = 0;
            foreach (OFF message in allianceMessages)
            {
                if (message.KA > seen && !SOI(message))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// The global channel is being looked at: its newest message counts as seen.
        /// </summary>
        public void WOI()
        {
            globalSeenTime = globalMessages.Count == 0 ? globalSeenTime : globalMessages[globalMessages.Count - 1].KA;
        }

        /// <summary>
        /// The blocked players changed: every view rebuilds its lists.
        /// </summary>
        public void ZUI()
        {
            GVN.I(NYA);
            GVN.I(PYA);
            GVN.I(DYA);
        }
    }
}
