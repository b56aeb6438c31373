// Stand-in of the Prime31 plugins (Play Game Services, Google Cloud Messaging, their Json helpers):
// the player is never signed in to Play Games and no push token is ever issued.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static partial class PlayGameServices
    {
        public static bool isSignedIn()
        {
            return false;
        }

        // Not signed in: a player with no id and no name.
        public static GPGPlayerInfo getLocalPlayerInfo()
        {
            return new GPGPlayerInfo();
        }

        // Sign-in cannot happen here, so it fails at once.
        public static void authenticate()
        {
            GPGManager.RaiseAuthenticationFailed("Play Game Services are not available");
        }

        /// <summary>
        /// Does nothing in this stub; the Prime31 plugin signs the player out of Play Game
        /// Services.
        /// </summary>
        public static void signOut()
        {
        }

        public static void unlockAchievement(string achievementId, bool showsCompletionNotification = true)
        {
            GPGManager.RaiseUnlockAchievementFailed(achievementId, "not signed in");
        }

        public static void incrementAchievement(string achievementId, int numSteps)
        {
            GPGManager.RaiseIncrementAchievementFailed(achievementId, "not signed in");
        }

        public static void reloadAchievementAndLeaderboardData()
        {
        }

        public static List<GPGAchievementMetadata> getAllAchievementMetadata()
        {
            return new List<GPGAchievementMetadata>();
        }

        /// <summary>
        /// Shows nothing in this stub, while the plugin opens the Play Games achievements screen.
        /// </summary>
        public static void showAchievements()
        {
        }
    }

    public static partial class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action<string, bool> unlockAchievementSucceededEvent;
        public static event Action<string, string> unlockAchievementFailedEvent;
        public static event Action<string, bool> incrementAchievementSucceededEvent;
        public static event Action<string, string> incrementAchievementFailedEvent;

        internal static void RaiseAuthenticationFailed(string error)
        {
            Action<string> handler = authenticationFailedEvent;
            if (handler != null)
            {
                handler(error);
            }
        }

        internal static void RaiseUnlockAchievementFailed(string achievementId, string error)
        {
            Action<string, string> handler = unlockAchievementFailedEvent;
            if (handler != null)
            {
                handler(achievementId, error);
            }
        }

        internal static void RaiseIncrementAchievementFailed(string achievementId, string error)
        {
            Action<string, string> handler = incrementAchievementFailedEvent;
            if (handler != null)
            {
                handler(achievementId, error);
            }
        }
    }

    public partial class GPGPlayerInfo
    {
        public string playerId;
        public string name;
    }

    public partial class GPGAchievementMetadata
    {
        public string achievementId;
        public int state;
    }

    public static partial class GoogleCloudMessaging
    {
        // No push service is reachable: registration never yields a token.
        public static void register(string gcmSenderId)
        {
            Console.WriteLine("[GCM] push registration is not available");
        }
    }

    public static partial class GoogleCloudMessagingManager
    {
        public static event Action<string> registrationSucceededEvent;
    }

    public static partial class Json
    {
        public static string encode(object obj)
        {
            return JsonText.Write(obj);
        }
    }

    public static partial class JsonFormatter
    {
        public static string prettyPrint(string input)
        {
            return JsonText.Indent(input);
        }
    }
}
