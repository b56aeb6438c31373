/*
 * A turn-based match participant record holding player info, id, auto-match flag and the raw
 * status integer. It exposes the status as an enum and prints itself as pretty JSON.
 */
using UnityEngine;
using System;

namespace Prime31
{
	public class GPGTurnBasedParticipant
	{
		public GPGPlayerInfo player;
		public string participantId;
		public bool isAutoMatchedPlayer;
		public int statusInt;

		public GPGTurnBasedParticipantStatus status
		{
			get
			{
				// Enum.ToObject does no range check, so an unknown statusInt gives an unnamed
				// value, and statusString then shows the number.
				return (GPGTurnBasedParticipantStatus)Enum.ToObject( typeof( GPGTurnBasedParticipantStatus ), statusInt );
			}
		}

		public string statusString
		{
			get
			{
				return status.ToString();
			}
		}

		public override string ToString()
		{
			return JsonFormatter.prettyPrint( Json.encode( this ) );
		}
	}
}
