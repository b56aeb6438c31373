using System.Collections.Generic;
using A;
using GameLogic;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace Networking.Main {
    /// <summary>
    /// One response type serves recommended, top and search alliance requests.
    /// </summary>
    public class GetAlliancesResponse : ServerToClientMessage {
        [Json]
        public List<PlayerAllianceData> Alliances;

        [UsedImplicitlyAttribute]
        public GetAlliancesResponse() {
        }

        [PublicAPI]
        public GetAlliancesResponse(List<PlayerAllianceData> alliances) {
            Alliances = alliances;
        }
    }

    /// <summary>
    /// Echoes AllianceId so the reply can be matched to the alliance asked about.
    /// </summary>
    public class GetAllianceMembersResponse : ServerToClientMessage {
        [Json]
        public int AllianceId;
        [Json]
        public List<AllianceMemberData> Members;

        [UsedImplicitlyAttribute]
        public GetAllianceMembersResponse() {
        }

        [PublicAPI]
        public GetAllianceMembersResponse(int allianceId, List<AllianceMemberData> members) {
            AllianceId = allianceId;
            Members = members;
        }
    }

    /// <summary>
    /// Echoes TitanId so the reply can be matched to the titan asked about.
    /// </summary>
    public class GetTitanTopDamageListResponse : ServerToClientMessage {
        [Json]
        public string TitanId;
        [Json]
        public List<GetTopPlayersOperationResult> TopPlayers;

        [UsedImplicitlyAttribute]
        public GetTitanTopDamageListResponse() {
        }

        [PublicAPI]
        public GetTitanTopDamageListResponse(string titanId, List<GetTopPlayersOperationResult> topPlayers) {
            TitanId = titanId;
            TopPlayers = topPlayers;
        }
    }

    /// <summary>
    /// Reply to GetPlayerInfoRequest.
    /// </summary>
    public class GetPlayerInfoResponse : ServerToClientMessage {
        [Json]
        public ClientEnemyData PlayerInfo;

        [UsedImplicitlyAttribute]
        public GetPlayerInfoResponse() {
        }

        [PublicAPI]
        public GetPlayerInfoResponse(ClientEnemyData playerInfo) {
            PlayerInfo = playerInfo;
        }
    }

    /// <summary>
    /// Also the base for CreateAllianceResponse; each keeps its own frame name because the tag is
    /// the type name.
    /// </summary>
    public class UpdateAllianceResponse : ServerToClientMessage {
	    [Json]
	    public PlayerAllianceData Alliance;

        [UsedImplicitlyAttribute]
        public UpdateAllianceResponse() {
        }

        [PublicAPI]
        public UpdateAllianceResponse(PlayerAllianceData alliance) {
            Alliance = alliance;
        }
    }

    /// <summary>
    /// No fields of its own; it differs from the base only by type name and so by tag.
    /// </summary>
    public class CreateAllianceResponse : UpdateAllianceResponse
    {
        [UsedImplicitlyAttribute]
        public CreateAllianceResponse() {
        }

        [PublicAPI]
        public CreateAllianceResponse(PlayerAllianceData alliance) : base(alliance) {
        }
    }

	/// <summary>
	/// This basically means negative flow and we need to update
	/// alliance state to respond adequately. Last Client Known
	/// Alliance Data Version is the simplest way to do it because
	/// if it doesn't match with server's data it will enforce a client
	/// data update before the next unspecified operation by the client.
	/// </summary>
	public class AllianceAckResponse : ServerToClientMessage
	{
	}

	/// <summary>
    /// Used for first notification of alliance and when the updated happens but the users is not
    /// pending on waiting IPendingOperationWithResults for an ack.
    /// </summary>
    public class UpdateAllianceDataNotification : ServerToClientMessage
    {
		/// <summary>
		/// Optional, so this can arrive with no alliance at all.
		/// </summary>
		[Json(Optional = true)] public PlayerAllianceData Alliance;

        [UsedImplicitlyAttribute]
        public UpdateAllianceDataNotification() {
        }

        [PublicAPI]
        public UpdateAllianceDataNotification(PlayerAllianceData alliance) {
            Alliance = alliance;
        }
    }

    /// <summary>
    /// Carries alliance game events; Events is required on the wire.
    /// </summary>
    public class UpdateAllianceEventsNotification : ServerToClientMessage
    {
        [Json]
        public List<UPF> Events;

        [UsedImplicitlyAttribute]
        public UpdateAllianceEventsNotification() {
        }

        [PublicAPI]
        public UpdateAllianceEventsNotification(List<UPF> events) {
            Events = events;
        }
    }

	/// <summary>
	/// Also UpdateAllianceDataNotification happens here but I didn't inherited
	/// to be able to include both operations an data update in one message.
	/// </summary>
	public class PendingOperationsNotification : ServerToClientMessage
	{
		[Json]
		public List<PendingOperation> Operations;

        [UsedImplicitlyAttribute]
        public PendingOperationsNotification() {
        }

        [PublicAPI]
        public PendingOperationsNotification(List<PendingOperation> operations) {
            Operations = operations;
        }

        public override string ToString() {
            // Operations must not be null when this is printed.
            return $"{base.ToString()}, Operations: {Operations.AsCustomString()}";
        }
    }

    /// <summary>
    /// Carries no fields; receiving it confirms the report.
    /// </summary>
    public class ReportPlayerResponse : ServerToClientMessage
    {
    }
}
