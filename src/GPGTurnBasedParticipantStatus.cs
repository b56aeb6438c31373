/*
 * Participant states in a turn-based match, Unknown at -1, the rest from 0.
 */
using A;


public enum GPGTurnBasedParticipantStatus
{
    Unknown = -1,
    NotInvited,
    Invited,
    Joined,
    Declined,
    Left,
    Finished,
    Unresponsive
}
