using System;
using UnityEngine.Advertisements;

namespace A
{
    public static class MyAdsManager
    {
        private const string RewardedZone = "rewardedVideo";

        /// <summary>
        /// Shows the rewarded ad when one is ready; onWatched runs once it has been watched to the
        /// end.
        /// </summary>
        public static void ShowZoneAdIfNot(Action onWatched)
        {
            if (!Advertisement.IsReady(RewardedZone))
            {
                return;
            }

            Advertisement.Show(RewardedZone, new ShowOptions
            {
                resultCallback = result =>
                {
                    if (result == ShowResult.Finished)
                    {
                        onWatched();
                    }
                }
            });
        }
    }
}
