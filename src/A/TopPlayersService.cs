using System;
using JetBrains.Annotations;
using Networking.Main;
using Fabric.Crashlytics;

namespace A
{
    // Caches a list of top players in the game, and makes requests to refresh it.
    public sealed class TopPlayersService : Service
    {
        #region Dependency injection

        [SXF] private ALA game;
        [SXF] private ServerConnection server;

        #endregion

        #region Interface

        /// <summary>
        /// Reports all top player retrievals.
        /// </summary>
        public event Action TopPlayersRetrieved;

        public LeaderboardResponse TopPlayersCache
        {
            get { return topPlayersCache; }
            private set
            {
                topPlayersCache = value;

            }
        }

        #endregion

        #region Private

        protected override void Initialize()
        {
            game.NL += OnNewGame;
            base.Initialize();
        }

        /// <summary>
        /// When you start a new game, clears the cache.
        /// </summary>
        private void OnNewGame(EPF startedGame)
        {
            TopPlayersCache = null;
        }

        /// <summary>
        /// Serves the cached list without a request unless forceRefresh is set; a null cache, as
        /// after a new game, always goes to the server.
        /// </summary>
        public void EDF(Action<LeaderboardResponse> onReceived, Action<string> onError = null, bool forceRefresh = false)
        {
            if (TopPlayersCache != null && !forceRefresh)
            {
                onReceived.I(TopPlayersCache);
                return;
            }

            // Errors reach only onError; the cache is left as it was and TopPlayersRetrieved is
            // not raised.
            server.XEJ(false, OnResponse, onError);

            // The cache is stored before callers are told, so a handler that calls EDF
            // again gets the new list without another request.
            void OnResponse(LeaderboardResponse response)
            {
                TopPlayersCache = response;
                onReceived.I(response);
                TopPlayersRetrieved.I();
            }
        }

        #endregion

        private LeaderboardResponse topPlayersCache;
    }
}
