/*
 * Runs a chat screen with a global and an alliance channel. RFF is shown through GMA, which
 * subscribes to connection and chat service events. On each event it rebuilds WFF display records
 * from the chat service's message lists and hands the current channel's list to the view in IG.
 * QMA removes those same subscriptions, so every GMA needs a matching QMA. SFF is a list cell that
 * measures and fills itself from one WFF and calls back into the controller through the record's
 * CA field for profile menus and join-request answers. TFF only exposes a serialized frame under a
 * fixed tracking id.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// Holds the selected channel and the two built message lists. The lists are public and rebuilt
    /// in place, so any holder of a reference sees their contents replaced on each refresh.
    /// </summary>
    public sealed class RFF : XTA, HFF
    {
        #region Fields

        /// <summary>
        /// Global channel records, cleared and refilled by RefreshGlobalMessages and passed to the
        /// view only while the global channel is selected.
        /// </summary>
        public readonly List<WFF> XGA = new List<WFF>();
        /// <summary>
        /// Alliance channel records, cleared and refilled by RefreshAllianceMessages and passed to
        /// the view only while the alliance channel is selected.
        /// </summary>
        public readonly List<WFF> LGA = new List<WFF>();

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private QFF IG;

        [SXF]
        private ServerConnection connection;

        [SXF]
        private OWA gameData;

        [SXF]
        private UFF chatService;

        [SXF]
        private TQA allianceService;

        [SXF]
        private ALA playerService;

        /// <summary>
        /// Starts at the enum's default value and survives hide and show, because GMA passes the
        /// stored channel back into AUI.
        /// </summary>
        private ChatChannel currentChannel;
        /// <summary>
        /// Lets AUI skip reloading when the same channel is chosen again. GMA clears it so the
        /// first AUI after showing always reloads.
        /// </summary>
        private bool isInitialized;

        #endregion Fields

        #region Properties

        public override string LA
        {
            get { return "Chat"; }
        }

        public override GameObject XMA
        {
            get { return IG.gameObject; }
        }

        public override bool LMA
        {
            get { return true; }
        }

        public override bool HMA
        {
            get { return true; }
        }

        public bool KUI
        {
            get { return gameData.PA.Alliance.Enabled; }
        }

        public bool JZF
        {
            // True when the player belongs to an alliance, judged only by the current alliance
            // being non-null.
            get { return allianceService.CurrentAlliance != null; }
        }

        #endregion Properties

        #region Instance methods

        /// <summary>
        /// Activates the view and applies the configured message length and the connection's
        /// current value. It then subscribes IG.EF to connection changes and both refresh methods
        /// to chat service events. Clearing isInitialized before AUI forces the stored channel to
        /// reload even though it has not changed.
        /// </summary>
        public override void GMA()
        {
            XMA.SetActive(true);
            IG.FF(gameData.PA.Chat.ChatMessageLength);
            IG.EF(connection.NJJ);
            connection.MZA += IG.EF;

            chatService.NYA += RefreshGlobalMessages;
            chatService.PYA += RefreshAllianceMessages;
            IG.WF(chatService.ROI());

            isInitialized = false;

            JRF.UA += SUI;

            AUI(currentChannel);
        }

        /// <summary>
        /// Switches the view's tab for the given channel and records the choice. Unlike AUI, it
        /// fetches and refreshes nothing.
        /// </summary>
        public void ECF(ChatChannel newChannel)
        {
            NHF(ref IG);
            switch (newChannel)
            {
                case ChatChannel.Global:
                    IG.AF(this, TabType.ChatGlobal);
                    break;

                case ChatChannel.Alliance:
                    IG.AF(this, TabType.ChatAlliance);
                    break;
            }

            currentChannel = newChannel;
        }

        /// <summary>
        /// Example: after GMA with currentChannel Global, isInitialized is false, so the Global
        /// branch runs chatService.WOI, the one-time guidelines check and a refresh. A second call
        /// with Global then returns at once.
        /// </summary>
        public void AUI(ChatChannel newChannel)
        {
            if (isInitialized &&
                currentChannel == newChannel)
            {
                return;
            }

            currentChannel = newChannel;

            switch (currentChannel)
            {
                case ChatChannel.Global:
                    chatService.WOI();
                    ShowGuidelinesOnce();
                    RefreshGlobalMessages();
                    break;

                case ChatChannel.Alliance:
                    RefreshAllianceMessages();
                    break;
            }

            isInitialized = true;
        }

        /// <summary>
        /// Refreshes only the current channel's list. The other list keeps its old contents until
        /// its own event fires.
        /// </summary>
        public void FUI()
        {
            switch (currentChannel)
            {
                case ChatChannel.Global:
                    RefreshGlobalMessages();
                    break;

                case ChatChannel.Alliance:
                    RefreshAllianceMessages();
                    break;
            }
        }

        /// <summary>
        /// Removes the handlers GMA added, using the same method groups, so a hidden screen stops
        /// reacting to connection, chat and room events.
        /// </summary>
        public override void QMA()
        {
            XMA.SetActive(false);
            connection.MZA -= IG.EF;

            chatService.NYA -= RefreshGlobalMessages;
            chatService.PYA -= RefreshAllianceMessages;

            JRF.UA -= SUI;
        }

        /// <summary>
        /// Sends through the current channel's send call, then appends a local copy built by
        /// AddOwnMessage. Any other channel value sends nothing but still appends.
        /// </summary>
        public void IUI(string text)
        {
            switch (currentChannel)
            {
                case ChatChannel.Global:
                    chatService.GOI(text);
                    break;

                case ChatChannel.Alliance:
                    chatService.YOI(text);
                    break;
            }

            AddOwnMessage(text);
        }

        /// <summary>
        /// Builds a User record from the player's own name and avatar, stamped with OTF.JA. It sets
        /// no account id (JA) or CA, so IKF leaves the cell's tap callback null for it.
        /// </summary>
        private void AddOwnMessage(string text)
        {
            Sprite avatarSprite = GetAvatarSprite(playerService.RXF.QA.AvatarId);
            string name = playerService.RXF.QA.Name;

            WFF msg = new WFF
            {
                AA = avatarSprite,
                FA = JQF.ZA(text),
                I = name,
                KA = OTF.JA,
                IA = ChatMessageType.User,
            };

            IG.HF(msg);
        }

        public void ZNF()
        {
            WW.YWF();
        }

        /// <summary>
        /// Chooses the info variant: ComingSoon when alliances are disabled in the game data,
        /// otherwise NotJoined.
        /// </summary>
        public void EUI()
        {
            if (!gameData.PA.Alliance.Enabled)
            {
                WW.BTF(AllianceInfoType.ComingSoon);
                return;
            }

            WW.BTF(AllianceInfoType.NotJoined);
        }

        /// <summary>
        /// Rebuilds XGA from chatService.LYA, skipping entries for which chatService.SOI returns
        /// true. Field names shift between source and record: item.FA becomes I, which SFF uses as
        /// the author name, and item.EA becomes FA, which SFF measures and shows as the body. This
        /// mapping and SFF must change together.
        /// </summary>
        private void RefreshGlobalMessages()
        {
            XGA.Clear();
            foreach (OFF item in chatService.LYA)
            {
                if (chatService.SOI(item))
                {
                    continue;
                }

                Sprite avatarSprite = GetAvatarSprite(item.JA);
                WFF msg = new WFF
                {
                    I = item.FA,
                    JA = item.AA,
                    FA = item.EA,
                    KA = item.KA,
                    AA = avatarSprite,
                    IA = item.Z,
                    CA = this,
                    EA = item.CA,
                };

                XGA.Add(msg);
            }

            // The list is rebuilt whichever channel is selected, but it is pushed to the view only
            // for Global.
            switch (currentChannel)
            {
                case ChatChannel.Global:
                    IG.RF(XGA);
                    break;
            }
        }

        /// <summary>
        /// Null or empty ids get the icon table's Z sprite instead of a lookup by id.
        /// </summary>
        private Sprite GetAvatarSprite(string avatarId)
        {
            ITA iconTable = gameData.AF;
            if (string.IsNullOrEmpty(avatarId))
            {
                return iconTable.Z;
            }

            return iconTable.KA(avatarId);
        }

        /// <summary>
        /// Differs from the global rebuild in three ways. System messages get no avatar. Their name
        /// is colored yellow through JQF.GI. item.IA is copied into the record's Z, which SFF
        /// passes into the accepted and rejected join-request texts.
        /// </summary>
        private void RefreshAllianceMessages()
        {
            LGA.Clear();
            foreach (OFF item in chatService.QYA)
            {
                if (chatService.SOI(item))
                {
                    continue;
                }

                Sprite avatarSprite;
                if (item.Z == ChatMessageType.System)
                {
                    avatarSprite = null;
                }
                else
                {
                    avatarSprite = GetAvatarSprite(item.JA);
                }

                string name;
                if (item.Z == ChatMessageType.System)
                {
                    name = JQF.GI(item.FA, Color.yellow);
                }
                else
                {
                    name = item.FA;
                }

                WFF msg = new WFF
                {
                    I = name,
                    FA = item.EA,
                    Z = item.IA,
                    KA = item.KA,
                    AA = avatarSprite,
                    IA = item.Z,
                    JA = item.AA,
                    CA = this,
                    EA = item.CA,
                };

                LGA.Add(msg);
            }

            // The view update and the playerService.XQF call with chatService.HOI happen only on
            // the alliance channel. IG.WF is updated on every call.
            if (currentChannel == ChatChannel.Alliance)
            {
                IG.RF(LGA);
                playerService.XQF(chatService.HOI());
            }

            IG.WF(chatService.ROI());
        }

        /// <summary>
        /// Forwards to allianceService.VZF. On failure the error string goes both to the caller's
        /// onError through GVN.I and to WW.ZSF. SFF compares that string against
        /// already_in_alliance_other to decide whether to re-enable its buttons.
        /// </summary>
        public void MKF(
            string         uniqueId,
            System.Action  onSuccess,
            Action<string> onError)
        {
            allianceService.VZF(
                uniqueId,
                onSuccess,
                e =>
                {
                    GVN.I(onError, e);
                    WW.ZSF(e);
                });
        }

        /// <summary>
        /// Same flow as MKF through allianceService.BZF, except the caller's onError takes no
        /// argument; the error string only reaches WW.ZSF.
        /// </summary>
        public void KAF(
            string        accountId,
            System.Action onSuccess,
            System.Action onError)
        {
            allianceService.BZF(
                accountId,
                onSuccess,
                e =>
                {
                    GVN.I(onError);
                    WW.ZSF(e);
                });
        }

        /// <summary>
        /// Opens a three-button menu anchored below anchor for a message's author, and opens
        /// nothing when the account is the local player's own. The local functions capture these
        /// arguments, so the later block or report confirmations act on the message the menu was
        /// opened from.
        /// </summary>
        public void AAF(
            string                    accountId,
            string                    name,
            string                    messageBody,
            long                      playerCreatedAt,
            RectTransform             anchor)
        {
            if (accountId ==
                connection.PlayerId)
            {
                return;
            }

            WW.QHF(
                EQF.RA(string.Empty),
                anchor,
                GGA.VerticalPosition.Bottom,
                new EHA("chat.viewprofile", ViewProfile, ZHA.ButtonStyle.Normal, false),
                new EHA("chat.block", ConfirmBlock, ZHA.ButtonStyle.Normal, false),
                new EHA("chat.report", ConfirmReport, ZHA.ButtonStyle.Normal, false));

            void ViewProfile() =>
                WW.PGF(accountId, false);

            void ConfirmBlock() =>
                WW.WWF(
                    "BlockPlayer",
                    EQF.RA("blockplayer.title"),
                    new EQF("blockplayer.message", name),
                    DialogType.Normal,
                    new EHA("common.no"),
                    new EHA(
                        "common.yes",
                        Block,
                        ZHA.ButtonStyle.Normal,
                        false));

            void ConfirmReport() =>
                WW.WWF(
                    "ReportPlayer",
                    EQF.RA("reportplayer.title"),
                    new EQF("reportplayer.message", name),
                    DialogType.Normal,
                    new EHA("common.no"),
                    new EHA(
                        "chat.report",
                        Report,
                        ZHA.ButtonStyle.Red,
                        false));

            // Block passes the message body and time along; Report passes only the time.
            void Block() =>
                BlockPlayer(accountId, messageBody, playerCreatedAt);

            void Report() =>
                ReportPlayer(accountId, playerCreatedAt);
        }

        public void FAF()
        {
            WW.XUF();
        }

        /// <summary>
        /// Stops with a notice when playerService.RXF.QA.JA is false. Otherwise the request says
        /// where the message was seen: the JRF.AF room on the global channel, or the current
        /// alliance id on the alliance channel. The unused slot is null or 0.
        /// </summary>
        private void BlockPlayer(
            string accountId,
            string message,
            long   messageTime)
        {
            if (!playerService.RXF.QA.JA)
            {
                WW.NSF(EQF.RA("blockplayer.limitreached"));
                return;
            }

            string chatRoom =
                currentChannel == ChatChannel.Global ? JRF.AF : null;
            int allianceId = currentChannel == ChatChannel.Alliance
                ? allianceService.CurrentAlliance.Id
                : 0;

            playerService.NXF(accountId, message, messageTime, chatRoom, allianceId);

            WW.YWF();
            chatService.ZUI();
        }

        /// <summary>
        /// Builds the same room or alliance choice as BlockPlayer and sends a ReportPlayerRequest.
        /// OnReportSent is the success callback and WW.PSF is the second callback. WW.YWF runs
        /// right after sending, without waiting for the reply.
        /// </summary>
        private void ReportPlayer(
            string accountId,
            long   messageTime)
        {
            string chatRoom =
                currentChannel == ChatChannel.Global ? JRF.AF : null;
            int allianceId = currentChannel == ChatChannel.Alliance
                ? allianceService.CurrentAlliance.Id
                : 0;

            connection.OEJ<ReportPlayerRequest, ReportPlayerResponse>(
                new ReportPlayerRequest
                {
                    PlayerId      = accountId,
                    MessageTime   = messageTime,
                    ChatRoom      = chatRoom,
                    AllianceId    = allianceId,
                },
                OnReportSent,
                WW.PSF);

            WW.YWF();
        }

        /// <summary>
        /// Opens a two-button menu below anchor that hands straight to WW.UUF and WW.PTF.
        /// </summary>
        public void YUI(
            RectTransform anchor)
        {
            WW.QHF(
                EQF.RA(string.Empty),
                anchor,
                GGA.VerticalPosition.Bottom,
                new EHA(
                    "chat.rooms",
                    WW.UUF,
                    ZHA.ButtonStyle.Normal,
                    false),
                new EHA(
                    "blockedplayers.title",
                    WW.PTF,
                    ZHA.ButtonStyle.Normal,
                    false));
        }

        /// <summary>
        /// Runs on each JRF.UA event while the screen is shown, sending the room_changed key with
        /// true through connection.KEJ.
        /// </summary>
        public void SUI()
        {
            connection.KEJ("room_changed", true);
        }

        /// <summary>
        /// JRF.IF is a persistent flag. The first global-channel load sets it and calls WW.XUF, and
        /// later loads skip both. Setting it before the call keeps it set even if that call throws.
        /// </summary>
        private void ShowGuidelinesOnce()
        {
            if (JRF.IF)
            {
                return;
            }

            JRF.IF = true;
            WW.XUF();
        }

        private void OnReportSent(ReportPlayerResponse response)
        {
            WW.NSF(EQF.RA("chat.reportsent"));
        }

        #endregion Instance methods
    }

    /// <summary>
    /// List cell for one WFF. The list obtains its height through FKF and fills it through IKF.
    /// </summary>
    public sealed class SFF :
        MonoBehaviour,
        LQF<WFF>
    {
        #region Fields

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private XHA SF;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private Image MGA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private FHA RR;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private AYA EKA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private AYA KYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private AYA RF;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private AYA AYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private AYA FYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private AYA IYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private AYA JYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private GameObject EYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private GameObject NT;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private GameObject CYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private GameObject RYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private GameObject HYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private GameObject GYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private XHA YYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private XHA SYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private XHA WYA;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private RectTransform TYA;

        private int minSize;
        private int maxSize;
        private float scaleDuration;

        #endregion Fields

        #region Instance methods

        /// <summary>
        /// Lays out the body text using RF's PF setting, measures it with the type's text
        /// component, and adds the per-type base height. Example: a Guidelines record measuring 80
        /// returns 120 + 80 = 200. An inactive cell returns 140 without measuring.
        /// </summary>
        int LQF<WFF>.FKF(WFF data)
        {
            if (!gameObject.activeInHierarchy)
            {
                return 140;
            }

            XDF layout = new XDF();
            layout.SA(
                JQF.WF(data.FA),
                XYA.LA.NA(RF.PF));

            return GetBaseHeight(data.IA) + (int)GetBodyText(data.IA).CI(layout);
        }

        /// <summary>
        /// System and Guidelines records have their own text components; every other type uses RF.
        /// </summary>
        private AYA GetBodyText(ChatMessageType chatMessageType)
        {
            switch (chatMessageType)
            {
                case ChatMessageType.System:
                    return FYA;

                case ChatMessageType.Guidelines:
                    return JYA;

                default:
                    return RF;
            }
        }

        /// <summary>
        /// Types without a case fall back to 65, the same as System.
        /// </summary>
        private int GetBaseHeight(ChatMessageType chatMessageType)
        {
            switch (chatMessageType)
            {
                case ChatMessageType.User:
                    return 140;

                case ChatMessageType.System:
                    return 65;

                case ChatMessageType.PendingJoinRequest:
                    return 340;

                case ChatMessageType.AcceptedJoinRequest:
                case ChatMessageType.RejectedJoinRequest:
                    return 240;

                case ChatMessageType.Guidelines:
                    return 120;

                default:
                    return 65;
            }
        }

        /// <summary>
        /// The tap callback is set only for non-system records that carry an account id, and it
        /// passes the cell's TYA as the menu anchor. System records fill only IYA and FYA. Other
        /// records fill name, avatar, time and body, and clear FYA so text from an earlier bind
        /// does not stay visible.
        /// </summary>
        public void IKF(WFF data)
        {
            bool isSystem = data.IA == ChatMessageType.System;
            bool isGuidelines = data.IA == ChatMessageType.Guidelines;

            if (isSystem ||
                string.IsNullOrEmpty(data.JA))
            {
                SF.LF = null;
            }
            else
            {
                SF.LF = () =>
                    data.CA.AAF(
                        data.JA,
                        data.I,
                        JQF.WF(data.FA),
                        data.KA,
                        TYA);
            }

            if (isSystem)
            {
                IYA.VF(data.RA);
                FYA.VF(data.FA);
            }
            else
            {
                EKA.KI(data.I);
                MGA.sprite = data.AA;
                KYA.VF(data.RA);
                RF.VF(data.FA);
                FYA.KI(string.Empty);
            }

            EYA.SetActive(isSystem);
            NT.SetActive(!isSystem && !isGuidelines);
            RF.gameObject.SetActive(!isSystem && !isGuidelines);
            GYA.SetActive(isGuidelines);
            RR.EA = isGuidelines ? BackgroundStyle.Guidelines : BackgroundStyle.Message;
            // HYA is optional. Unity's object truth test skips it when it is unassigned or
            // destroyed.
            if (HYA)
            {
                HYA.SetActive(data.EA);
            }

            // Clears guideline text on non-guideline binds for the same reason FYA is cleared
            // above.
            if (!isGuidelines)
            {
                JYA.KI(string.Empty);
            }

            UpdateMessageActions(data);
        }

        /// <summary>
        /// Shows the action area CYA for join-request and result types and hides it for others.
        /// Answer callbacks disable both buttons, then on success change the record's IA and re-run
        /// this method so the cell shows the result text. The AYA null check skips that if the cell
        /// was destroyed meanwhile. Because IA changes on the shared record, later binds of the
        /// same record show the result too.
        /// </summary>
        private void UpdateMessageActions(WFF chatMessageData)
        {
            switch (chatMessageData.IA)
            {
                case ChatMessageType.PendingJoinRequest:
                    AYA.VF(EQF.RA("alliance.chat.joinrequest"));
                    CYA.SetActive(true);
                    RYA.SetActive(true);
                    SetJoinButtonsInteractable(true);

                    SYA.LF = () =>
                    {
                        SetJoinButtonsInteractable(false);
                        chatMessageData.CA.MKF(
                            chatMessageData.JA,
                            () =>
                            {
                                chatMessageData.IA =
                                    ChatMessageType.AcceptedJoinRequest;
                                if (AYA == null)
                                {
                                    return;
                                }

                                UpdateMessageActions(chatMessageData);
                            },
                            e =>
                            {
                                // An accept failure re-enables the buttons except when the error
                                // is already_in_alliance_other, which leaves them disabled.
                                if (e != "already_in_alliance_other")
                                {
                                    SetJoinButtonsInteractable(true);
                                }
                            });
                    };

                    WYA.LF = () =>
                    {
                        SetJoinButtonsInteractable(false);
                        chatMessageData.CA.KAF(
                            chatMessageData.JA,
                            () =>
                            {
                                chatMessageData.IA =
                                    ChatMessageType.RejectedJoinRequest;
                                if (AYA == null)
                                {
                                    return;
                                }

                                UpdateMessageActions(chatMessageData);
                            },
                            () =>
                            {
                                SetJoinButtonsInteractable(true);
                            });
                    };
                    break;

                case ChatMessageType.AcceptedJoinRequest:
                    AYA.VF("alliance.chat.joinrequest.accepted",
                           chatMessageData.Z);
                    CYA.SetActive(true);
                    RYA.SetActive(false);
                    break;

                case ChatMessageType.RejectedJoinRequest:
                    AYA.VF("alliance.chat.joinrequest.rejected",
                           chatMessageData.Z);
                    CYA.SetActive(true);
                    RYA.SetActive(false);
                    break;

                // Guidelines cells show the short guideline text and route YYA to the controller's
                // FAF.
                case ChatMessageType.Guidelines:
                    JYA.VF(EQF.RA("chat.guidelines.short"));
                    YYA.LF = chatMessageData.CA.FAF;
                    CYA.SetActive(false);
                    break;

                default:
                    CYA.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Toggles both buttons together, so neither can be pressed while an answer is pending.
        /// </summary>
        private void SetJoinButtonsInteractable(bool isInteractable)
        {
            SYA.UMA(isInteractable);
            WYA.UMA(isInteractable);
        }

        public void JKF(
            float duration)
        {
        }

        public void EKF()
        {
        }

        #endregion Instance methods

        #region Properties

        public int MinSize
        {
            get { return minSize; }

            private set { minSize = value; }
        }

        public int MaxSize
        {
            get { return maxSize; }

            private set { maxSize = value; }
        }

        public int Spacing
        {
            get { return 35; }
        }

        public float ScaleDuration
        {
            get { return scaleDuration; }

            private set { scaleDuration = value; }
        }

        #endregion Properties
    }

    /// <summary>
    /// Mutable message record shared between controller and cell; SFF rewrites IA after a
    /// join-request answer.
    /// </summary>
    public sealed class WFF
    {
        #region Properties

        /// <summary>
        /// Recomputed from KA through JQF.AI on every read, so it follows any change to KA.
        /// </summary>
        public EQF RA
        {
            get { return JQF.AI(KA); }
        }

        #endregion Properties

        #region Fields

        public string                   I;
        public string                   Z;
        public long                     KA;
        public Sprite                   AA;
        public EQF                      FA;
        public ChatMessageType          IA;
        public string                   JA;
        /// <summary>
        /// Drives HYA's visibility in the cell.
        /// </summary>
        public bool                     EA;
        /// <summary>
        /// Target for cell actions. Both refresh methods set it to the RFF that built the record;
        /// AddOwnMessage leaves it null.
        /// </summary>
        public HFF                      CA;

        #endregion Fields
    }

    /// <summary>
    /// Exposes the serialized VP as its Frame under the fixed tracking id ChatHint.
    /// </summary>
    public sealed class TFF : ORA
    {
        #region Fields

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        private LHA VP;

        #endregion Fields

        #region Properties

        public override string TrackingId
        {
            get { return "ChatHint"; }
        }

        public override LHA Frame
        {
            get { return VP; }
        }

        #endregion Properties
    }
}
