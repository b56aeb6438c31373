/*
 * Defines every request the main client can send. Each is serialized with a Frame tag equal to its
 * runtime class name, and the static _typesByTag table built from the listed types covers them.
 * This LoginRequest and ClientToServerMessage share simple names with the chat classes in
 * Networking.Chat, so both LoginRequest types produce the same tag "LoginRequest" but belong to
 * different tables. Requests with no fields are sent as their tag alone.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using GameLogicSupport;
using GameLogicSupport.Json;
using A;

namespace Networking.Main
{
    public class ClientToServerMessage
    {
        /// <summary>
        /// A request class not listed here is left out of the table, so each new request type must
        /// be added.
        /// </summary>
        [UsedImplicitly]
        private static Dictionary<object, Type> _typesByTag = new[]
        {
            typeof(RegistrationRequest),
            typeof(LoginRequest),
            typeof(GetProgressRequest),
            typeof(UpdateProgressRequest),
            typeof(SocialLoginRequest),
            typeof(ConflictDetailsRequest),
            typeof(SetPushDataRequest),
            typeof(RemovePushDataRequest),
            typeof(GetLeaderboardRequest),
            typeof(ValidatePurchaseRequest),
            typeof(CheckPlayerNameRequest),
            typeof(FacebookLoginRequest),
            typeof(PingRequest),
            typeof(ClientEventsRequest),
            typeof(GetRecommendedAlliancesRequest),
            typeof(GetTopAlliancesRequest),
            typeof(SearchAlliancesRequest),
            typeof(GetAllianceMembersRequest),
            typeof(GetTitanTopDamageListRequest),
            typeof(UpdateAllianceRequest),
            typeof(CreateAllianceRequest),
            typeof(JoinAllianceRequest),
            typeof(LeaveAllianceRequest),
            typeof(DemoteAllianceMemberRequest),
            typeof(PromoteAllianceMemberRequest),
            typeof(RequestJoinAllianceRequest),
            typeof(AcceptJoinAllianceRequest),
            typeof(RejectJoinAllianceRequest),
            typeof(GetPlayerInfoRequest),
            typeof(GetActiveQuestsRequest),
            typeof(ReportPlayerRequest)
        }.ToDictionary();

        [Json(TypeTag = true)]
        public string Frame
        {
            get
            {
                // Runtime class name, for example "UpdateProgressRequest".
                return GetType().Name;
            }
        }

        public override string ToString()
        {
            return Frame;
        }
    }

    public class RegistrationRequest : ClientToServerMessage
    {
        [Json]
        public string Language;

        [Json(Optional = true)]
        public string AdvertisingId;

        [Json]
        public bool AdvertisingTrackingEnabled;

        [Json]
        public string DeviceIdentifier;

        [Json]
        public string DeviceModel;

        [Json]
        public string DeviceOs;

        [Json]
        public string ClientVersion;

        [Json]
        public string ClientBuild;

        /// <summary>
        /// Not set by either constructor; stays null unless assigned directly.
        /// </summary>
        [Json(Optional = true)]
        public List<ClientEvent> PreRegistrationEvents;

        /// <summary>
        /// Optional; the constructor's initialProgress argument defaults to null.
        /// </summary>
        [Json(Optional = true)]
        public HNF InitialProgress;

        [Json(Optional = true)]
        public bool TestClient;

        [UsedImplicitly]
        public RegistrationRequest()
        {
        }

        /// <summary>
        /// Sets every field except PreRegistrationEvents and TestClient, which keep their defaults
        /// of null and false.
        /// </summary>
        public RegistrationRequest(string language, string advertisingId, bool advertisingTrackingEnabled, string deviceIdentifier, string deviceModel, string deviceOs, string clientVersion, string clientBuild, HNF initialProgress = null)
        {
            Language = language;
            AdvertisingId = advertisingId;
            AdvertisingTrackingEnabled = advertisingTrackingEnabled;
            DeviceIdentifier = deviceIdentifier;
            DeviceModel = deviceModel;
            DeviceOs = deviceOs;
            ClientVersion = clientVersion;
            ClientBuild = clientBuild;
            InitialProgress = initialProgress;
        }
    }

    public class LoginRequest : ClientToServerMessage
    {
        [Json] public string Language;

        [Json(Optional = true)]
        public string AdvertisingId;

        [Json(Optional = true)]
        public bool AdvertisingTrackingEnabled;

        [Json]
        public string DeviceId;

        [Json]
        public string AuthToken;

        /// <summary>
        /// Required and set by the constructor; ToString reports it together with IsNewSession.
        /// </summary>
        [Json]
        public int ConfigId;

        [Json]
        public string DeviceModel;

        [Json]
        public string DeviceOs;

        [Json]
        public string ClientVersion;

        [Json]
        public string ClientBuild;

        [Json(Optional = true)]
        public bool IsNewSession;

        [Json(Optional = true)]
        public List<ClientEvent> PreLoginEvents;

        [UsedImplicitly]
        public LoginRequest()
        {
        }

        /// <summary>
        /// PreLoginEvents is not a parameter and stays null.
        /// </summary>
        public LoginRequest(string language, string advertisingId, bool advertisingTrackingEnabled, string deviceId, string authToken, int configId, string deviceModel, string deviceOs, string clientVersion, string clientBuild, bool isNewSession)
        {
            Language = language;
            AdvertisingId = advertisingId;
            AdvertisingTrackingEnabled = advertisingTrackingEnabled;
            DeviceId = deviceId;
            AuthToken = authToken;
            ConfigId = configId;
            DeviceModel = deviceModel;
            DeviceOs = deviceOs;
            ClientVersion = clientVersion;
            ClientBuild = clientBuild;
            IsNewSession = isNewSession;
        }

        public override string ToString()
        {
            // Example output: "LoginRequest, ConfigId: 7, IsNewSession: True". AuthToken and the
            // device fields are left out.
            return string.Format("{0}, ConfigId: {1}, IsNewSession: {2}", base.ToString(), ConfigId, IsNewSession);
        }
    }

    public class GetProgressRequest : ClientToServerMessage
    {
    }

    public class UpdateProgressRequest : ClientToServerMessage
    {
        [Json]
        public int BaseVersion;

        [Json]
        public int BaseHash;

        /// <summary>
        /// Operations are reported in ToString through ToDebugString; BaseHash is not reported.
        /// </summary>
        [Json]
        public List<OperationBase> Operations;

        [UsedImplicitly]
        public UpdateProgressRequest()
        {
        }

        public UpdateProgressRequest(int baseVersion, int baseHash, List<OperationBase> operations)
        {
            BaseVersion = baseVersion;
            BaseHash = baseHash;
            Operations = operations;
        }

        public override string ToString()
        {
            return string.Format("{0}, BaseVersion: {1}, Operations: {2}", base.ToString(), BaseVersion, Operations.ToDebugString());
        }
    }

    /// <summary>
    /// Has no constructors of its own, so it is built with the implicit parameterless one and its
    /// fields are set directly.
    /// </summary>
    public class SocialLoginRequest : ClientToServerMessage
    {
        [Json]
        public SocialCredentials SocialLogin;

        /// <summary>
        /// Optional flag; when unset it keeps the bool default of false.
        /// </summary>
        [Json(Optional = true)]
        public bool ConfirmSwitch;
    }

    /// <summary>
    /// Pairs an Id with a full HNF progress; both fields are required and are set directly, since
    /// there is no constructor.
    /// </summary>
    public class ConflictDetailsRequest : ClientToServerMessage
    {
        [Json]
        public string Id;

        [Json]
        public HNF Progress;
    }
}
