/*
 * Drives an enemy portrait on the battle screen, from set-up through turn countdown and hit
 * feedback to its death sequence. Init places and sizes the element under a parent and builds its
 * effect instances once, reusing them on later calls. It shows either a static sprite or a copy of
 * an animated content prefab, whose height ComputeHeight derives from its child bounds. Update
 * runs every frame, applying an idle breathing scale, a short bounce and a vertical offset to the
 * visual rect. The result handlers queue pop-up texts and update the health bar, and the turn
 * countdown switches the ready-to-attack indicators through SetReadyToAttack. The graphics list is
 * filled during Init and then read by MainColor and ProcessDeath, so Init must run before either
 * is used.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
namespace A {
    /// <summary>
    /// Enemy character displayed on the battle screen.
    /// </summary>
    public class BattleCharacter : BattleSceneElement {
        #region Data

        private static float animationInterval;
        private static float animationScale;

        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private CanvasGroup frameGroup;
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private CanvasGroup innerFrameGroup;
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private RectTransform innerFrameRect;
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private RectTransform characterRect;
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private Image innerFrame;
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private RectTransform anchor;
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private HitPointsText hitPoints;
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private Image hitPointBar;
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private LocalizedLabel specialAbilityText;
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private GameObject specialAbilityTextContainer;
        /// <summary>
        /// Material put on every entry of graphics once the death ability reaches its last target
        /// flash.
        /// </summary>
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private Material ResonanceMaterial;

        [Header("Misc Animations")]
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private AnimationRoot resonance;
        /// <summary>
        /// Second resonance prefab whose instance is visible only while the enemy is ready to
        /// attack.
        /// </summary>
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private AnimationRoot resonance2;
        [SerializeField, JetBrains.Annotations.UsedImplicitlyAttribute] private AnimationSpawner readyToAttack;

        /// <summary>
        /// Toggled together with the ready-to-attack state and never null-checked, so it must be
        /// assigned.
        /// </summary>
        [JetBrains.Annotations.UsedImplicitlyAttribute] [SerializeField] private UnityEngine.UI.Image readyToAttackImage;

        private BattleScreen battleScreen;
        /// <summary>
        /// Either frameImage's own rect (static pose) or the instantiated content copy; a repeated
        /// Init destroys the copy but never frameImage's rect.
        /// </summary>
        private RectTransform visualRect;
        private Color commonColor;
        /// <summary>
        /// Phase between 0 and about 2π, so portraits breathe out of step with each other.
        /// </summary>
        private float randomRotationOffset;
        /// <summary>
        /// Enemy size, where 2 is the baseline; most scale factors use (size - 2), so size 4 with a
        /// 0.5 step gives 2x.
        /// </summary>
        private int size;
        /// <summary>
        /// Resting local y of visualRect; Update adds the bounce to it and subtracts the vertical
        /// offset.
        /// </summary>
        private float innerFrameOffsetY;
        private bool isReadyToAttack;
        private float verticalOffset;
        private AnimationRoot resonanceInstance;
        private AnimationRoot resonance2Instance;
        private AnimationSpawner readyToAttackInstance;
        protected Animator contentAnimator;
        private float contentWidth;
        /// <summary>
        /// Bounce progress from 0 to 1; it starts at 1 so there is no bounce until MainColor resets
        /// it to 0.
        /// </summary>
        private float appearProgress = 1f;

        /// <summary>
        /// Tags the blinking coroutine so SetReadyToAttack(false) can stop it through
        /// GameEvents.Stop.
        /// </summary>
        private readonly GameEvent enemyReadyToAttack = new GameEvent("EnemyReadyToAttack");
        /// <summary>
        /// Graphics that MainColor tints; the getter reads index 0, so the list must not be empty
        /// after Init.
        /// </summary>
        private List<UnityEngine.UI.Graphic> graphics = new List<UnityEngine.UI.Graphic>();

        #endregion

        private AbilityVisualElements Visuals {
            get {
                // Reads EnemyInstance, so it only works after Init has assigned it.
                return battleScreen.Constants.AbilityVisuals[EnemyInstance.Attack.Type];
            }
        }

        public RectTransform RectTransform { get; private set; }

        public Vector2 InitialPosition { get; private set; }

        public EnemyInstance EnemyInstance { get; private set; }

        /// <summary>
        /// Set once the death fade starts; from then on MainColor leaves the inner frame alone and
        /// ReleaseColor is ignored unless IgnoresFade is set.
        /// </summary>
        public bool FadingOut { get; private set; }

        /// <summary>
        /// While set, SetReadyToAttack treats every request as false.
        /// </summary>
        protected bool Stunned { get; set; }

        /// <summary>
        /// Initializes the current Character.
        /// </summary>
        public void Init(BattleScreen pBattleScreen, RectTransform animatedContent, Sprite idlePose, Sprite frameExclamationMark, GameLogic.Battle.ElementType element,
            EnemyInstance enemyInstance, RectTransform parent, Vector2 iPos, AppearFX appearfx, float instantiation) {

            battleScreen = pBattleScreen;
            RectTransform = GetComponent<RectTransform>();
            RectTransform.SetParent(parent, false);

            // The enemy offsets are in thousandths; for example, iPos (200, 100) with OffsetX 500
            // and OffsetY 1000 gives (100, 100).
            Vector2 pos = new Vector2(iPos.x * enemyInstance.OffsetX / 1000f, iPos.y * enemyInstance.OffsetY / 1000f);
            RectTransform.anchoredPosition = pos;

            // Show element
            if (resonance != null) {
                // Sibling slots under innerFrameRect are 1 for this, 2 for the animated content in
                // ComputeHeight and 3 for resonance2 and the death burst; later siblings draw on
                // top.
                if (resonanceInstance == null) {
                    resonanceInstance = Instantiate(resonance);
                    resonanceInstance.transform.SetParent(innerFrameRect, false);
                    resonanceInstance.transform.SetSiblingIndex(1);
                }
                resonanceInstance.Init(true, new AnimationRoot.Properties { TintGradient = "Element" + element, Target = this }, 0f);
                resonanceInstance.gameObject.SetActive(true);
            }

            if (resonance2 != null) {
                if (resonance2Instance == null) {
                    resonance2Instance = Instantiate(resonance2);
                    resonance2Instance.transform.SetParent(innerFrameRect, false);
                    resonance2Instance.transform.SetSiblingIndex(3);
                }
                resonance2Instance.Init(true, new AnimationRoot.Properties { TintGradient = "Element" + element, Target = this }, 0f);
                // Hidden here; SetReadyToAttack shows it.
                resonance2Instance.gameObject.SetActive(false);
            }

            if (readyToAttack != null) {
                if (readyToAttackInstance == null) {
                    readyToAttackInstance = Instantiate(readyToAttack);
                    readyToAttackInstance.transform.SetParent(characterRect, false);
                    readyToAttackInstance.transform.SetSiblingIndex(1);
                }
                readyToAttackInstance.Init(new AnimationRoot.Properties { TintGradient = "ReadyToAttack", Target = this }, 0f);
                readyToAttackInstance.gameObject.SetActive(false);
            }

            // The overload runs before EnemyInstance and size are reassigned below, so at this
            // point they still hold values from any previous Init.
            Init(enemyInstance, appearfx, instantiation);

            targetMarker.gameObject.SetActive(false);
            EnemyInstance = enemyInstance;
            InitialPosition = pos;
            size = enemyInstance.Size;
            // Size 2 gives scale 1, size 3 gives 1.5 and size 1 gives 0.5.
            var scale = Vector3.one * (1f + (size - 2) * 0.5f);
            if (resonance != null) resonanceInstance.transform.localScale = scale;
            if (resonance2 != null) resonance2Instance.transform.localScale = scale;
            frameImage.sprite = idlePose;
            // The static sprite shows only without animated content; Update also uses this flag to
            // decide whether to apply breathing.
            frameImage.enabled = animatedContent == null;

            innerFrameRect.localScale = Vector3.one;
            commonColor = Color.white;
            innerFrame.color = commonColor;
            innerFrame.sprite = frameExclamationMark;
            // Grows more slowly than scale, so size 4 gives 1.4.
            Vector3 scale1 = Vector3.one * (1f + (size - 2) * 0.2f);

            // Only ordinary enemies get this effect, and an empty gradient constant falls back to
            // the element gradient.
            if (!enemyInstance.IsHero && !enemyInstance.IsBoss && battleScreen.Constants.CharBullet != null) {
                var cb = Instantiate(battleScreen.Constants.CharBullet, anchor, false);
                cb.transform.localScale = scale1;
                var elementGradient = battleScreen.Constants.CharBulletGradient;
                cb.Init(true, new AnimationRoot.Properties {
                    TintGradient = string.IsNullOrEmpty(elementGradient) ? "Element" + element : elementGradient
                }, 0f);
                cb.gameObject.SetActive(true);
            }

            var godFavor = battleScreen.Constants.GodFavor;
            if (godFavor != null) {
                var favorInstance = Instantiate(godFavor, RectTransform, false);
                favorInstance.transform.localScale = scale1;
                favorInstance.transform.position = anchor.position;

                var FavorElementGradient = battleScreen.Constants.GodFavorGradient;
                favorInstance.Init(true, new AnimationRoot.Properties {
                    TintGradient = string.IsNullOrEmpty(FavorElementGradient) ? "Element" + element : FavorElementGradient,
                    Target = this
                }, 0f);
                favorInstance.gameObject.SetActive(true);
                // The null check uses Unity's overloaded equality, which also catches an instance
                // that was destroyed during the wait.
                Coroutines.RunAfter(this, godFavor.Duration, () => {
                    if (favorInstance != null) {
                        Destroy(favorInstance.gameObject);
                    }
                });
            }

            // Initialize innerframe and rect
            if (visualRect != null && visualRect != frameImage.rectTransform) {
                Destroy(visualRect.gameObject);
            }
            // Cleared before either branch refills it; ComputeHeight adds the content's
            // EffectControllers, and the static branch adds frameImage.
            graphics.Clear();
            // Width scales with size; for example, iPos.x 100 and size 3 give 300.
            float rectWidth = iPos.x * size;
            float rectHeight;
            if (animatedContent != null) {
                rectHeight = this.ComputeHeight(animatedContent, rectWidth);
            } else {
                var spriteSize = idlePose.bounds.size;
                // Keeps the sprite's aspect ratio plus 50 units; a 2×3 sprite at width 300 gives
                // 450 + 50 = 500.
                rectHeight = rectWidth * spriteSize.y / spriteSize.x + 50f;
                graphics.Add(frameImage);
                visualRect = frameImage.GetComponent<RectTransform>();
            }
            RectTransform.sizeDelta = new Vector2(rectWidth, rectHeight);

            // Configure params
            randomRotationOffset = UnityEngine.Random.Range(0f, 6.28f);
            // The static sprite rests 36 units higher than animated content.
            innerFrameOffsetY = animatedContent != null ? visualRect.localPosition.y : visualRect.localPosition.y + 36f;

            SetAttackCountdown(enemyInstance.TurnsToAttack);
            // Relies on CharacterInstance, which the earlier Init overload is expected to have
            // set.
            specialBurstFxContainer.gameObject.SetActive(CharacterInstance.HasSpecial);
            UpdateState();

            ActivateSpecialAbilityText(false);

            if (godFavor != null) {
                // With god favor, the portrait starts fully transparent; a later MainColor with
                // alpha 1 starts the appear bounce.
                MainColor = Color.clear;
            }

            AfterInit();
            UpdateBarVisuals(cachedHealth);
        }

        /// <summary>
        /// Computes resulting height of [innerFrame], in order to fit given [content] image.
        /// </summary>
        private float ComputeHeight(RectTransform content, float totalWidth) {
            // Stores the width, which is not read anywhere else here.
            contentWidth = totalWidth;

            // Compute transform rect
            RectTransform frameRect = UnityEngine.Object.Instantiate(content);
            contentAnimator = frameRect.GetComponent<Animator>();
            frameRect.SetParent(innerFrameRect, false);
            frameRect.SetSiblingIndex(2);
            frameRect.anchoredPosition = Vector2.zero;
            // Multiplies the prefab's scale by size / 2, so size 2 keeps the prefab scale as it
            // is.
            frameRect.localScale = frameRect.localScale * (float)size * 0.5f;
            // Dividing by the scale makes the scaled width equal totalWidth; height 0 leaves the
            // measured height to the child bounds.
            frameRect.sizeDelta = new Vector2(totalWidth / frameRect.localScale.x, 0f);
            Bounds bounds = GetContentBounds(frameRect);
            // Only the aspect ratio of the bounds is used; for example, bounds of 2 by 3 at width
            // 300 give 500.
            float totalHeight = totalWidth * bounds.size.y / bounds.size.x + 50f;

            // Compute anchor
            Vector2 anchorPos = new Vector2(0.5f, 0.2f * totalWidth / totalHeight);
            frameRect.anchorMin = anchorPos;
            frameRect.anchorMax = anchorPos;

            Animator animator = frameRect.GetComponent<Animator>();
            // A random start time plus Update(0) applies a desynchronized pose at once, and the
            // speed falls between 0.9 and 1.1.
            animator.Play(0, 0, UnityEngine.Random.value * 100f);
            animator.Update(0f);
            animator.speed = 0.9f + UnityEngine.Random.value * 0.2f;

            // EffectController must derive from Graphic to go into this list; each gets
            // frameImage's material and half-transparent white.
            graphics.AddRange(frameRect.GetComponentsInChildren<EffectController>(true));
            for (var i = 0; i < graphics.Count; i++) {
                UnityEngine.UI.Graphic g = graphics[i];
                g.material = frameImage.material;
                g.color = new Color(1f, 1f, 1f, 0.5f);
            }
            visualRect = frameRect;
            return totalHeight;
        }

        /// <summary>
        /// Called at the end of initialization.
        /// </summary>
        protected virtual void AfterInit() {
        }

        /// <summary>
        /// Initializes internal animations.
        /// </summary>
        public void WarmUp(RectTransform uiContainer) {
            // Runs each text path once on throwaway objects: every digit, the "S" marker and each
            // pop-up type at a short duration.
            LocalizedLabel warmUp = Instantiate(levelLabelPrefab, uiContainer, false);
            warmUp.SetText("character.level", 1234567890);
            warmUp.Refresh();
            UnityEngine.Object.Destroy(warmUp.gameObject);

            HitPointsText textBox = Instantiate(hitPoints, uiContainer, false);
            textBox.SetText("0123456789S");
            UnityEngine.Object.Destroy(textBox.gameObject);

            AnimateAttack(uiContainer, new PopUpText(Localization.Get("battle.attack.heromissing"), 0.5f, BattleTextType.HeroMissing, -1, false, false, 0.05f));
            AnimateAttack(uiContainer, new PopUpText(Localization.Get("battle.attack.critical"), 0.5f, BattleTextType.Crit, -1, false, false, 0.05f));
            AnimateAttack(uiContainer, new PopUpText(Localization.Get("battle.attack.strong"), 0.5f, BattleTextType.Strong, -1, false, false, 0.05f));
            AnimateAttack(uiContainer, new PopUpText(Localization.Get("battle.attack.weak"), 0.5f, BattleTextType.Weak, -1, false, false, 0.05f));
            AnimateAttack(uiContainer, new PopUpText(TextUtil.ToDigits("0123456789"), 0.5f, BattleTextType.Normal, -1, false, false, 0.05f));
            AnimateAttack(uiContainer, new PopUpText(TextUtil.ToDigits("0123456789"), 0.5f, BattleTextType.Normal, -1, false, false, 0.05f));
        }

        #region Attack

        public override void AnimatePlayerAttackResult(SkillResultEffect result, bool withPopUp, bool fleet, int animationID = -1) {
            // A dodge shows only the dodge animation, with no pop-ups and no bar change.
            if (result.IsDodged) {
                AnimateDodge(animationID);
                return;
            }
            if (result.IsKill) {
                OnDeath(-1);
            }
            BattleTextType type = BattleTextType.Normal;
            // Only the first label that applies is queued, in the order hero-missing, crit,
            // strong, weak; its type also styles the damage number.
            if (withPopUp) {
                if (result is HeroMissingResult && ((HeroMissingResult)result).HasMissed) {
                    type = BattleTextType.HeroMissing;
                    QueuePopUp(new PopUpText(Localization.Get("battle.attack.heromissing"), 1.5f, BattleTextType.HeroMissing, animationID, false, true, 0.05f));
                } else if (result.IsCrit) {
                    type = BattleTextType.Crit;
                    QueuePopUp(new PopUpText(Localization.Get("battle.attack.critical"), 1.5f, BattleTextType.Crit, animationID, false, true, 0.05f));
                } else if (result.IsStrong) {
                    type = BattleTextType.Strong;
                    QueuePopUp(new PopUpText(Localization.Get("battle.attack.strong"), 1.5f, BattleTextType.Strong, animationID, false, true, 0.05f));
                } else if (result.IsWeak) {
                    type = BattleTextType.Weak;
                    QueuePopUp(new PopUpText(Localization.Get("battle.attack.weak"), 1.5f, BattleTextType.Weak, animationID, false, true, 0.05f));
                }
            }

            // The damage number is always queued, as Normal when withPopUp is false.
            QueuePopUp(new PopUpText(TextUtil.ToDigits(result.Value.ToString("D")), 1.5f, type, animationID, false, false, 0.05f));

            if (!ShowDamage(result))
                return;
            // Taking the minimum keeps the bar from rising on a stale result; with cached 40 and
            // HealthAfter 55 it stays at 40.
            UpdateBarVisuals(Mathf.Min(cachedHealth, result.HealthAfter));
            HideCountdownIfDead(result.HealthAfter);
        }

        /// <summary>
        /// Adjust hp bar based on the given value.
        /// </summary>
        protected virtual void UpdateBarVisuals(int iCache) {
            SetBarVisuals(iCache);
        }

        /// <summary>
        /// Sets how far the character is lowered from its resting position.
        /// </summary>
        public void SetVerticalOffset(float pOffset) {
            verticalOffset = pOffset;
        }

        /// <summary>
        /// Treats zero health as dead; it then clears the ready state and hides the countdown
        /// text's parent.
        /// </summary>
        private bool HideCountdownIfDead(int pHealthCurrent) {
            if (pHealthCurrent > 0)
                return false;
            SetReadyToAttack(false);
            hitPoints.transform.parent.gameObject.SetActive(false);
            return true;
        }
        #endregion

        /// <summary>
        /// Heal handler.
        /// </summary>
        public override void AnimatePlayerHealingResult(HealResult result) {
            QueuePopUp(new PopUpText(TextUtil.ToDigits(result.Value.ToString("D")), 1.5f, BattleTextType.Healing, -1, false, false, 0.05f));
            // Healing is not clamped with cachedHealth like damage is, so the bar can rise.
            Coroutines.Run(this, "Heal", ApplyFlashAnimation(Color.green), new GameEvent[0]);

            if (!ShowDamage(result))
                return;

            UpdateBarVisuals(result.HealthAfter);
        }

        /// <summary>
        /// Should be called on the first hit.
        /// </summary>
        protected override void OnFirstHit() {
            SetReadyToAttack(true);
            // "S" replaces the turn count until the next SetAttackCountdown writes a number.
            hitPoints.Text = "S";
            // Runs under hitAnimationEvent while the base flag isBlinking holds.
            Coroutines.Run(this, FlashInnerFrame(), new GameEvent[] { hitAnimationEvent });
        }

        /// <summary>
        /// Responds to state change.
        /// </summary>
        protected override void AfterStateChange() {
            // The cast requires CharacterInstance to be an EnemyInstance.
            SetAttackCountdown(((EnemyInstance)CharacterInstance).TurnsToAttack);
        }

        /// <summary>
        /// Marks the character as dead and plays its death sequence.
        /// </summary>
        public virtual void AnimateKillResult(GameEvent myEvent, BattleAnimations.PlayAnimation playAnimation, bool fleet) {
            MarkedAsDead = true;
            // The coroutine is bound to myEvent, while AfterDeath runs at once rather than when
            // the coroutine ends.
            Coroutines.Run(this, ProcessDeath(playAnimation), new GameEvent[] { myEvent });
            AfterDeath();
        }

        /// <summary>
        /// Flashes the inner frame stroke while blinking is on.
        /// </summary>
        private IEnumerator FlashInnerFrame() {
            // isBlinking is checked only between 1.5 s cycles, so a cycle in progress finishes
            // after blinking is turned off; 0.5 + 0.5·sin keeps the blend factor between 0 and 1.
            while (isBlinking) {
                yield return TimedAction.Run(1.5f, t => {
                    float time = 0.5f + 0.5f * Mathf.Sin(4f * t * (float)Math.PI);
                    innerFrameStroke.color = Color.Lerp(innerFrameStrokeColor, innerFrameStrokeColorFlash, time);
                });
            }
        }

        /// <summary>
        /// Plays the death sounds and animations, fades the character out and disables it.
        /// </summary>
        protected virtual IEnumerator ProcessDeath(BattleAnimations.PlayAnimation playAnimation) {
            StopAnimations();
            bool isHero = EnemyInstance.IsHero;
            if (!isHero) {
                // Size 5 and above uses the long death sound.
                DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(
                    size >= 5
                        ? battleScreen.gameSounds.EnemyDeathLong
                        : battleScreen.gameSounds.EnemyDeathShort, 1f, null, 0f, null);

                var deathAnimation = Visuals.BurstFx;
                if (deathAnimation != null) { // Apply death animation
                    DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(battleScreen.gameSounds.MissileImpact, 1f, null, 0f, null);
                    AnimationRoot deathAnimationInstance = UnityEngine.Object.Instantiate(deathAnimation);
                    deathAnimationInstance.transform.SetParent(innerFrameRect, false);
                    // Stretched 1.2 on y and scaled by the same size factor as the resonance
                    // effects, then placed in sibling slot 3.
                    deathAnimationInstance.transform.localScale = new Vector3(1f, 1.2f, 1f) * (1f + (size - 2) * 0.5f);
                    deathAnimationInstance.transform.SetSiblingIndex(3);
                    deathAnimationInstance.Init(true, new AnimationRoot.Properties { Source = null, Target = this }, 0f);
                    deathAnimationInstance.gameObject.SetActive(true);
                    yield return new WaitTime(deathAnimation.Duration);

                    // The burst may already be destroyed during the wait, which the overloaded
                    // null check catches.
                    if (deathAnimationInstance != null) {
                        UnityEngine.Object.DestroyImmediate(deathAnimationInstance.gameObject);
                    }
                }
            }

            var soundToPlay = isHero ? battleScreen.gameSounds.DeathHero : battleScreen.gameSounds.DeathEnemy;
            var ability = Visuals.Ability;
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget(soundToPlay, 1f, null, 0f, null);
            // The caller-supplied delegate plays the ability at this portrait's anchor.
            playAnimation(ability, new AnimationRoot.Properties { TintGradient = "Fire", Source = null, Target = this }, Anchor);
            yield return new WaitTime(ability.LastTargetFlashTime);

            foreach (UnityEngine.UI.Graphic g in graphics)
                g.material = ResonanceMaterial;

            const float dissapearFactor = 0.20f;
            // The time left after the flash, split into the 0.2 s fade and a wait; Duration 1.5
            // and flash 0.6 give 0.2 + 0.7.
            float animationDuration = ability.Duration - ability.LastTargetFlashTime;

            FadingOut = true;
            var initialFrameScale = innerFrameRect.localScale;
            yield return TimedAction.Run(dissapearFactor,
                ratio => {
                    frameGroup.alpha = 1f - ratio;
                    innerFrameGroup.alpha = 1f - ratio;
                    // Shrinks the inner frame back from any enlargement MainColor applied while
                    // the alphas fade to zero.
                    innerFrameRect.localScale = Vector3.Lerp(initialFrameScale, Vector3.one, ratio);
                });
            yield return new WaitTime(animationDuration - dissapearFactor);
            // Deactivates the object at the end of the ability duration.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Blinks the hit point bar between white and red.
        /// </summary>
        private IEnumerator BlinkHitPointBar() {
            // Never ends by itself; only GameEvents.Stop on enemyReadyToAttack, called from
            // SetReadyToAttack(false), ends it.
            while (true) {
                hitPointBar.color = Color.Lerp(Color.white, Color.red, 0.5f + 0.5f * Mathf.Sin(8f * (float)GameClock.Instance.Time));
                yield return null;
            }
        }

        /// <summary>
        /// Show/hide the ready-to-attack indicators.
        /// </summary>
        public void SetReadyToAttack(bool enable) {
            // The early return on an unchanged state keeps the blinking coroutine from being
            // started twice.
            enable = enable && !Stunned;
            if (isReadyToAttack == enable)
                return;
            isReadyToAttack = enable;
            if (enable) {
                hitPoints.color = Color.white;
                Coroutines.Run(this, BlinkHitPointBar(), new GameEvent[] { enemyReadyToAttack });
                if (resonance2Instance != null) {
                    resonance2Instance.gameObject.SetActive(true);
                }

                if (readyToAttackInstance != null) {
                    readyToAttackInstance.gameObject.SetActive(true);
                }

                readyToAttackImage.gameObject.SetActive(true);
            } else {
                GameEvents.Stop(enemyReadyToAttack);
                hitPointBar.color = Color.white;
                if (resonance2Instance != null) {
                    resonance2Instance.gameObject.SetActive(false);
                }

                if (readyToAttackInstance != null) {
                    readyToAttackInstance.gameObject.SetActive(false);
                }
                readyToAttackImage.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the number of turns left before the attack.
        /// </summary>
        public void SetAttackCountdown(int pTurns) {
            // A dead enemy hides its countdown instead of showing a number.
            if (HideCountdownIfDead(CharacterInstance.CurrentHealth))
                return;
            // One turn or fewer means ready; 2 shows "2" without indicators, and 1 shows "1" with
            // them.
            SetReadyToAttack(pTurns <= 1);
            hitPoints.Text = pTurns.ToString("D");
        }

        /// <summary>
        /// Set visibility of "SPECIAL ATTACK" text.
        /// </summary>
        public void ActivateSpecialAbilityText(bool isActive) {
            if (!isActive) {
                specialAbilityTextContainer.SetActive(false);
                return;
            }
            specialAbilityText.SetText(Localization.Get(TextUtil.SpecialKey(CharacterInstance.Special.Id)));
            if (!EnemyInstance.HasFixedTextPosition) {
                // y is the parent's origin in local space minus this rect's height, capped at 0 so
                // the text never rises above the portrait's own origin.
                specialAbilityTextContainer.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f,
                    Mathf.Min(0f, RectTransform.InverseTransformPoint(RectTransform.parent.position).y - RectTransform.rect.height));
            }
            specialAbilityTextContainer.SetActive(true);
        }

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        protected override void Update() {
            base.Update();
            // A sine of clock time plus the random phase; both breathing axes follow it.
            float intervalPart = (float)Math.Sin(GameClock.Instance.Time + randomRotationOffset);

            if (frameImage.enabled) {
                // x and y move in opposite directions (1.1 ± 0.015, 1.1 ∓ 0.03) for a
                // squash-and-stretch effect on the static sprite.
                Vector3 localScale = new Vector3(1.1f + intervalPart * 0.015f, 1.1f - intervalPart * 0.03f, 1f);
                visualRect.localScale = localScale;
            }

            // Unscaled time makes the bounce last 0.2 s even when game time is slowed.
            appearProgress = Mathf.Min(1f, appearProgress + Time.unscaledDeltaTime / 0.2f);
            // A triangle that rises from 0 to 1 and back; progress 0.25 gives 0.5, which lifts the
            // sprite 0.5² × 10 = 2.5 units.
            float value = 1f - Mathf.Max(0f, Mathf.Abs(appearProgress - 0.5f) * 2f);
            // Each unit of verticalOffset lowers the sprite 80 units; for example, 0.5 lowers it
            // 40.
            visualRect.localPosition = new Vector3(visualRect.localPosition.x, innerFrameOffsetY + value * value * 10f - verticalOffset * 80f, 0f);
        }

        public override RectTransform Anchor {
            get {
                return anchor;
            }
        }

        public override Color MainColor {
            get {
                // Requires at least one graphic, so it throws before Init or with an empty list.
                return graphics[0].color;
            }
            set {
                var currentHeaderColor = MainColor;
                if (currentHeaderColor == value)
                    return;

                for (var i = 0; i < graphics.Count; i++) {
                    graphics[i].color = value;
                }

                float newAlpha = value.a;
                // Only a rise from below full alpha to full alpha restarts the appear bounce.
                if (currentHeaderColor.a < 1f && newAlpha >= 1f)
                    appearProgress = 0f;

                var changedColorValue = value;
                changedColorValue.a = 1f;
                var zg = 0.8f;
                // While fading out, the graphics still take the new colour, but the inner frame
                // and its scale are left to ProcessDeath.
                if (FadingOut) {
                    return;
                }
                // Above 0.8, the frame blends from white to the opaque colour by 2a − 1 (a = 0.9
                // gives 0.8); at or below 0.8 it is white with alpha 2a (a = 0.3 gives 0.6).
                if (newAlpha > zg) {
                    innerFrame.color = Color.Lerp(commonColor, changedColorValue, newAlpha * 2f - 1f);
                }
                else {
                    Color changedColorValue2 = commonColor;
                    changedColorValue2.a = newAlpha * 2f;
                    innerFrame.color = changedColorValue2;
                }
                // Maps alpha from 0.8–1 onto a scale of 1 up to 1.15 − 0.025 × (size − 2), so
                // bigger enemies enlarge less.
                innerFrameRect.localScale = Vector3.one * MathUtil.Remap(newAlpha, zg, 1f, 1f, 1.15f - 0.025f * (size - 2));
            }
        }

        public override Color HeroFaceColor {
            get {
                // Fixed value; the setter discards what it is given.
                return Color.magenta;
            }
            set { }
        }

        /// <summary>
        /// Duration of the ability animation up to its last target flash.
        /// </summary>
        public float AbilityDuration {
            get {
                AbilityVisualElements i = Visuals;
                float num;
                if (i.BurstFx != null) {
                    num = i.BurstFx.Duration;
                } else {
                    num = 0f;
                }
                // A missing burst counts as 0; burst 0.8 and flash 0.6 give 1.4, the time a
                // non-hero's ProcessDeath spends before swapping materials.
                return num + i.Ability.LastTargetFlashTime;
            }
        }

        public override void ReleaseColor(AnimationRoot root) {
            // While fading out, the release is ignored unless IgnoresFade is set.
            if (!IgnoresFade && FadingOut) {
                return;
            }
            base.ReleaseColor(root);
        }

        private static Bounds GetContentBounds(RectTransform content) {
            // Starts as a zero-size box at the content's position, so the pivot is always inside
            // the result.
            Bounds result = new Bounds(content.position, Vector3.zero);
            // Includes inactive children and the root, measured by their world corners.
            RectTransform[] componentsInChildren = content.GetComponentsInChildren<RectTransform>(true);
            Vector3[] array = new Vector3[4];
            foreach(RectTransform rectTransform in componentsInChildren) {
                rectTransform.GetWorldCorners(array);
                foreach(Vector3 point in array) {
                    result.Encapsulate(point);
                }
            }
            return result;
        }
    }
}
