/*
 * A user's turn-based match status: invited, awaiting turn, own turn, or completed, valued 0 to 3.
 */
using A;


//https://developers.google.com/android/reference/com/google/android/gms/games/multiplayer/turnbased/TurnBasedMatch#USER_MATCH_STATUS_INVITED
public enum GPGTurnBasedUserMatchStatus {
    Invited = 0,
    AwaitingTurn = 1,
    YourTurn = 2,
    MatchCompleted = 3
}
