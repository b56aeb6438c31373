/*
 * Google Play Games version of AchievementManager, built on the Prime31 PlayGameServices plugin.
 * Incremental achievement types map to ids through a dictionary, and the two unlock hooks use
 * fixed ids. The platform counts as available only when the plugin reports a signed-in player, so
 * the base class sends nothing while signed out. Awake adds plugin callback subscriptions on top
 * of the base class's progress-event subscriptions. Successful unlocks and increments reload
 * achievement and leaderboard data.
 */
using System;
using System.Collections.Generic;
using Prime31;

namespace A
{
	public sealed class GoogleIAPHandler : AchievementManager
	{
		private const string UseHeroSpecialAchievementId = "YOUR_UNLOCK_ACHIEVEMENT_ID_1";
		private const string WinPvpBattleAchievementId = "YOUR_UNLOCK_ACHIEVEMENT_ID_2";

		private readonly Dictionary<IncrementalAchievementType, string> _achievementIdsMap =
			new Dictionary<IncrementalAchievementType, string>
			{
				{IncrementalAchievementType.SaveRecruits, "YOUR_SAVE_RECRUITS_ACHIEVEMENT_ID"},
				{IncrementalAchievementType.KillMonsters, "YOUR_KILL_MONSTERS_ACHIEVEMENT_ID"},
				{IncrementalAchievementType.UseHeroSpecial, "YOUR_USE_HERO_SPECIAL_ACHIEVEMENT_ID"},
				{IncrementalAchievementType.UseBattleItems, "YOUR_USE_BATTLE_ITEMS_ACHIEVEMENT_ID"},
				{IncrementalAchievementType.WinPvpBattles, "YOUR_WIN_PVP_BATTLES_ACHIEVEMENT_ID"},
				{IncrementalAchievementType.KillTitans, "YOUR_KILL_TITANS_ACHIEVEMENT_ID"}
			};

		protected override void Awake()
		{
			base.Awake();

            // Failure events are subscribed too, but only the base class's empty handlers run for
            // them, since only the success handlers are overridden here.
            GPGManager.unlockAchievementSucceededEvent += new Action<string, bool>(Unlock_Achievement_Succeeded);
			GPGManager.unlockAchievementFailedEvent += new Action<string, string>(Unlock_Achievement_Failed);
			GPGManager.incrementAchievementSucceededEvent += new Action<string, bool>(Increment_Achievement_Succeeded);
			GPGManager.incrementAchievementFailedEvent += new Action<string, string>(Increment_Achievement_Failed);
		}
        
        /// <summary>
        /// Reloads plugin data after each successful unlock so the achievement metadata reflects
        /// the change.
        /// </summary>
        protected override void Unlock_Achievement_Succeeded(string platformPayload, bool success)
        {
            base.Unlock_Achievement_Succeeded(platformPayload, success);
            PlayGameServices.reloadAchievementAndLeaderboardData();
        }

		protected override void UnlockAchievement_Use_Hero_Special()
		{
			PlayGameServices.unlockAchievement(UseHeroSpecialAchievementId, true);
		}

		protected override void UnlockAchievement_Win_Pvp_Battle()
		{
			PlayGameServices.unlockAchievement(WinPvpBattleAchievementId, true);
		}

        protected override void Increment_Achievement_Succeeded(string platformPayload, bool success)
        {
            base.Increment_Achievement_Succeeded(platformPayload, success);
            PlayGameServices.reloadAchievementAndLeaderboardData();
        }

        public override void IncrementAchievement(IncrementalAchievementType achievement, int steps)
        {
            PlayGameServices.incrementAchievement(EvaluateAchievement(achievement), steps);
        }

        /// <summary>
        /// TryGetValue leaves result null for a type that is not in the map, and that null is
        /// returned.
        /// </summary>
        private string EvaluateAchievement(IncrementalAchievementType achievement)
        {
            _achievementIdsMap.TryGetValue(achievement, out string result);
            return result;
        }

        public override void SynchronizeAchievements()
        {
		    if (!UpdateAchievementsSafely())
	        {
	            return;
	        }

		    // Runs only while signed in. Entries with state 0 or a null id are skipped. When the
		    // hero-special entry is found, SynchronizeAchievementsSafely re-checks sign-in and
		    // tutorial state before unlocking.
		    List<GPGAchievementMetadata> achievements = PlayGameServices.getAllAchievementMetadata();
	        foreach (GPGAchievementMetadata empAchievementMetadata in achievements)
        	{
					if (empAchievementMetadata.state == 0)
		            {
		                continue;
		            }
		            string achievementId = empAchievementMetadata.achievementId;
		            if (achievementId == null)
		            {
		                continue;
		            }

					if (achievementId == UseHeroSpecialAchievementId)
		            {
		                SynchronizeAchievementsSafely();
		            }
        	}
		}

	    protected override bool UpdateSocialAchievements()
	    {
		    return PlayGameServices.isSignedIn();
	    }

	    public override void ShowAchievements()
	    {
		    PlayGameServices.showAchievements();
	    }
	}
}
