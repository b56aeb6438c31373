/*
 * Checks the client's top-players service against a local game server. A first request reaches the
 * server and raises TopPlayersRetrieved. A repeat request is answered at once with the same
 * response. A forced refresh fetches a new response, which replaces the cache.
 */
using A;
using Networking.Main;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // The top players service TopPlayersService over the client's own link to the game server stand-in: the
    // board is asked for once and then served from its cache until a refresh is forced.
    public class LeaderboardTests
    {
        [Fact]
        public void TheTopPlayersAreAskedForOnceAndThenServedFromTheCache()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    // Registers a second account on its own connection first, so the board holds
                    // two players and the client's rank can only be 1 or 2.
                    GameServerTests.AskTree(GameServerTests.Connect(server), GameServerTests.Registration());
                    ServerConnection connection = AllianceTests.LogIn(server);
                    TopPlayersService topPlayers = Object.FindObjectOfType<TopPlayersService>();
                    LeaderboardResponse first = null;
                    int retrieved = 0;
                    topPlayers.TopPlayersRetrieved += () => retrieved++;
                    topPlayers.EDF(response => first = response);
                    AllianceTests.RunUntil(() => first != null);
                    Assert.Equal(2, first.TopPlayers.Count);
                    Assert.Contains(first.TopPlayers, player => player.Id == connection.PlayerId);
                    Assert.InRange(first.MyRankingPosition, 1, 2);
                    Assert.False(first.FriendsOnly);

                    // Served at once, without a request.
                    LeaderboardResponse cached = null;
                    // No frame runs before the next assertions, so the cached answer reaches the
                    // callback within this call; the counter staying at 1 shows that it raises no
                    // event.
                    topPlayers.EDF(response => cached = response);
                    Assert.Same(first, cached);
                    Assert.Equal(1, retrieved);

                    LeaderboardResponse refreshed = null;
                    // With true as the third argument the service asks the server again; the new
                    // answer is a different object and becomes TopPlayersCache.
                    topPlayers.EDF(response => refreshed = response, null, true);
                    AllianceTests.RunUntil(() => refreshed != null);
                    Assert.NotSame(cached, refreshed);
                    Assert.Same(refreshed, topPlayers.TopPlayersCache);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
