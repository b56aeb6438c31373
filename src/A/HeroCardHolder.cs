/*
 * Drives the on-screen card for one hero in battle. Init builds the two special-hint effect
 * instances once, then resets colours, element art, health text and the dead state. Cast and Heal
 * then update the health text, the low-health blink and the death visuals from battle results.
 * Update runs every frame: it eases the card's scale toward an extended size and plays a short hop
 * after MarkAsLastClicked. Special readiness is toggled by ActivateSpecial, AnimateShowingTarget
 * and Dequeue, and the glow copies its playback time from any sibling hero card already glowing,
 * so all ready cards pulse together. The colour setters are locked for non-player heroes while the
 * base colour calls run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class HeroCardHolder : ZoomableCardHolder
    {
        private static float SatuationAnimDuration;
        [SerializeField, UsedImplicitly] private AYA _heroNameText;
        [SerializeField, UsedImplicitly] private Image _elementIcon;
        [UsedImplicitly, SerializeField] private Image _elementBgImage;
        [UsedImplicitly, SerializeField] private List<Image> _mainColorImages;
        [SerializeField, UsedImplicitly] private AnimationRoot _specialHintPrefab;
        [UsedImplicitly, SerializeField] private AnimationRoot _fireJokerSpecialPrefab;
        [SerializeField, UsedImplicitly] private Image _lowHealthGlow;
        [UsedImplicitly, SerializeField] private Image _healthIcon;
        [SerializeField, UsedImplicitly] private TDF _healingValue;
        [SerializeField, UsedImplicitly] private Material _iconMaterial;
        [SerializeField, UsedImplicitly] private Sprite _healthIconSprite, _lowHealthIconSprite, _defaultGlowSprite, _fullManaGlowSprite;
        [UsedImplicitly, SerializeField] private TDF _healthValueText;
        [SerializeField, UsedImplicitly] private List<Image> _elementBorders;
        [SerializeField, UsedImplicitly] private Image _frameImage;
        [SerializeField, UsedImplicitly] private float _furthestBounceHeight, _iconBounceDuration, _bounceBonusScale, _bounceFloatOffset;
        [UsedImplicitly, SerializeField, Header("Sounds"), DarkTonic.MasterAudio.SoundGroup] private string _specialReadySound;
        [SerializeField, UsedImplicitly, DarkTonic.MasterAudio.SoundGroup] private string _deathSound;

        private AnimationRoot _specialHintAnimationRoot, _fireJokerSpecialAnimationRoot;
        private ElementType _elementType;
        private bool _specialReady;
        private bool _mainColorLocked, _faceColorLocked;
        private VSA.ElementToClientData _clientData;
        private bool _hasLowHealth, _fullManaGlowing;
        private float _bounceTime;
        private Transform _transform;
        private RectTransform _rectTransform;
        /// <summary>
        /// The same instance is passed to MXF.Z when the blink starts and to YLA.GA when it stops,
        /// so both calls refer to one shared object.
        /// </summary>
        private readonly SLA _lowHealthSLA = new SLA("HeroLowHealth");

        protected Color _lowHealthEffectColor = new Color32(190,0,0,255);
        /// <summary>
        /// Base scale for the card. Update moves it toward _furthestBounceHeight while extended and
        /// back toward 1 otherwise.
        /// </summary>
        private float _bouncySize = 1f;
        
        public void Init(Sprite sprite, HeroData item, ViewDataElement viewDataElement, VSA.ElementToClientData clientData, float defaultTileSize)
        {
            // The effect roots are only created on the first Init, and later Init calls on a
            // reused card re-initialise the same instances. Sibling indices 6 and 9 fix where they
            // sit among the card's children, which sets their draw order in Unity UI.
            if (_specialHintAnimationRoot == null)
            {
                _specialHintAnimationRoot = Instantiate(_specialHintPrefab);

                _specialHintAnimationRoot.transform.SetParent(transform, false);

                _specialHintAnimationRoot.transform.SetSiblingIndex(6);
            }
            if (_fireJokerSpecialAnimationRoot == null)
            {
                _fireJokerSpecialAnimationRoot = Instantiate(_fireJokerSpecialPrefab);

                _fireJokerSpecialAnimationRoot.transform.SetParent(transform, false);

                _fireJokerSpecialAnimationRoot.transform.SetSiblingIndex(9);
            }
            // Awake is called directly so _transform and _rectTransform are cached even if Unity
            // has not yet run Awake on this object.
            Awake();

            // Set the common members
            Set(item, viewDataElement, defaultTileSize);
            // Resets the base scale so a reused card does not start at an extended size.
            _bouncySize = 1f;

            Icon.sprite = sprite;

            // Half-transparent white, the same tint that SetDead(false) at the end of Init gives
            // the icon.
            var grey = new Color(1f, 1f, 1f, 0.5f);
            SetUnityTilesBackgroundColor();
            MainColor = grey;
            HeroFaceColor = grey;

            _clientData = clientData;
            _elementType = item.ElementType;
            _elementIcon.sprite = HHA.HA(item.ElementType, false);
            _specialHintAnimationRoot.Init(true, new AnimationRoot.Properties
                {
                    TintGradient = "Fire",
                    Target = this
                },
                0f);
            _fireJokerSpecialAnimationRoot.Init(true, new AnimationRoot.Properties
                {
                    TintGradient = "Fire",
                    Target = this
                },
                0f);

            // The element background and the border colours both come from client data keyed by
            // element. SetDead(false) reapplies the borders from this same data.
            _elementBgImage.sprite = _clientData[_elementType].GA;
            for (var i = 0; i < _elementBorders.Count; i++)
            {
                _elementBorders[i].color = _clientData[_elementType].Z;
            }

            _healthValueText.SI = UnitHP.ToString("F0");
            // SetActiveLowHealthFX returns early when the state is unchanged, so this only clears
            // a low-health effect left over from earlier use of the card.
            SetActiveLowHealthFX(false);

            _heroNameText.VF(EQF.RA(JQF.JJ(item.IF)));
            RefreshBuffIcons();
            // Resets materials, colours and the dead flag, so a card that showed a dead hero can
            // be reused.
            SetDead(false);
        }

        [UsedImplicitly]
        private void Awake()
        {
            _transform = transform;
            // The parent of the element icon is the rect that Update moves during the hop.
            _rectTransform = _elementIcon.transform.parent.GetComponent<RectTransform>();
        }

        protected override void Update()
        {
            base.Update();
            // MoveTowards with unscaledDeltaTime changes the value by at most 1 per real second,
            // so the animation still runs when Time.timeScale is 0.
            _bouncySize = Mathf.MoveTowards(_bouncySize, (_isExtended) ? _furthestBounceHeight : 1f,
                Time.unscaledDeltaTime);

            // Counts down from 1, which MarkAsLastClicked sets, to 0 over _iconBounceDuration
            // seconds of real time.
            _bounceTime = Mathf.MoveTowards(_bounceTime, 0, Time.unscaledDeltaTime / _iconBounceDuration);
            // Triangle curve: 0 when _bounceTime is 1, peak 1 at 0.5, back to 0 at 0. For example,
            // _bounceTime 0.75 gives 1 - 0.25 * 2 = 0.5.
            var heightMod = 1f - Mathf.Abs(0.5f - _bounceTime) * 2f;

            var floatVector = Vector2.zero;
            if (heightMod > 0)
            {
                floatVector = new Vector2(0, heightMod * _bounceFloatOffset);
            }
            // For example, _bouncySize 1, _bounceBonusScale 1.2 and heightMod 0.5 give 1 * 1.1 =
            // 1.1.
            var appliedSize = _bouncySize * Mathf.Lerp(1f, _bounceBonusScale, heightMod);
            _transform.localScale = new Vector3(appliedSize, appliedSize, 1);
            // Written every frame, so outside a hop this rect is held at zero and any other
            // anchoredPosition set on it is overwritten.
            _rectTransform.anchoredPosition = floatVector;
        }

        public void MarkAsLastClicked()
        {
            // Starts a hop and moves the card to last sibling, so it draws above the other cards.
            _bounceTime = 1f;
            _transform.SetAsLastSibling();
        }

        public override void Cast(CharacterCastData castData, bool isSpecialActivation, bool turnStart, int recursionDepth = -1)
        {
            // A blocked cast only shows the shield effect: there is no damage popup and no health
            // change.
            if (castData.IsBlocked)
            {
                ApplyShieldBlockedEffect();
                return;
            }

            if (castData.UnrealDispelledEffect)
            {
                ProcessUnrealDispelledEffect();
            }

            // The damage popup is shown even when ApplyHealthChange then returns false.
            AddPopup(new UnitPopUpData(JQF.ZA(castData.DamageDone.ToString("D")), 1.5f, BattleTextType.Strong, -1, true, false, 0.05f));
            if (!ApplyHealthChange(castData))
            {
                return;
            }
            
            CurrentHealth(castData.CurrentHealth);
            _healthValueText.SI = UnitHP.ToString("F0");

            // The float cast avoids integer division. For example, 29 / 100 = 0.29, which is below
            // 0.3 and turns the effect on. This path only turns it on; Heal is where it can be
            // switched off.
            if ((float)castData.CurrentHealth / CharacterInstance.MaxHealth < 0.3f)
            {
                SetActiveLowHealthFX(true);
                _healthValueText.color = new Color(1f, .25f, .25f, 1f);
            }

            // At turn start, death goes through the AnimateDeath coroutine, which marks the hero
            // dead only if health is at most 0. Otherwise death is applied at once when health
            // reaches 0.
            if (turnStart)
            {
                PlayDeathAnimation(castData.CurrentHealth);
            }
            else if (castData.CurrentHealth <= 0)
            {
                SetDead(true);
                QR();
            }
        }

        public override void Heal(ResultHeal resultHeal)
        {
            AddPopup(new UnitPopUpData(JQF.ZA(resultHeal.HealValue.ToString("D")), 1.5f, BattleTextType.Healing, -1, true, false, 0.05f));
            // The hero is marked alive before ApplyHealthChange, so it shows as alive even if that
            // method makes Heal return early.
            SetDead(false);
            if (!ApplyHealthChange(resultHeal))
            {
                return;
            }
            
            int currentHealth = resultHeal.CurrentHealth;
            CurrentHealth(currentHealth);
            SetBgColor(Color.white, 0f);
            // Same 0.3 threshold as Cast, but here the effect is both switched on and switched
            // off.
            SetActiveLowHealthFX(((float)currentHealth / CharacterInstance.MaxHealth) < 0.3f);
            
            _healthValueText.SI = UnitHP.ToString("F0");
            if (((float) currentHealth / CharacterInstance.MaxHealth) < 0.3f)
            {
                _healthValueText.color = new Color(1f, .25f, .25f, 1f);
            }
        }

        private void SetActiveLowHealthFX(bool isActive)
        {
            // The early return means the blink coroutine starts only once, and the stop call is
            // only made on a real change.
            if (isActive == _hasLowHealth)
            {
                return;
            }
            
            _hasLowHealth = isActive;
            
            _lowHealthGlow.gameObject.SetActive(isActive);
            _healthIcon.color = Color.white;
            _healthIcon.sprite = isActive ? _lowHealthIconSprite : _healthIconSprite;
            
            if(isActive)
            {
                // BlinkLowHealth loops while _hasLowHealth is true, so clearing that flag also
                // ends the loop after its current pass.
                MXF.Z(this, BlinkLowHealth(), new[] { _lowHealthSLA });
            }
            else
            {
                YLA.GA(_lowHealthSLA);
            }
        }

        public void ActivateSpecial(Action<ZoomableCardHolder, ResultZoom> onClick)
        {   
            // Ignored when the hero cannot cast or is dead. Any earlier click action is removed
            // before the new one is stored in HF.
            if (!_isCastable || MarkedAsDead) return;
            RemoveOnClickAction();

            HF = onClick;
            // This only changes visuals if AnimateShowingTarget has already set _fullManaGlowing.
            SetSpecialReady(true);
        }
        
        protected override void Dequeue()
        {
            // Both effects are hidden and the glow flag cleared before SetSpecialReady(false),
            // which restores the default glow sprite.
            _specialHintAnimationRoot.gameObject.SetActive(false);
            _fireJokerSpecialAnimationRoot.gameObject.SetActive(false);
            _fullManaGlowing = false;
            SetSpecialReady(false);
        }

        protected override void AnimateShowingTarget()
        {
            MasterAudio.PlaySound(_specialReadySound);
            
            _specialHintAnimationRoot.gameObject.SetActive(true);
            // GetCurrentShowTargetTime runs before _fullManaGlowing is set below, so the time
            // comes from another sibling unless this card was already glowing.
            _specialHintAnimationRoot.SetPlaybackPosition(GetCurrentShowTargetTime());
            _fireJokerSpecialAnimationRoot.gameObject.SetActive(true);
            _fullManaGlowing = true;
            transform.SetAsLastSibling();
        }

        public void SetSpecialReady(bool isReady)
        {
            // No-op when the state is unchanged, so repeated calls do not restart the animator.
            if (_specialReady == isReady)
            {
                return;
            }
            
            _specialReady = isReady;
            if (isReady)
            {
                // _specialReady is already true at this point, so a later SetSpecialReady(true)
                // returns at the check above even after glowing begins.
                if (!_fullManaGlowing) return;
                Animator animator = _animationRoot.GetComponent<Animator>();
                animator.enabled = true;
                // The normalized time is the shared time divided by the hint duration; for
                // example, 0.6 s into a 1.2 s clip gives 0.5. Update(0) applies that pose at once
                // without advancing time.
                animator.Play(0, 0, GetCurrentShowTargetTime() / _specialHintAnimationRoot.Duration);
                animator.Update(0);
                _animationRoot.sprite = _fullManaGlowSprite;
                _specialHintAnimationRoot.SetPlaybackPosition(GetCurrentShowTargetTime());
                return;
            }

            // Off state: stops the animator and restores the original colour and the default glow
            // sprite.
            _animationRoot.GetComponent<Animator>().enabled = false;
            _animationRoot.color = _animatedSpriteOriginalColor;
            _animationRoot.sprite = _defaultGlowSprite;
        }

        /// <summary>
        /// Scans siblings in child order and returns the animator time of the first glowing hero
        /// card, this one included, or 0 when none is glowing.
        /// </summary>
        private float GetCurrentShowTargetTime()
        {
            Transform parentTransform = base.transform.parent;

            int siblingCount = parentTransform.childCount;
            for (int i = 0; i < siblingCount; i++)
            {
                HeroCardHolder tile = parentTransform.GetChild(i).GetComponent<HeroCardHolder>();
                if (tile != null && tile._fullManaGlowing)
                {
                    return (float)tile._specialHintAnimationRoot.GetComponent<Animator>().GetTime();
                }
            }
            
            return 0f;
        }

        private IEnumerator BlinkLowHealth()
        {
            // Each pass lasts 0.8. The two sine values are in opposite phase (parameter = 1 -
            // currentTime), so when the icon is fully red the glow value is at its lowest, 0.5;
            // the glow value ranges from 0.5 to 1.
            float t = 0.8f;
            while (_hasLowHealth)
            {
                yield return ULA.LA(t, delegate(float time1)
                {
                    float currentTime = 0.5f + 0.5f * Mathf.Sin(4 * time1 * Mathf.PI);
                    float parameter = 0.5f + 0.5f * Mathf.Sin(4 * -time1 * Mathf.PI);
                    _healthIcon.color = Color.Lerp(Color.white, _lowHealthEffectColor, currentTime);
                    MQF.JA(_lowHealthGlow, 0.5f + parameter * 0.5f);
                });
            }
        }

        public override RectTransform Anchor => Icon.rectTransform;

        public override Color MainColor
        {
            // The getter reads only the first image, so the list needs at least one entry.
            get => _mainColorImages[0].color;
            set
            {
                // Locked only while the base colour calls run for non-player heroes; during that
                // time assignments are silently ignored.
                if (_mainColorLocked) return;
                for (var i = 0; i < _mainColorImages.Count; i++)
                {
                    _mainColorImages[i].color = value;
                }
            }
        }

        public override Color HeroFaceColor
        {
            get => Icon.color;
            set
            {
                if (_faceColorLocked) return;
                for (var i = 0; i < _mainColorImages.Count; i++)
                {
                    Icon.color = value;
                }
            }
        }

        private void PlayDeathAnimation(int health)
        {
            MXF.Z(this, AnimateDeath(health), new SLA[0]);
        }

        private IEnumerator AnimateDeath(int health)
        {
            // The dead-state changes are passed to ULA.Current.XA rather than applied directly,
            // while PR(Color.red) is yielded for every health value.
            if (health <= 0)
            {
                ULA.Current.XA(() =>
                {
                    SetBgColor(Color.black, 0.75f);
                    SetDead(true);
                    QR();
                });
            }
            yield return PR(Color.red);
        }

        private void SetDead(bool isDead)
        {
            MarkedAsDead = isDead;
            SetUnityTilesBackgroundColor();
            var textColor = isDead ? TextColor.DeadGrey : TextColor.DefaultWhite;
            VA.PF = textColor;
            BA.PF = textColor;
            _heroNameText.PF = textColor;

            // When dead, the element icon, MA and the glow take AF; the hero icon takes AF or its
            // own _iconMaterial.
            _elementIcon.material = isDead ? AF : KF;
            MA.material = isDead ? AF : KF;
            _animationRoot.material = isDead ? AF : KF;
            Icon.material = isDead ? AF : _iconMaterial;

            Icon.color = isDead ? new Color(0.5f, 0.5f, 0.5f, 1f) : new Color(1f, 1f, 1f, 0.5f);
            _elementIcon.color = isDead ? new Color(0.75f, 0.75f, 0.75f, 1f) : new Color(1f, 1f, 1f, 1f);
            _frameImage.color = isDead ? new Color(1f, 1f, 1f, 0.5f) : new Color(1f, 1f, 1f, 1f);
            _healthValueText.color = isDead ? new Color(0.75f, 0.75f, 0.75f, 1f) : new Color(1f, 1f, 1f, 1f);
            for (var i = 0; i < _elementBorders.Count; i++)
            {
                _elementBorders[i].color = isDead ? new Color(0.5f, 0.5f, 0.5f, 1f) : _clientData[_elementType].Z;
            }

            // Runs only on death: HH is called, the low-health blink is stopped, and the death
            // sound plays on every SetDead(true) call.
            if (isDead)
            {
                HH();
                SetActiveLowHealthFX(false);
                MasterAudio.PlaySound(_deathSound);
            }
        }

        public override void SetMainColor(AnimationRoot root, Color color)
        {
            // The lock holds only during the base call and is cleared afterward. For player heroes
            // it stays false, so the setter applies.
            _mainColorLocked = !IsPlayer;
            base.SetMainColor(root, color);
            _mainColorLocked = false;
        }

        public override void SetHeroFaceColor(AnimationRoot root, Color color)
        {
            _faceColorLocked = !IsPlayer;
            base.SetHeroFaceColor(root, color);
            _faceColorLocked = false;
        }

        public override void ReleaseColor(AnimationRoot root)
        {
            _mainColorLocked = !IsPlayer;
            // Both locks take the same value for the duration of the release.
            _faceColorLocked = _mainColorLocked;
            base.ReleaseColor(root);
            _mainColorLocked = false;
            _faceColorLocked = false;
        }

        public override string ToString()
        {
            return $"Hero id:{CharacterInstance.IF}, health:{UnitHP}, mana:{CurrentMana}, " +
                   $"marked as dead:{MarkedAsDead}, null onClick:{HF == null}, special ready:{_specialReady}, " +
                   $"full mana glow:{_fullManaGlowing}";
        }
    }
}
