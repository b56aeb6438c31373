/*
 * Holds a participant's outcome as an id, a raw result integer and a placing. The three
 * constructors set result, placing or both, and any field left unset stays 0.
 */
namespace Prime31
{
	public class GPGTurnBasedParticipantResult
	{
		public string participantId;
		public int result;
		public int placing;

		public GPGTurnBasedParticipantResult( string participantId, GPGTurnBasedParticipantResultStatus result )
		{
			this.participantId = participantId;
			// The enum is stored as its integer value.
			this.result = (int)result;
		}

		public GPGTurnBasedParticipantResult( string participantId, int placing )
		{
			this.participantId = participantId;
			this.placing = placing;
		}

		public GPGTurnBasedParticipantResult( string participantId, GPGTurnBasedParticipantResultStatus result, int placing )
		{
			this.participantId = participantId;
			this.result = (int)result;
			this.placing = placing;
		}
	}
}
