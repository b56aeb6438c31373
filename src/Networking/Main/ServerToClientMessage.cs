using System;
using System.Collections.Generic;
using A;
using GameLogicSupport.Json;
using GameLogic;
using JetBrains.Annotations;

namespace Networking.Main
{
    public class ServerToClientMessage
    {
        /// <summary>
        /// The class name serves as the type tag; renaming any message class breaks clients that
        /// use the old name.
        /// </summary>
        [Json(TypeTag = true)]
        public string Frame => GetType().Name;

        // ReSharper disable UnusedMember.Global
        // ReSharper disable UnusedMember.Local
        [UsedImplicitly]
        static Dictionary<object, Type> _typesByTag = Utils.TypesByTag(new[]
        {
            typeof (ErrorResponse),
            typeof (RegistrationResponse),
			typeof (LoginResponse),
			typeof (GetProgressResponse),
			typeof (UpdateProgressOkResponse),
			typeof (UpdateProgressConflictResponse),
            typeof (SocialLoginResponse),
            typeof (LeaderboardResponse),
			typeof (ValidatePurchaseResponse),
			typeof (CheckPlayerNameResponse),
			typeof (FacebookLoginOkResponse),
            typeof (PingResponse),
            typeof (ClientEventsResponse),
			typeof (GetAlliancesResponse),
            typeof (GetAllianceMembersResponse),
            typeof (GetTitanTopDamageListResponse),
			typeof (UpdateAllianceResponse),
			typeof (CreateAllianceResponse),
			typeof (AllianceAckResponse),
			typeof (UpdateAllianceDataNotification),
			typeof (UpdateAllianceEventsNotification),
			typeof (PendingOperationsNotification),
            typeof (GetPlayerInfoResponse),
            typeof (GetActiveQuestsResponse),
			typeof (ShowLightweightNotification),
            typeof (ReportPlayerResponse),
        });

        // ReSharper restore UnusedMember.Local
        // ReSharper restore UnusedMember.Global

        public override string ToString()
        {
            return Frame;
        }
    }

    public class ErrorResponse : ServerToClientMessage
    {
        [Json]
        public string Code;
        // If we know the offending message, and if it was provided, then this will be set to the message frame.
        [Json(Optional = true)]
        public string RequestFrame;

        [UsedImplicitlyAttribute]
        public ErrorResponse()
        {
        }

        [PublicAPI]
        public ErrorResponse(string code)
        {
            Code = code;
        }

        /// <summary>
        /// Records which request failed by its frame name; request must not be null.
        /// </summary>
        [PublicAPI]
        public ErrorResponse(string code, ClientToServerMessage request)
        {
            Code = code;
            RequestFrame = request.Frame;
        }

        public override string ToString()
        {
            return $"{base.ToString()}, Code: {Code}, RequestFrame: {RequestFrame}";
        }
    }

    /// <summary>
    /// This message is sent in response to first-time RegistrationRequests, providing the device
    /// with a randomly generated device id and associated auth token.
    /// </summary>
    public class RegistrationResponse : ServerToClientMessage
    {
        [Json]
        public string DeviceId;
        [Json]
        public string AuthToken;
        [Json]
        public string PublicId;
        [Json]
        public DDF Config; // Configuration to be applied to the game.
        [Json]
        public long ServerTime;
        [Json] // Initial progress, used when we don't have a profile from FB.
        public HNF Progress;
        [Json]
        public string PlayerId;

        [UsedImplicitlyAttribute]
        public RegistrationResponse()
        {
        }

        /// <summary>
        /// All seven values are required; none is optional on the wire.
        /// </summary>
        [PublicAPI]
        public RegistrationResponse(string deviceId, string authToken, string publicId, DDF config, long serverTime, HNF progress,
            string playerId)
        {
            DeviceId = deviceId;
            AuthToken = authToken;
            PublicId = publicId;
            Config = config;
            ServerTime = serverTime;
            Progress = progress;
            PlayerId = playerId;
        }
    }

    /// <summary>
    /// This message is sent in response to authentication requests (i.e. deviceId+authToken) with the
    /// server's current timestamp (for clock synchronization).
    /// </summary>
    public class LoginResponse : ServerToClientMessage
    {
        [Json]
        public long ServerTime;
        [Json]
        public string PlayerId;
        /// <summary>
        /// Optional, so a login can return without a config; the constructor defaults it to null.
        /// </summary>
        [Json(Optional = true)]
        public DDF Config;

        [UsedImplicitlyAttribute]
        public LoginResponse()
        {
        }

        [PublicAPI]
        public LoginResponse(long serverTime, string playerId, DDF config = null)
        {
            ServerTime = serverTime;
            PlayerId = playerId;
            Config = config;
        }

        public override string ToString()
        {
            // Prints only Config, not ServerTime or PlayerId.
            return $"{base.ToString()}, Config: {Config}";
        }
    }

    /// <summary>
    /// A complete update of the game state, typically pushed directly as a response to certain conflicts when it is
    /// "easy" for the server to send the current game state to the client.
    /// </summary>
    public class GetProgressResponse : ServerToClientMessage
    {
        [Json]
        public int Version;
        [Json]
        public HNF Progress;


        [UsedImplicitlyAttribute]
        public GetProgressResponse()
        {
        }

        [PublicAPI]
        public GetProgressResponse(int version, HNF progress)
        {
            Version = version;
            Progress = progress;
        }

        public override string ToString()
        {
            return $"{base.ToString()}, Version: {Version}";
        }
    }

    public class UpdateProgressOkResponse : ServerToClientMessage
    {
        [Json]
        public List<OperationResponse> Results;

        [UsedImplicitlyAttribute]
        public UpdateProgressOkResponse()
        {
        }

        [PublicAPI]
        public UpdateProgressOkResponse(List<OperationResponse> results)
        {
            Results = results;
        }

        public override string ToString()
        {
            // Results must not be null when this is printed.
            return $"{base.ToString()}, Results: {Results.AsCustomString()}";
        }
    }

    /// <summary>
    /// This message informs the clients that some sort of issue has occurred when an attempt was made to
    /// update the server state.
    /// </summary>
    public class UpdateProgressConflictResponse : ServerToClientMessage
    {
        [Json]
        public UpdateProgressReason Reason;
        [Json]
        public int Version;
        [Json]
        public HNF Progress;
        [Json]
        public long ServerTime;
        /// <summary>
        /// ConflictId and ConflictVersion are optional; the shorter constructor leaves them null
        /// and zero.
        /// </summary>
        [Json(Optional = true)]
        public string ConflictId;
        [Json(Optional = true)]
        public int ConflictVersion;

        [UsedImplicitlyAttribute]
        public UpdateProgressConflictResponse()
        {
        }

        [PublicAPI]
        public UpdateProgressConflictResponse(UpdateProgressReason reason, int version, HNF progress, long serverTime)
        {
            Reason = reason;
            Version = version;
            Progress = progress;
            ServerTime = serverTime;
        }

        /// <summary>
        /// Same as the constructor above, adding which conflict occurred and its version.
        /// </summary>
        [PublicAPI]
        public UpdateProgressConflictResponse(UpdateProgressReason reason, int version, HNF progress, long serverTime, string conflictId,
            int conflictVersion)
        {
            Reason = reason;
            Version = version;
            Progress = progress;
            ConflictId = conflictId;
            ConflictVersion = conflictVersion;
            ServerTime = serverTime;
        }

        public override string ToString()
        {
            return $"{base.ToString()}, Reason: {Reason}, Version: {Version}, Progress: {Progress}, ServerTime: {ServerTime}, ConflictId: {ConflictId}, " +
                   $"ConflictVersion: {ConflictVersion}";
        }
    }
}
