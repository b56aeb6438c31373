/*
 * Plays the hero upgrade splash. Setup stores its arguments in the param_ fields, turns on the
 * illumination container, completes the shared timer, and chains two coroutines under
 * nextAnimationTimerName. HandleHeroExitAndEnter spawns one reward object and ticker tape per
 * sprite in oldAndNewRewards, while HandleBaseSetup plays the base sound and the starting and
 * multiple-hero animations, rewinding the multiple-hero loop once per extra reward. Every spawned
 * object goes into instantiatedObjects, and CleanUp, registered as the base routine's finished
 * callback, destroys them, hides the container and fades the sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Tactera
{
    public sealed class HeroUpgradeAnimation : MiniSplashScreen
    {
        [UsedImplicitly, SerializeField] private AnimationRoot heroStartingAnimationRoot;
        [UsedImplicitly, SerializeField] private AnimationRoot multipleHeroAnimationRoot;
        [UsedImplicitly, SerializeField] private AnimationRoot heroAnimationRoot;

        [UsedImplicitly, SerializeField] private GameObject tickerTapePrefab;

        [DarkTonic.MasterAudio.SoundGroup, SerializeField] [UsedImplicitly] private string baseAnimationSound;
        [DarkTonic.MasterAudio.SoundGroup, UsedImplicitly, SerializeField] private string newSpeciesOrPerkAppearsVo;
        [UsedImplicitly, SerializeField] [DarkTonic.MasterAudio.SoundGroup] private string newSpeciesOrPerkAppearsDing;
        [UsedImplicitly, SerializeField] [DarkTonic.MasterAudio.SoundGroup] private string newHeroAppearsVo;
        [SerializeField] [DarkTonic.MasterAudio.SoundGroup, UsedImplicitly] private string increasedRarityAppearsVo;

        [SerializeField] [UsedImplicitly] private float tickerTapeDuration;
        [SerializeField] [UsedImplicitly] private float increasedRarityVoDelay;
        [SerializeField] [UsedImplicitly] private TransitionFxContainer illuminationFxContainer;

        /// <summary>
        /// Copied in Setup and read later by the coroutines, which start only after Setup has
        /// stored them.
        /// </summary>
        private Vector3 param_targetWindowPosition;
        private Sprite param_newHeroIcon;
        private List<Sprite> param_oldAndNewRewards;
        private bool param_isSpeciesUnlockWindow;
        private bool param_isIncreasedRarityWindow;

        /// <summary>
        /// Key shared by both Setup chains, each reward's removal chain and
        /// OnContainerTransitionComplete, which completes the timer under it.
        /// </summary>
        private readonly TimerKey nextAnimationTimerName = new TimerKey("HeroUpgadeAnimation");

        /// <summary>
        /// Holds every spawned object so CleanUp can destroy any still alive when the base routine
        /// finishes.
        /// </summary>
        private List<GameObject> instantiatedObjects = new List<GameObject>();

        [UsedImplicitly]
        private void OnEnable()
        {
            // Assignment rather than += keeps a single handler however often the object is
            // enabled.
            illuminationFxContainer.OnTransitionComplete = OnContainerTransitionComplete;
        }

        public ChainedRoutine Setup(Vector3 targetWindowPosition, Sprite newHeroIcon, List<Sprite> oldAndNewRewards,
            bool isSpeciesUnlockWindow, bool increasedRarity)
        {
            param_targetWindowPosition = targetWindowPosition;
            param_newHeroIcon = newHeroIcon;
            param_oldAndNewRewards = oldAndNewRewards;
            param_isSpeciesUnlockWindow = isSpeciesUnlockWindow;
            param_isIncreasedRarityWindow = increasedRarity;
            var loopRange = multipleHeroAnimationRoot.GetComponent<AnimationLoopRange>();

            illuminationFxContainer.gameObject.SetActive(true);
            // Completes the shared timer before either new coroutine is chained under that key.
            OnContainerTransitionComplete();

            // The entry routine is chained first. The returned ChainedRoutine is the base routine,
            // whose finish triggers CleanUp.
            this.ChainCoroutine(HandleHeroExitAndEnter(loopRange), nextAnimationTimerName);
            return this.ChainCoroutine(HandleBaseSetup(loopRange), nextAnimationTimerName);
        }

        public void OnContainerTransitionComplete()
        {
            Timers.Complete(nextAnimationTimerName);
        }

        private void CleanUp()
        {
            foreach (var obj in instantiatedObjects)
            {
                // Reward and ticker tape objects may already have been destroyed by
                // AlternateSpiralAnimations; Unity's null check on destroyed objects skips them.
                if (obj != null)
                {
                    Destroy(obj);
                }
            }

            illuminationFxContainer.gameObject.SetActive(false);
            instantiatedObjects.Clear();

            // Fades out the base sound started in HandleBaseSetup over half a second.
            MasterAudio.FadeOutAllOfSound(baseAnimationSound, 0.5f);
        }

        private IEnumerator HandleBaseSetup(AnimationLoopRange loopRange)
        {
            ChainedRoutine.Current.AddFinishedCallback(CleanUp);

            MasterAudio.PlaySoundAndForget(baseAnimationSound);

            var youWinInstance = Instantiate(heroStartingAnimationRoot.gameObject).GetComponent<AnimationRoot>();
            var multipleHeroInstance = Instantiate(multipleHeroAnimationRoot.gameObject).GetComponent<AnimationRoot>();
            instantiatedObjects.Add(youWinInstance.gameObject);
            instantiatedObjects.Add(multipleHeroInstance.gameObject);

            AnimationRoot.Properties props = new AnimationRoot.Properties()
            {
                TintGradient = "ElementBlue"
            };

          // Setup YouWin animation
            youWinInstance.transform.SetParent(transform, false);
            youWinInstance.transform.position = param_targetWindowPosition;
            youWinInstance.Init(true, props, 0f);
            youWinInstance.gameObject.SetActive(true);

          // Setup MultipleHero animation
            multipleHeroInstance.transform.SetParent(transform, false);
            multipleHeroInstance.transform.position = param_targetWindowPosition;
            multipleHeroInstance.GetComponent<MultipleHeroAnimationComponent>().ThumbnailForSprite(param_newHeroIcon, param_isIncreasedRarityWindow);
            multipleHeroInstance.Init(true, props, 0f);
            multipleHeroInstance.gameObject.SetActive(true);

            // Example: with a loop from 1 to 3 s, three rewards and a 5 s animation, this waits 3
            // s. It then rewinds to 1 twice with 2 s waits each, then waits 5 - 3 = 2 s, 9 s in
            // all. A single reward means no rewinds.
            yield return new WaitForDuration(loopRange.EndTime);

            var loopDuration = loopRange.EndTime - loopRange.StartTime;
            var numHeroes = param_oldAndNewRewards.Count;
            for (var i = 1; i < numHeroes; i++)
            {
                multipleHeroInstance.SetPlaybackPosition(loopRange.StartTime);
                yield return new WaitForDuration(loopDuration);
            }

            // Wait for the rest of the hero animation before continuing
            yield return new WaitForDuration(multipleHeroInstance.Duration - loopRange.EndTime);
        }

        private IEnumerator HandleHeroExitAndEnter(AnimationLoopRange loopRange)
        {
            MasterAudio.PlaySoundAndForget(newSpeciesOrPerkAppearsVo);

            // Each reward waits one loop length before the next spawns, so rewards enter in step
            // with the rewinds in HandleBaseSetup.
            var effectDuration = loopRange.EndTime - loopRange.StartTime;
          // Create hero object for each reward we need to display
            var numHeroes = param_oldAndNewRewards.Count;
            for(int i=0; i < numHeroes; i++)
            {
                var rewardObj = Instantiate(heroAnimationRoot.gameObject);
                instantiatedObjects.Add(rewardObj);
                rewardObj.transform.SetParent(transform, false);
                rewardObj.transform.position = param_targetWindowPosition;
                rewardObj.GetComponent<HeroAnimationRewardComponent>().Thumbnail(param_oldAndNewRewards[i]);

                // X is -900 or 900 (Mathf.Sign gives 1 for zero) and Y lies between -750 and 750,
                // so each ticker tape starts at a random point to the left or right.
                Vector3 randomOffScreenPoint =  new Vector3(Mathf.Sign(Random.value-.5f)*900f,(Random.value - .5f)*1500f, 0f);

                var tickerTapeCenter = Instantiate(tickerTapePrefab);
                instantiatedObjects.Add(tickerTapeCenter);
                tickerTapeCenter.transform.SetParent(transform, false);
                tickerTapeCenter.transform.localPosition = randomOffScreenPoint;

                var reward = rewardObj.GetComponent<AnimationRoot>();
                reward.Init(true, new AnimationRoot.Properties()
                {
                    TintGradient = "ElementBlue",
                    Source = tickerTapeCenter.GetComponent<AnimationSourcePoint>()
                }, 0f);
                rewardObj.SetActive(true);
                // The ticker tape is hidden but still serves as the reward animation's source
                // point.
                tickerTapeCenter.SetActive(false);

                // Destroys each reward object and its ticker tape once the reward animation's
                // duration has passed.
                this.ChainCoroutine(this.AlternateSpiralAnimations(reward.Duration, rewardObj, tickerTapeCenter), nextAnimationTimerName);

                // The ding plays once per reward, tickerTapeDuration after one loop length, on a
                // chain with no timer key.
                this.ChainCoroutine(ChainedRoutine.Delay(effectDuration + this.tickerTapeDuration,
                    () => MasterAudio.PlaySoundAndForget(newSpeciesOrPerkAppearsDing)));

                // Only the last reward gets a voice line: the increased-rarity one when flagged,
                // otherwise the new-hero one, after one loop length plus increasedRarityVoDelay.
                if (i == (numHeroes - 1))   // If this is the last hero being enterred
                {
                    // Play the appropriate VO.
                    string soundToPlay = param_isIncreasedRarityWindow ? increasedRarityAppearsVo : newHeroAppearsVo;

                    this.ChainCoroutine(ChainedRoutine.Delay(effectDuration + this.increasedRarityVoDelay,
                        () => MasterAudio.PlaySoundAndForget(soundToPlay)));
                }

                yield return new WaitForDuration(effectDuration);
            }
        }

        private IEnumerator AlternateSpiralAnimations(float totalDuration, GameObject heroObj, GameObject tickerTape)
        {
            yield return new WaitForDuration(totalDuration);

            Destroy(heroObj);
            Destroy(tickerTape);
        }
    }
}
