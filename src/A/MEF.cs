/*
 * Plays a summon reveal for a list of catalogue entries one after another, with sound, spawned
 * effect prefabs and a fading stats panel. CF takes the owner and the list and clears earlier
 * state, and RF then starts the run at the first entry with an intro. Each entry runs two
 * coroutines, one under the summon tag and one under the stats tag. The summon coroutine calls
 * back when it is done, so ShowNext can play the next entry or, past the last one, call owner.VQI.
 * A click either replays the first entry without its intro or jumps to the next one, and skipped,
 * restarted and currentIndex are shared across these paths.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class MEF : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private AnimationRoot KA;

        [UsedImplicitly]
        [SerializeField]
        private AnimationRoot AA;

        [SerializeField]
        [UsedImplicitly]
        private AnimationRoot FA;

        [UsedImplicitly]
        [SerializeField]
        private AnimationRoot IA;

        [SerializeField]
        [UsedImplicitly]
        private PEF JA;

        [UsedImplicitly]
        [SerializeField]
        private TYA EA;

        [UsedImplicitly]
        [SerializeField]
        private RectTransform CA;

        [UsedImplicitly]
        [SerializeField]
        private RectTransform RA;

        [SoundGroup]
        [UsedImplicitly]
        [SerializeField]
        private string HA;

        [SoundGroup]
        [UsedImplicitly]
        [SerializeField]
        private string GA;

        [UsedImplicitly]
        [SerializeField]
        [SoundGroup]
        private string YA;

        [SoundGroup]
        [SerializeField]
        [UsedImplicitly]
        private string SA;

        [UsedImplicitly]
        [SerializeField]
        private CanvasGroup WA;

        [SerializeField]
        [UsedImplicitly]
        private Image TA;

        [SerializeField]
        [UsedImplicitly]
        private AYA UA;

        [UsedImplicitly]
        [SerializeField]
        private AYA OA;

        [SerializeField]
        [UsedImplicitly]
        private Image XA;

        [SerializeField]
        [UsedImplicitly]
        private Button LA;

        [SerializeField]
        [UsedImplicitly]
        private CanvasGroup QA;

        private OEF owner;
        /// <summary>
        /// Spawned by RF and destroyed only by LF, so it outlives the per-entry effects that
        /// ClearAnimations removes.
        /// </summary>
        private AnimationRoot idleAnimation;
        private AnimationRoot baseAnimation;
        private AnimationRoot revealAnimation;
        private AnimationRoot glowAnimation;

        private bool restarted;
        private bool skipped;
        private List<CatalogueEntity> items;
        /// <summary>
        /// Stays -1 until StartSequence runs. IsCurrentOwned and OnClicked index items with it, so
        /// they need a started sequence.
        /// </summary>
        private int currentIndex = -1;
        private float startTime;

        /// <summary>
        /// Both tags are passed to TaskManager.GA in every stop path, and every routine started
        /// here, including AnimateDuplicate, is registered under one of them.
        /// </summary>
        private readonly TaskTag summonRoutines = new TaskTag("entity_summon");
        private readonly TaskTag statsRoutines = new TaskTag("entity_stats");

        private bool IsCurrentOwned
        {
            get
            {
                return owner.BQI(items[currentIndex]);
            }
        }

        /// <summary>
        /// Resets currentIndex to -1 and runs LF, so a new list never starts with effects or
        /// routines left from the last one. RF must be called afterwards to play it.
        /// </summary>
        public void CF(OEF summonOwner, List<CatalogueEntity> summonItems)
        {
            owner = summonOwner;
            items = summonItems;
            currentIndex = -1;
            LF();
        }

        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            MasterAudio.PlaySoundAndForget(HA);
            LA.onClick.AddListener(OnClicked);
        }

        [UsedImplicitlyAttribute]
        private void OnDisable()
        {
            LA.onClick.RemoveAllListeners();
            // When QXA.Quitting is set, the fade and the deferred stop are skipped. Otherwise HA
            // fades over half a second, and StopAmbientSound is handed to MXF.I with the owner and
            // 1.
            if (QXA.Quitting)
            {
                return;
            }

            MasterAudio.FadeOutAllOfSound(HA, 0.5f);
            MXF.I(owner, 1f, new System.Action(StopAmbientSound));
        }

        [ContextMenu("Animate")]
        public void RF()
        {
            // The idle effect is tinted with ElementBlue and placed at JA before the first entry
            // starts.
            idleAnimation = SpawnAnimation(AA, new AnimationRoot.Properties { TintGradient = "ElementBlue" }, RA, JA.Transform);
            StartSequence(true);
            startTime = Time.unscaledTime;
        }

        private void StartSequence(bool playIntro)
        {
            currentIndex = 0;
            skipped = false;
            restarted = false;
            var item = items[currentIndex];
            PlayItem(item, playIntro, () => OnItemFinished());
        }

        private void PlayItem([NotNull] CatalogueEntity item, bool playIntro, System.Action callback)
        {
            bool owned = owner.BQI(item);
            MXF.Z(this, item.Id, AnimateSummon(item, playIntro, owned, callback), new[] { summonRoutines });
            MXF.Z(this, item.Id, AnimateStats(item, playIntro, owned), new[] { statsRoutines });
        }

        private void OnItemFinished()
        {
            // A callback that arrives after StopRoutines or LF finds skipped still set and does
            // nothing, so a stopped run does not advance.
            if (skipped)
            {
                return;
            }

            ShowNext();
        }

        private void ShowNext()
        {
            skipped = false;
            ClearAnimations();
            // Example: with three entries, finishing index 2 makes it 3, which is not less than
            // the count, so VQI is called and nothing more is played.
            ++currentIndex;
            if (currentIndex >= items.Count)
            {
                owner.VQI();
                return;
            }

            var item = items[currentIndex];
            PlayItem(item, false, () => OnItemFinished());
        }

        [NotNull]
        private IEnumerator AnimateSummon(CatalogueEntity item, bool playIntro, bool owned, [NotNull] System.Action callback)
        {
            // Entry types other than Hero and Troop keep Blue, no icon and JA as the source.
            var element = ElementType.Blue;
            Sprite icon = null;
            BYA source = JA;
            MYA sourceTransform = JA;
            switch (item.Type)
            {
                case GameLogic.Shop.EntityType.Hero:
                    var hero = owner.FTI.PA.Battle.Heroes[item.Id];
                    icon = owner.FTI.VA.AA.JA(hero.Id).Z;
                    JA.AR(icon);
                    // Heroes show their icon on JA and hide EA. Troops do the reverse and also
                    // make EA the effect source.
                    JA.gameObject.SetActive(true);
                    EA.gameObject.SetActive(false);
                    element = hero.Element;
                    break;
                case GameLogic.Shop.EntityType.Troop:
                    var troop = owner.FTI.PA.Battle.Troops[item.Id];
                    icon = owner.FTI.VA.UA[troop.Id].I();
                    EA.AR(icon);
                    JA.gameObject.SetActive(false);
                    EA.gameObject.SetActive(true);
                    element = troop.Element;
                    source = EA;
                    sourceTransform = EA;
                    break;
            }

            var animationProperties = new AnimationRoot.Properties { TintGradient = $"Element{element}" };

            MasterAudio.StopAllOfSound(GA);
            MasterAudio.StopAllOfSound(YA);
            // Owned entries add two 0.5 steps around the duplicate sound and the AnimateDuplicate
            // routine before the reveal starts.
            if (owned)
            {
                yield return new OLA(0.5f);
                MasterAudio.PlaySoundAndForget(SA);
                MXF.Z(this, item.Id, AnimateDuplicate(), new[] { summonRoutines });
                yield return new OLA(0.5f);
            }

            MasterAudio.PlaySoundAndForget(playIntro ? GA : YA);
            if (playIntro)
            {
                // With the intro, GA plays now and YA is scheduled 3.68 seconds later through
                // MasterAudio's delay argument. Without the intro, YA plays at once.
                MasterAudio.PlaySoundAndForget(YA, 1f, null, 3.68f);
            }

            var delay = playIntro ? 0f : 3.68f;

            // Only the reveal effect receives Source and SourceTransform. The base and glow
            // effects get the tint alone.
            var properties = new AnimationRoot.Properties
            {
                TintGradient = $"Element{element}",
                Source = source,
                SourceTransform = sourceTransform
            };

            // Base goes under RA, and reveal and glow go under CA. Each is placed at the source
            // image's position and given the same delay.
            baseAnimation = SpawnAnimation(KA, animationProperties, RA, sourceTransform.Transform, delay);
            revealAnimation = SpawnAnimation(FA, properties, CA, sourceTransform.Transform, delay);
            glowAnimation = SpawnAnimation(IA, animationProperties, CA, sourceTransform.Transform, delay);

            // The final step is FA.Duration less the delay: for a Duration of 5 it is 5 with the
            // intro and 1.32 without.
            yield return new OLA(FA.Duration - delay);
            callback();
        }

        [NotNull]
        private IEnumerator AnimateStats(CatalogueEntity item, bool playIntro, bool owned)
        {
            // Uses the same type switch as AnimateSummon, here filling UA from the entry id, TA
            // with the element sprite, OA with the rarity text and XA's width.
            var element = ElementType.Blue;
            int rarity = 1;
            switch (item.Type)
            {
                case GameLogic.Shop.EntityType.Hero:
                    var hero = owner.FTI.PA.Battle.Heroes[item.Id];
                    element = hero.Element;
                    rarity = hero.Rarity;
                    UA.VF(EQF.RA(JQF.JJ(hero.Id)));
                    break;
                case GameLogic.Shop.EntityType.Troop:
                    var troop = owner.FTI.PA.Battle.Troops[item.Id];
                    element = troop.Element;
                    rarity = troop.Rarity;
                    UA.VF(EQF.RA(JQF.WJ(troop.Id)));
                    break;
            }

            TA.sprite = owner.FTI.VA.ZA(element, YVF.SpecialType.None);
            OA.VF(EQF.RA($"rarity.{rarity}"));

            // XA is sized from its sprite's rect and widened by the rarity: a 40 by 40 sprite with
            // rarity 3 gives 120 by 40.
            var size = XA.sprite.rect.size;
            XA.GetComponent<RectTransform>().sizeDelta = Vector2.Scale(size, new Vector2(rarity, 1));

            WA.alpha = 0;

            // The panel stays hidden for an extra 1 when the entry is owned and 3.68 with the
            // intro, matching the delays AnimateSummon uses, then for a further 0.2.
            if (owned)
            {
                yield return new OLA(1.0f);
            }

            if (playIntro)
            {
                yield return new OLA(3.68f);
            }

            yield return new OLA(0.2f);

            void Apply(float t)
            {
                WA.alpha = t;
            }

            // Apply writes t and Reverse writes 1 - t to WA.alpha. They are passed to
            // TaskObject.LA with 0.5 and 0.26, around a 1.75 step.
            yield return TaskObject.LA(0.5f, Apply);
            yield return new OLA(1.75f);
            void Reverse(float t)
            {
                WA.alpha = 1 - t;
            }

            yield return TaskObject.LA(0.26f, Reverse);
        }

        [NotNull]
        private IEnumerator AnimateDuplicate()
        {
            // Follows the same pattern on QA with 0.26, 2.7 and 0.26. ClearAnimations zeroes QA if
            // the routine is stopped midway.
            void Apply(float t)
            {
                QA.alpha = t;
            }

            yield return TaskObject.LA(0.26f, Apply);
            yield return new OLA(2.7f);
            void Reverse(float t)
            {
                QA.alpha = 1 - t;
            }

            yield return TaskObject.LA(0.26f, Reverse);
        }

        [NotNull]
        private AnimationRoot SpawnAnimation(AnimationRoot prefab, AnimationRoot.Properties props, Transform parent, Transform anchor, float delay = 0)
        {
            // Parenting with worldPositionStays false keeps the prefab's local values. Position is
            // set after that, so the effect lands exactly on the anchor, and it is activated only
            // once it is set up and placed.
            var animation = Object.Instantiate(prefab);
            animation.Init(true, props, delay);
            animation.transform.SetParent(parent, false);
            animation.transform.position = anchor.position;
            animation.gameObject.SetActive(true);
            return animation;
        }

        private void OnClicked()
        {
            // Status is tested first, so IsCurrentOwned is read only when Status equals LTA.KA.
            // Clicks on an owned entry are ignored.
            if (owner.Status != LTA.KA || IsCurrentOwned)
            {
                return;
            }

            // Only the first entry is replayed without its intro, only once, and only within 3.68
            // seconds of RF. Any other click stops both routines and moves to the next entry.
            if (currentIndex == 0 && !restarted && Time.unscaledTime - startTime < 3.68f)
            {
                // skipped is held while the tagged routines stop, then cleared so the replayed
                // entry's callback can advance.
                skipped = true;

                TaskManager.GA(summonRoutines);
                TaskManager.GA(statsRoutines);

                ClearAnimations();
                skipped = false;
                MasterAudio.StopAllOfSound(GA);
                MasterAudio.StopAllOfSound(YA);
                var item = items[0];
                var owned = owner.BQI(item);
                MXF.Z(this, item.Id, AnimateStats(item, false, owned), new[] { statsRoutines });
                MXF.Z(this, item.Id, AnimateSummon(item, false, owned, () => OnItemFinished()), new[] { summonRoutines });
                restarted = true;
            }
            else
            {
                skipped = true;

                TaskManager.GA(summonRoutines);
                TaskManager.GA(statsRoutines);
                ShowNext();
                WA.alpha = 0;
            }
        }

        /// <summary>
        /// Stops both routine groups, destroys the idle effect and clears the per-entry effects and
        /// panels. CF calls it, and it leaves skipped set so late callbacks are ignored.
        /// </summary>
        public void LF()
        {
            StopRoutines();
            DestroyAnimation(ref idleAnimation);
            ClearAnimations();
        }

        private void StopRoutines()
        {
            skipped = true;
            TaskManager.GA(statsRoutines);
            TaskManager.GA(summonRoutines);
        }

        private void ClearAnimations()
        {
            DestroyAnimation(ref baseAnimation);
            DestroyAnimation(ref revealAnimation);
            DestroyAnimation(ref glowAnimation);
            WA.alpha = 0;
            QA.alpha = 0;
            EA.gameObject.SetActive(false);
            JA.gameObject.SetActive(false);
        }

        private void DestroyAnimation([CanBeNull] ref AnimationRoot animation)
        {
            // Nulls the field after DestroyImmediate, so repeated clears do nothing and later
            // checks see no effect.
            if (animation != null)
            {
                DestroyImmediate(animation.gameObject);
                animation = null;
            }
        }

        private void StopAmbientSound()
        {
            MasterAudio.StopAllOfSound(HA);
        }
    }
}
