/*
 * Client-to-server messages for alliance actions: listing, searching and viewing alliances and
 * their members, creating or editing one, joining or asking to join, leaving, promoting or
 * demoting members, answering join requests, and fetching a titan's damage list or a player's
 * info. Each is a plain set of Json-tagged fields with no behaviour of its own.
 */
using System;
using GameLogic;
using GameLogicSupport.Json;
using JetBrains.Annotations;


namespace Networking.Main
{
    public class GetRecommendedAlliancesRequest : ClientToServerMessage
    {
    }

    public class GetTopAlliancesRequest : ClientToServerMessage
    {
    }

    public class SearchAlliancesRequest : ClientToServerMessage
    {
        [Json]
        public string SearchString;
    }

    public class GetAllianceMembersRequest : ClientToServerMessage
    {
        [Json]
        public int AllianceId;
    }

    public class GetTitanTopDamageListRequest : ClientToServerMessage
    {
        [Json]
        public string TitanId;
    }

    public class UpdateAllianceRequest : ClientToServerMessage
	{
		[Json]
		public string Name;
		[Json]
		public string Description;
		[Json]
		public string SymbolId;
		[Json]
		public int RequiredTrophiesToJoin;
		[Json]
		public GameLogic.Alliance.AllianceType Type;
    }

    /// <summary>
    /// Creation reuses every field of the update request, so the two messages differ only by their
    /// type.
    /// </summary>
    public class CreateAllianceRequest : UpdateAllianceRequest
    {
    }

    public class JoinAllianceRequest : ClientToServerMessage
	{
		[Json]
		public int AllianceId;
	}

	public class LeaveAllianceRequest : ClientToServerMessage
	{
	}

	public class RequestJoinAllianceRequest : ClientToServerMessage
	{
		[Json]
		public int AllianceId;
		[Json]
		public string Message;
	}

	public class DemoteAllianceMemberRequest : ClientToServerMessage
	{
		[Json]
		public string MemberId;
		/// <summary>
		/// The member's current rank is sent along with the id.
		/// </summary>
		[Json]
		public GameLogic.Alliance.AllianceRank CurrentRank;
	}

	public class PromoteAllianceMemberRequest : ClientToServerMessage
	{
		[Json]
		public string MemberId;
		[Json]
		public GameLogic.Alliance.AllianceRank CurrentRank;
	}

	public class AcceptJoinAllianceRequest : ClientToServerMessage
	{
		/// <summary>
		/// Error code string for a player already in an alliance; it is static and has no Json
		/// attribute, so it is not part of the message's fields.
		/// </summary>
		public static string AlreadyInAllianceError = "AlreadyInAlliance";

		[Json]
		public string PlayerId;
	}

	public class RejectJoinAllianceRequest : ClientToServerMessage
	{
		[Json]
		public string PlayerId;
	}

    public class GetPlayerInfoRequest : ClientToServerMessage
    {
        [Json]
        public string PlayerId;
    }
}
