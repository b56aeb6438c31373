/*
 * Client request for the leaderboard, with an optional flag to limit it to friends.
 */
using GameLogicSupport.Json;

namespace Networking.Main
{
    public class GetLeaderboardRequest : ClientToServerMessage
    {
        [Json(Optional = true)]
        public bool FriendsOnly;
    }
}
