// Stand-in of Unity Ads (UnityEngine.Advertisements), an ad stand-in: no ad network here, so no ad
// is ever ready and Show reports ShowResult.Failed.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public partial class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static partial class Advertisement
    {
        public enum DebugLevel
        {
            None,
            Error,
            Warning,
            Info,
            Debug
        }

        public static DebugLevel debugLevel { get; set; }
        public static bool debugMode { get; set; }
        public static bool isSupported { get { return false; } }
        public static bool isInitialized { get; private set; }
        private static string s_GameId;

        public static void Initialize(string gameId, bool testMode)
        {
            s_GameId = gameId;
            // Set at once in this stub; Unity Ads reports initialization only after its start-up
            // finishes asynchronously.
            isInitialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return false;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Failed);
            }
        }
    }
}
