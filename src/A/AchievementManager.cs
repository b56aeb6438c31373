/*
 * Base for platform achievement services. It listens to the progress manager's level-completed and
 * pending-operation events, turns battle results into step counts, and hands them to abstract
 * methods that a platform subclass implements. Each increment first passes through
 * UpdateSocialAchievements, so nothing is sent while the subclass reports the platform
 * unavailable. The subscriptions are made in Awake, so a subclass that overrides Awake has to call
 * base.Awake.
 */
using System.Linq;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Tutorials;
using Support;

namespace A
{
    public abstract class AchievementManager : Service
    {
        [SXF] protected ALA ProgressManager;
        [SXF] protected OWA WorldManager;

        protected abstract void UnlockAchievement_Use_Hero_Special();

        protected abstract void UnlockAchievement_Win_Pvp_Battle();
        
        public abstract void IncrementAchievement(IncrementalAchievementType achievement, int steps);
        
        public abstract void SynchronizeAchievements();
        
        public abstract void ShowAchievements();

        protected abstract bool UpdateSocialAchievements();
        
        protected override void Awake()
        {
            base.Awake();
            ProgressManager.TQ += OnLevelCompleted;
            ProgressManager.LQ += OnPendingOperationFinished;
        }

        /// <summary>
        /// Returns exactly what UpdateSocialAchievements returns; the branch adds no other effect.
        /// </summary>
        protected bool UpdateAchievementsSafely()
        {
            if (!UpdateSocialAchievements())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Empty hooks for subclasses to override; platform callbacks can be routed here.
        /// </summary>
        protected virtual void Unlock_Achievement_Succeeded(string platformPayload, bool success)
        {
        }

        protected virtual void Unlock_Achievement_Failed(string platformPayload, string error)
        {
        }

        protected virtual void Increment_Achievement_Succeeded(string platformPayload, bool success)
        {
        }
        
        protected virtual void Increment_Achievement_Failed(string platformPayload, string error)
        {
        }

        /// <summary>
        /// Unlocks the hero-special achievement only when three checks all pass: the platform is
        /// available, ProgressManager.LIJ is true, and RXF.PA.IA(TutorialType.Onboarding) returns
        /// true. If any check fails, the method returns without unlocking.
        /// </summary>
        public void SynchronizeAchievementsSafely()
        {
            if (!UpdateAchievementsSafely())
            {
                return;
            }

            if (!ProgressManager.LIJ || !ProgressManager.RXF.PA.IA(TutorialType.Onboarding))
            {
                return;
            }

            UnlockAchievement_Use_Hero_Special();
        }

        private void OnLevelCompleted(ZZF result)
        {
            // Onboarding tutorial battles produce no achievement progress at all.
            if (result.CA.BattleType == BattleType.OnBoardingTutorial)
            {
                return;
            }

            // Actions are counted by type, and zero counts are not sent. For example, three
            // UseHeroSpecial actions and one UseItem produce increments of 3 and 1.
            int heroAbilitiesCount = result.CA.I.Count(action => action.ActionType == BattleActionType.UseHeroSpecial);
            if (heroAbilitiesCount > 0)
            {
                SafeIncrementAchievement(IncrementalAchievementType.UseHeroSpecial, heroAbilitiesCount);
            }

            int battleItemUsesCount = result.CA.I.Count(action => action.ActionType == BattleActionType.UseItem);
            if (battleItemUsesCount > 0)
            {
                SafeIncrementAchievement(IncrementalAchievementType.UseBattleItems, battleItemUsesCount);
            }
            
            if (result.CA.BattleType == BattleType.PvE)
            {
                // PvE and Quest results are cast to their concrete result types, and each cast
                // throws if RA is not of that type.
                BZF battleResult = (BZF) result.RA;

                int recruitsCount = battleResult.HA;
                if (recruitsCount > 0)
                {
                    SafeIncrementAchievement(IncrementalAchievementType.SaveRecruits, recruitsCount);
                }

                // Kills are summed over every value in RA, so {a: 4, b: 2} gives 6.
                int monstersKillCount = battleResult.RA.Values.Sum();
                if (monstersKillCount > 0)
                {
                    SafeIncrementAchievement(IncrementalAchievementType.KillMonsters, monstersKillCount);
                }
            }
            
            if (result.CA.BattleType == BattleType.Quest)
            {
                AVF questResult = (AVF) result.RA;

                int recruitsCount = questResult.HA;
                if (recruitsCount > 0)
                {
                    SafeIncrementAchievement(IncrementalAchievementType.SaveRecruits, recruitsCount);
                }

                int monstersKillCount = questResult.RA.Values.Sum();
                if (monstersKillCount > 0)
                {
                    SafeIncrementAchievement(IncrementalAchievementType.KillMonsters, monstersKillCount);
                }

            }

            // A PvP battle adds one step only when the result's Z flag is set.
            if (result.CA.BattleType == BattleType.PvP && result.RA.Z)
            {
                SafeIncrementAchievement(IncrementalAchievementType.WinPvpBattles, 1);
            }

            // For any battle other than onboarding, the win-PvP unlock fires when the current
            // level's province id equals the key of the last province in the map. It is called
            // directly, without the availability check, and Last() throws on an empty province
            // collection.
            IndexedDictionary<string, ProvinceConfiguration> provinces = WorldManager.PA.Map.Provinces;
            if (ProgressManager.RXF.BA.CurrentLevelId.ProvinceId == provinces.Last().Key)
            {
                UnlockAchievement_Win_Pvp_Battle();
            }
        }

        /// <summary>
        /// Counts one titan kill for each TitanResult operation whose KA flag is false.
        /// </summary>
        private void OnPendingOperationFinished(PendingOperation result)
        {
            if (result.OperationType == PendingOperationType.TitanResult)
            {
                TitanResultOperation titanResult = (TitanResultOperation) result;
                if (!titanResult.KA)
                {
                    SafeIncrementAchievement(IncrementalAchievementType.KillTitans, 1);
                }
            }
        }

        /// <summary>
        /// Gate for every increment: nothing is sent unless UpdateSocialAchievements returns true.
        /// </summary>
        private void SafeIncrementAchievement(IncrementalAchievementType type, int steps)
        {
            if (!UpdateAchievementsSafely())
            {
                return;
            }

            IncrementAchievement(type, steps);
        }
    }
}
