/*
 * Server reply to a leaderboard request: the top players as alliance member entries, the caller's
 * own ranking position, and the friends-only flag it was built with.
 */
using System.Collections.Generic;
using A;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace Networking.Main
{
    public class LeaderboardResponse : ServerToClientMessage
    {
        [Json]
        public List<AllianceMemberData> TopPlayers;
        [Json]
        public int MyRankingPosition;
        [Json(Optional = true)]
        public bool FriendsOnly;

        [UsedImplicitlyAttribute]
        public LeaderboardResponse()
        {
        }

        [PublicAPI]
        public LeaderboardResponse(List<AllianceMemberData> topPlayers, int myRankingPosition, bool friendsOnly)
        {
            TopPlayers = topPlayers;
            MyRankingPosition = myRankingPosition;
            FriendsOnly = friendsOnly;
        }
    }
}
