/*
 * Base view for one battle character, binding a character instance to its health and mana bars,
 * status-effect icons, floating texts, tint colors and pointer input. SetupCharacterInstance must
 * run first, since the bars, properties and callbacks read CharacterInstance. Floating texts go
 * through a queue drained one at a time by a single DisplayCharacterTexts loop. Tints are kept per
 * AnimationRoot and multiplied into MainColor and HeroFaceColor, and pointer down, Update, click
 * and exit together form a press state machine that tells a click from a hold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;
using JetBrains.Annotations;
using Support;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
	public abstract class YKF : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerExitHandler, BYA
	{
		/// <summary>
		/// One view object per effect type; adding a type that is already present destroys the old
		/// view first.
		/// </summary>
		private readonly Dictionary<StatusEffectType, GameObject> _statusEffectViews = new Dictionary<StatusEffectType, GameObject>();
		protected Color _heroFaceColor = Color.white;
		protected Color _mainColor = new Color32(0, 128, 255, 255);
		/// <summary>
		/// Tint requested by each animation root, combined by GetMultipliedColor whenever an entry
		/// changes.
		/// </summary>
		private readonly IndexedDictionary<AnimationRoot, Color> _currentMainColors = new IndexedDictionary<AnimationRoot, Color>();
		private readonly IndexedDictionary<AnimationRoot, Color> _currentHeroFaceColors = new IndexedDictionary<AnimationRoot, Color>();
		/// <summary>
		/// Pending floating texts, shown in arrival order by DisplayCharacterTexts.
		/// </summary>
		private readonly Queue<LKF> _dmgTextQueue = new Queue<LKF>();
		/// <summary>
		/// When each throttled text type was last shown, used to drop repeats arriving within 0.8
		/// of it.
		/// </summary>
		protected Dictionary<BattleTextType, double> _lastTextDisplay = new Dictionary<BattleTextType, double>();
		protected readonly TaskTag _manaFilledSound = new TaskTag("CharacterMana");

		protected YKF()
		{
		}

		[UsedImplicitly]
		[SerializeField]
		protected Image _mainColorTarget;

		[UsedImplicitly]
		[SerializeField]
		private XHA _spectateButton;

		[UsedImplicitly]
		[SerializeField]
		private RectTransform _statusEffectsParent;

		[UsedImplicitly]
		[SerializeField]
		protected Slider _hurtHealthFill;

		[UsedImplicitly]
		[SerializeField]
		protected Slider _manaFill;

		[UsedImplicitly]
		[SerializeField]
		protected Image _heroFaceImage;

		[UsedImplicitly]
		[SerializeField]
		protected XKF _commonFloatingText;

		[UsedImplicitly]
		[SerializeField]
		protected RectTransform _heroDamageTextParent;

		[UsedImplicitly]
		[SerializeField]
		protected RectTransform _monsterDamageTextParent;

		[UsedImplicitly]
		[SerializeField]
		protected AYA _levelText;

		[UsedImplicitly]
		[SerializeField]
		protected AYA _heroNameText;

		[UsedImplicitly]
		[SerializeField]
		protected AHA _heroRankMedal;

		[UsedImplicitly]
		[SerializeField]
		protected Material _heroFaceRegularMaterial;

		[UsedImplicitly]
		[SerializeField]
		protected Material _heroFaceManaFrozenMaterial;

		/// <summary>
		/// Highest mana update index accepted so far; updates with a lower index are ignored.
		/// </summary>
		private int _lastManaSpecialActionIndex;
		public Action<YKF, RVF> onClickAction;
		public Action<YKF, RVF> onHoldAction;
		public Action onReleasedHoldAction;
		protected int _curMana;
		protected int _hurtHealth;
		/// <summary>
		/// Checked by CheckDmgTextQueue so that only one display loop drains the queue.
		/// </summary>
		private bool _characterTextQueueRunning;
		protected bool _isManaFullySet;
		protected float _healthChangeViewAnimationDuration;
		protected bool _pressDetected;
		private bool _holdDispatched;
		private bool _verticalMovementDetected;
		/// <summary>
		/// Read from XLF.HA.YA on pointer down; Update measures hold time against it.
		/// </summary>
		private double _pressStartTime;

		protected abstract void OnManaBecameFull();
		protected abstract void OnManaBecameNotFull();
		public abstract void HandleEffect(TBF effect);
		public abstract void ShowHealthChange(LZF change, bool isCrit, bool showText, int healthAtSpawn = -1);

		public List<StatusEffectType> CurrentEffects
		{
			get { return _statusEffectViews.Keys.ToList(); }
		}

		public ElementType Element
		{
			get { return CharacterInstance.HF; }
		}

		public Vector3 Position
		{
			get { return _spectateButton.transform.position; }
		}

		public bool Alive
		{
			get { return CharacterInstance != null && CharacterInstance.GF; }
		}

		public bool IsHero
		{
			get { return CharacterInstance.MA; }
		}

		public int MaxMana
		{
			get { return CharacterInstance.MaxMana; }
		}

		protected int maxHP
		{
			get { return CharacterInstance.MaxHealth; }
		}

		protected bool _isManaFull
		{
			get { return _curMana >= MaxMana; }
		}

		public bool MarkedAsDead { get; protected set; }

		public int LastHealthSpecialActionIndex { get; private set; }

		public RectTransform SpectateButtonTransform
		{
			get { return _spectateButton.GetComponent<RectTransform>(); }
		}

		public abstract RectTransform Anchor { get; }

		public RVF CharacterInstance { get; private set; }

		public abstract Color MainColor { get; set; }
		public abstract Color HeroFaceColor { get; set; }

		/// <summary>
		/// CharacterInstance is assigned first because RefreshMaxHealth, RefreshManaBar and the
		/// properties read it, and each slider's maxValue is set before its value because
		/// RefreshBarRatio compares against maxValue.
		/// </summary>
		protected void SetupCharacterInstance(RVF characterInstance, AMF attributesLibrary, float healthChangeViewAnimationDuration)
		{
			CharacterInstance = characterInstance;
			_healthChangeViewAnimationDuration = healthChangeViewAnimationDuration;
			_pressDetected = false;
			_holdDispatched = false;
			_verticalMovementDetected = false;
			_characterTextQueueRunning = false;
			_dmgTextQueue.Clear();

			ClearAllStatusEffectsViews();
			RefreshMaxHealth();
			RefreshHurtHealth(CharacterInstance.CurrentHealth);
			LastHealthSpecialActionIndex = 0;
			_lastManaSpecialActionIndex = 0;

			_manaFill.maxValue = MaxMana;
			// Starting at 0 also runs SetAsNotFull when the character has SF, clearing any
			// full-mana state left from a previous character.
			RefreshManaBar(0);

			_levelText.VF(EQF.RA("character.level"));
			_heroNameText.KI(characterInstance.JF.ToString("D"));

			if (characterInstance.RF)
			{
				var maxRank = attributesLibrary.Z(characterInstance.CF);
				_heroRankMedal.WA = maxRank;
				// The float cast avoids integer division, e.g. EF 3 with maxRank 5 gives 0.6
				// rather than 0.
				_heroRankMedal.TA = (float)characterInstance.EF / maxRank;
			}

			_heroRankMedal.gameObject.SetActive(characterInstance.RF);
		}

		protected virtual void RefreshMaxHealth()
		{
			_hurtHealthFill.maxValue = maxHP;
		}

		/// <summary>
		/// SetParent with false keeps the view's local layout inside the effects parent.
		/// </summary>
		public void AddStatusEffect(StatusEffectType statusEffect, GameObject statusEffectView)
		{
			if (_statusEffectViews.ContainsKey(statusEffect))
				Destroy(_statusEffectViews[statusEffect]);

			_statusEffectViews[statusEffect] = statusEffectView;
			statusEffectView.transform.SetParent(_statusEffectsParent, false);

			if (statusEffect == StatusEffectType.ManaFreeze)
				RefreshHeroFace(true);

			MXF.Z(this, "AddStatusEffect", BlinkCharacterToWhite(Color.yellow), new TaskTag[0]);
		}

		public void RemoveStatusEffect(StatusEffectType statusEffect)
		{
			if (_statusEffectViews.ContainsKey(statusEffect) == false)
				return;

			Destroy(_statusEffectViews[statusEffect]);
			_statusEffectViews.Remove(statusEffect);

			if (statusEffect == StatusEffectType.ManaFreeze)
				RefreshHeroFace(false);

			// The blink is skipped once the character is no longer alive.
			if (Alive)
				MXF.Z(this, "RemoveStatusEffect", BlinkCharacterToWhite(Color.yellow), new TaskTag[0]);
		}

		protected void ClearAllStatusEffectsViews()
		{
			foreach (var view in _statusEffectViews.Values)
				Destroy(view);

			_statusEffectViews.Clear();
			RefreshHeroFace(false);
		}

		public void RefreshHeroFace(bool isFrozen)
		{
			// While mana is full the face material is left unchanged, so a freeze added or removed
			// in that state does not switch it.
			if (_isManaFull)
				return;
			_heroFaceImage.material = isFrozen ? _heroFaceManaFrozenMaterial : _heroFaceRegularMaterial;
		}

		protected void RefreshHeroFaceFadeInColor(Color color, float t)
		{
			// Maps t from 0..1 to alpha 0.5..1; BlinkCharacterToWhite passes 0.5 - t*0.5, so alpha
			// runs from 0.75 at t=0 down to 0.5 at t=1 while the color moves from the target to
			// white.
			color.a = t * 0.5f + 0.5f;
			HeroFaceColor = color;
		}

		protected IEnumerator BlinkCharacterToWhite(Color targetColor)
		{
			yield return TaskObject.LA(0.2f, t => RefreshHeroFaceFadeInColor(Color.Lerp(targetColor, Color.white, t), 0.5f - t * 0.5f));
		}

		/// <summary>
		/// Both input callbacks are cleared on every call; when shown, the spectate button receives
		/// the callback, otherwise onClick is wrapped to ignore the view and character arguments,
		/// and a null onClick leaves clicks with no action.
		/// </summary>
		public void ShowSpectatedView(bool show, Action<YKF, RVF> onSpectateClick, Action onClick)
		{
			_spectateButton.gameObject.SetActive(show);
			onClickAction = null;
			onHoldAction = null;

			if (show)
			{
				_spectateButton.LF = () => GVN.I(onSpectateClick, this, CharacterInstance);
				return;
			}

			if (onClick != null)
				onClickAction = (view, character) => GVN.I(onClick);
		}

		public void ShowDodgeView(int healthAtSpawn = -1)
		{
			var isHero = CharacterInstance.MA;
			// Non-heroes get 1.5 times larger text.
			var textScale = isHero ? 1f : 1.5f;
			QueueText(new LKF(new EQF("battle.dodge"), textScale, BattleTextType.Dodge, healthAtSpawn, !isHero, isHero, 0.05f));
		}

		public void ShowDeflectView(int healthAtSpawn = -1)
		{
			var isHero = CharacterInstance.MA;
			var textScale = isHero ? 1f : 1.5f;
			QueueText(new LKF(new EQF("battle.deflect"), textScale, BattleTextType.Crit, healthAtSpawn, !isHero, isHero, 0.05f));
		}

		public void ShowAttackView()
		{
			_spectateButton.gameObject.SetActive(false);
			onClickAction = null;
		}

		protected virtual void QueueText(LKF dtf)
		{
			_dmgTextQueue.Enqueue(dtf);
			CheckDmgTextQueue();
		}

		private void CheckDmgTextQueue()
		{
			// Enqueued texts ride on the loop already running instead of starting another one.
			if (_characterTextQueueRunning || _dmgTextQueue.Count == 0)
				return;

			MXF.Z(this, DisplayCharacterTexts(), new TaskTag[0]);
		}

		/// <summary>
		/// Runs immediately, outside the queue and the repeat throttle, with offset (5000, 5000)
		/// and a true final argument.
		/// </summary>
		protected void DisplayCharacterText(RectTransform parent, LKF ftp)
		{
			PoolManager.AA<XKF>(_commonFloatingText, 15);
			var floatingText = PoolManager.FA<XKF>(_commonFloatingText);
			floatingText.NWI(parent, new Vector2(5000, 5000), ftp, true);
			floatingText.ZWI();
			PoolManager.IA<XKF>(floatingText, _commonFloatingText);
		}

		private IEnumerator DisplayCharacterTexts()
		{
			while (_dmgTextQueue.Count > 0)
			{
				// An inactive object drops every pending text and ends the loop without resetting
				// _characterTextQueueRunning; SetupCharacterInstance resets it.
				if (!gameObject.activeInHierarchy)
				{
					_dmgTextQueue.Clear();
					yield break;
				}

				_characterTextQueueRunning = true;
				var ftp = _dmgTextQueue.Dequeue();
				// A throttled text whose type was shown less than 0.8 ago on the XLF.HA.SA clock
				// is discarded, and the loop waits a frame before trying the next one.
				if (ftp.IA && _lastTextDisplay.ContainsKey(ftp.I) &&
					XLF.HA.SA - _lastTextDisplay[ftp.I] < 0.8f)
				{
					_characterTextQueueRunning = false;
					yield return null;
					continue;
				}

				var floatingText = PoolManager.FA<XKF>(_commonFloatingText);
				// Texts with FA set always use the hero parent, so the downward and upward
				// stacking below never apply together.
				var useMonsterParent = ftp.IA && !ftp.FA;
				var parent = useMonsterParent ? _monsterDamageTextParent : _heroDamageTextParent;
				var offset = Vector2.zero;
				if (useMonsterParent)
				{
					var childCount = parent.childCount;
					// Stacks monster texts 60 units lower per existing child, e.g. two children
					// give (0, -120); FA texts stack 50 units higher per child instead.
					offset = offset + Vector2.down * childCount * 60;
				}
				if (ftp.FA)
					offset = offset + Vector2.up * parent.childCount * 50;
				floatingText.NWI(parent, offset, ftp, false);
				if (ftp.IA)
					_lastTextDisplay[ftp.I] = XLF.HA.SA;
				// Holds the loop on an OLA built from ftp.JA before the next text is shown.
				yield return new OLA(ftp.JA);
			}

			_characterTextQueueRunning = false;
		}

		public bool AddMana(ElementType elementType, HealthEffectType healthEffectType, bool isCrit)
		{
			return CharacterInstance.JI(elementType, healthEffectType, isCrit);
		}

		public void RefreshManaBar(LZF data)
		{
			// Stale updates are dropped, e.g. after index 5 an update with index 3 is ignored
			// while another 5 is accepted.
			if (CheckManaSpecialActionIndex(data) == false)
				return;
			RefreshManaBar(data.AA);
		}

		public void RefreshManaBar(int value)
		{
			_curMana = value;
			RefreshCurMana();
		}

		private void RefreshCurMana()
		{
			// _curMana is already stored, but the bar and full state stay unchanged while SF is
			// false.
			if (CharacterInstance.SF == false)
				return;

			RefreshBarRatio(_manaFill, _curMana);

			// A character marked dead is treated as not full even at maximum mana.
			if (_isManaFull && !MarkedAsDead)
				SetAsFull();
			else
				SetAsNotFull();
		}

		protected void RefreshHurtHealth(int value)
		{
			// Negative health is drawn as 0.
			_hurtHealth = Mathf.Max(value, 0);
			RefreshBarRatio(_hurtHealthFill, _hurtHealth);
		}

		protected void RefreshBarRatio(Slider bar, float value)
		{
			var maxValue = bar.maxValue;

			// Empty and full values are written as they are; only values strictly between them are
			// adjusted.
			if (value <= 0 || value >= maxValue)
			{
				bar.value = value;
				return;
			}

			var width = bar.GetComponent<RectTransform>().sizeDelta.x;
			// For bars wider than 100 the bounds are pulled in by 5 units on each side, e.g. width
			// 200 and maxValue 100 give ratioEdge 0.025 and bounds 2.5 to 97.5 passed to MathMx.I;
			// narrower bars use 0 and maxValue.
			var ratioEdge = width > 100 ? 5f/width : 0;
			bar.value = MathMx.I(value, 0, maxValue, maxValue*ratioEdge, maxValue*(1 - ratioEdge));
		}

		public void SetAsNotFull()
		{
			// Together with SetAsFull, this guard makes each abstract hook run once per change
			// between full and not full.
			if (_isManaFullySet == false)
				return;

			_isManaFullySet = false;
			OnManaBecameNotFull();
			TaskManager.GA(_manaFilledSound);
			// Resets the face to the stored base color.
			_heroFaceImage.color = _heroFaceColor;
		}

		protected void SetAsFull()
		{
			if (_isManaFullySet)
				return;

			_isManaFullySet = true;
			OnManaBecameFull();
		}

		protected bool CheckHealthSpecialActionIndex(LZF value)
		{
			// Equal indices pass, so several changes sharing one index are all applied.
			if (LastHealthSpecialActionIndex > value.I)
				return false;

			LastHealthSpecialActionIndex = value.I;
			return true;
		}

		protected bool CheckManaSpecialActionIndex(LZF si)
		{
			if (_lastManaSpecialActionIndex > si.I)
				return false;

			_lastManaSpecialActionIndex = si.I;
			return true;
		}

		private Color GetMultipliedColor(IndexedDictionary<AnimationRoot, Color> colors)
		{
			var count = colors.Count;
			// Starts from opaque white with alpha 0.5, so with no entries the result is (1, 1, 1,
			// 0.5).
			Color color = new Color(1, 1, 1, 0.5f);

			for (int i = 0; i < count; i++)
			{
				Color color2 = colors.GetAt(i).Value;
				color.r *= color2.r;
				color.g *= color2.g;
				color.b *= color2.b;
				// Alpha adds each entry's offset from 0.5, e.g. entries with alpha 0.8 and 0.6
				// give 0.5 + 0.3 + 0.1 = 0.9 before the clamp, while RGB values multiply.
				color.a += color2.a - 0.5f;
			}

			color.a = Mathf.Clamp01(color.a);
			return color;
		}

		public virtual void SetMainColor(AnimationRoot root, Color color)
		{
			_currentMainColors[root] = color;
			MainColor = GetMultipliedColor(_currentMainColors);
		}

		public virtual void SetHeroFaceColor(AnimationRoot root, Color color)
		{
			_currentHeroFaceColors[root] = color;
			HeroFaceColor = GetMultipliedColor(_currentHeroFaceColors);
		}

		public virtual void ReleaseColor(AnimationRoot root)
		{
			// The root is dropped from both maps, and both colors are recomputed from the roots
			// that remain.
			_currentMainColors.Remove(root);
			_currentHeroFaceColors.Remove(root);
			MainColor = GetMultipliedColor(_currentMainColors);
			HeroFaceColor = GetMultipliedColor(_currentHeroFaceColors);
		}

		public void ReleaseAllColors()
		{
			_currentMainColors.Clear();
			_currentHeroFaceColors.Clear();
			MainColor = GetMultipliedColor(_currentMainColors);
			HeroFaceColor = GetMultipliedColor(_currentHeroFaceColors);
		}

		[UsedImplicitly]
		protected virtual void Update()
		{
			// Hold detection runs only during a press with a hold action assigned, and stops once
			// the long-press flag is set.
			if (_pressDetected == false || _verticalMovementDetected || onHoldAction == null)
				return;

			// Past 0.5 on the XLF.HA.YA clock the press counts as long, which ends this tracking
			// and makes OnPointerClick swallow the click.
			if (XLF.HA.YA - _pressStartTime > 0.5)
				_verticalMovementDetected = true;

			if (_holdDispatched)
				return;
			// The hold fires once, after 0.3; it can fire in the same frame that first sets the
			// long-press flag.
			if (XLF.HA.YA - _pressStartTime > 0.3f)
			{
				_holdDispatched = true;
				GVN.I(onHoldAction, this, CharacterInstance);
			}
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			_pressDetected = true;
			_holdDispatched = false;
			_verticalMovementDetected = false;
			_pressStartTime = XLF.HA.YA;
		}

		/// <summary>
		/// Any dispatched hold is released before deciding whether the click itself fires.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			_pressDetected = false;
			FireReleasedHoldAction();

			if (_verticalMovementDetected)
			{
				_verticalMovementDetected = false;
				return;
			}

			GVN.I(onClickAction, this, CharacterInstance);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			// Leaving the object ends the press and releases a dispatched hold; without a press
			// there is nothing to end.
			if (!_pressDetected)
				return;
			_pressDetected = false;
			FireReleasedHoldAction();
		}

		protected void FireReleasedHoldAction()
		{
			// onReleasedHoldAction fires only after onHoldAction has fired, so each release
			// matches one hold.
			if (!_holdDispatched)
				return;
			_holdDispatched = false;
			GVN.I(onReleasedHoldAction);
		}
	}
}
