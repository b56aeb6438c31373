using System;
using UnityEngine.Advertisements;

namespace A
{
	/// <summary>
	/// Rewarded video ads. WatchingAd is set while an ad is on screen.
	/// </summary>
	public static class VOF
	{
		private const string Placement = "rewardedVideo";

		public static bool WatchingAd { get; private set; }

		public static bool EA
		{
			get { return Advertisement.IsReady(Placement); }
		}

		/// <summary>
		/// Shows an ad; onWatched runs only when it was watched to the end.
		/// </summary>
		public static void SA(Action onWatched)
		{
			if (WatchingAd || !EA)
			{
				return;
			}
			WatchingAd = true;
			Advertisement.Show(Placement, new ShowOptions
			{
				resultCallback = delegate(ShowResult result)
				{
					WatchingAd = false;
					if (result == ShowResult.Finished)
					{
						GVN.I(onWatched);
					}
				}
			});
		}
	}
}
