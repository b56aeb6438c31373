/*
 * Wraps the Unity Ads "rewardedVideo" placement. ShowRewardedVideo sets the debug level on first
 * use, then either shows the ad with stored callbacks or, when no ad is ready, hands timeout to
 * GVN.I at once. HandleShowResult runs the success callback only for a finished ad, and the
 * failure callback for a skip or a failure.
 */
namespace A
{
  using System;
  using UnityEngine;
  using UnityEngine.Advertisements;

  public static class ICD
  {
    private static Action SuccessCommand;
    private static Action FailureCommand;

    private static bool AdsInitialized;

    public static bool IsReady
    {
      get { return Advertisement.IsReady("rewardedVideo"); }
    }

    public static void ShowRewardedVideo(Action result, Action timeout)
    {
      if (!AdsInitialized)
      {
        InitAds();
      }

      if (Advertisement.IsReady("rewardedVideo"))
      {
        // The statics hold one pair of callbacks, so a later show replaces a pair that an earlier
        // show is still waiting on.
        SuccessCommand = result;
        FailureCommand = timeout;

        var options = new ShowOptions
        {
          resultCallback = HandleShowResult
        };

        Advertisement.Show("rewardedVideo", options);
      }
      else
      {
        GVN.I(timeout);
      }
    }

    private static void HandleShowResult(ShowResult sr)
    {
      switch (sr)
      {
        case ShowResult.Finished:
          if (LogHelper.DebugLoggingEnabled)
          {
            Debug.Log("The ad was successfully shown.");
          }

          GVN.I(SuccessCommand);
          break;
        case ShowResult.Skipped:
          if (LogHelper.DebugLoggingEnabled)
          {
            Debug.Log("The ad was skipped before reaching the end.");
          }

          GVN.I(FailureCommand);
          break;
        case ShowResult.Failed:
          if (LogHelper.DebugLoggingEnabled)
          {
            Debug.LogError("The ad failed to be shown.");
          }

          GVN.I(FailureCommand);
          break;
      }
    }

    /// <summary>
    /// Only sets the debug level and the flag, once per static lifetime.
    /// </summary>
    private static void InitAds()
    {
      Advertisement.DebugLevel dl;

      if (LogHelper.DebugLoggingEnabled)
      {
        dl = Advertisement.DebugLevel.Debug;
      }
      else
      {
        dl = Advertisement.DebugLevel.Error;
      }

      Advertisement.debugLevel = dl;

      AdsInitialized = true;
    }
  }
}
