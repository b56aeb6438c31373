/*
 * Drives one character card in a scrolling list. Setup fills it from a CharacterCardData, SetMode
 * switches between locked and unlocked looks, and SetExpansion resizes it as the list scrolls. The
 * addedStars field holds the star count the card last showed. SetMode compares it with the data
 * and, when they differ, starts the AnimateUpgrade coroutine. That coroutine swaps images, may
 * shrink the card, refreshes stats and flashes the materials. Setup must run before the other
 * calls, because they all read the data and shine fields it sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Com.IxlaVex.Rope {
	public sealed class CharacterCard : MonoBehaviour, IListItem<CharacterCardData> {
		public Image Background;
		public SolidMesh Character;
		public Image Frame;
		public Image FrameDetail;
		public ChipBackground ChipBackground;
		public Material ChipBackgroundMaterial;

		public UiStatBar AttackLevelBar;
		public UiStatBar DefenseLevelBar;
		public LocText WeightLabel;
		public RectTransform CardRect;
		public RectTransform StatsPanel;

		public Color GrayColor;
		public float ScaleTime;

		public Button SelectButton;
		public LocText NameLabel;
		public LocText ProgressLabel;

		public Transform StarParent;
		public Sprite BaseStar;
		public Sprite AddedStar;
		public Sprite EmptyStar;
		public Transform CharacterHolder;

		public Material CharacterMaterial;
		public Material BackgroundMaterial;
		public Material GrayscaleMaterial;
		public Material GrayscaleCharacterMaterial;

		public List<Image> Stars;
		public CardColorScheme[] ColorSchemes;

		/// <summary>
		/// Full height the card grows to at expansion 1. It is 1086 while CanExpand holds and 960
		/// otherwise. Setup and AnimateUpgrade both write it.
		/// </summary>
		int expandedHeight;
		PalettePool palettePool;
		CardMode cardMode;
		bool isFullSize;
		ButtonShine shine;
		int addedStars;
		CharacterCardData data;
		bool revealLastStar;

		/// <summary>
		/// Card scale at expansion 0. SetExpansion lerps from here to 1.
		/// </summary>
		float minScale = 0.5f;
		/// <summary>
		/// Starts at -1, so the first SetExpansion call with any t in [0,1] differs by at least
		/// 0.01 and gets applied.
		/// </summary>
		float lastExpansion = -1f;
		bool isFirstSetup = true;

		public void SetMode(CardMode mode, bool excludeLatest) {
			// The star check runs before the early mode return, so an upgrade still animates when
			// the mode itself has not changed.
			if (addedStars != data.Status.AddedStars) {
				addedStars = data.Status.AddedStars;
				StartCoroutine(AnimateUpgrade(data, 0.3f));
			}

			if (cardMode == mode) {
				return;
			}

			cardMode = mode;
			// Locked cards use scheme 0, and other cards index by base star count. So ColorSchemes
			// needs an entry for every NumStars value in use.
			CardColorScheme scheme = ColorSchemes[0];
			if (mode != CardMode.Locked) {
				scheme = ColorSchemes[data.Descriptor.NumStars];
			}
			ApplyColorScheme(scheme);

			bool locked = mode == CardMode.Locked;
			Background.material = locked ? GrayscaleMaterial : null;
			// GrayColor.grayscale is one luminance value; multiplying white by it also scales
			// alpha, so alpha is forced back to 1. For example, grayscale 0.5 gives (0.5, 0.5,
			// 0.5, 1).
			Color gray = Color.white * GrayColor.grayscale;
			gray.a = 1f;
			NameLabel.color = locked ? gray : Color.white;

			Character.Pool = palettePool;
			Character.material = locked ? GrayscaleCharacterMaterial : CharacterMaterial;

			// Locked cards show only base stars. Unlocked cards show base plus MaxAddedStars
			// slots. With NumStars 2, MaxAddedStars 2 and one added star: stars 0–1 are base, 2 is
			// added, 3 is empty, and the rest are hidden. Stars must hold at least NumStars +
			// MaxAddedStars images.
			for(int i = 0; i < Stars.Count; i++) {
				if (locked) {
					Stars[i].gameObject.SetActive(i < data.Descriptor.NumStars);
				} else {
					Stars[i].gameObject.SetActive(i < data.Descriptor.NumStars + data.MaxAddedStars);
					Stars[i].sprite = i < data.Descriptor.NumStars ? BaseStar : EmptyStar;
					if (addedStars > 0) {
						for(int j = 0; j < addedStars; j++) {
							Stars[data.Descriptor.NumStars + j].sprite = AddedStar;
						}
					}
				}
				Stars[i].GetComponent<Image>().material = locked ? GrayscaleMaterial : null;
			}

			AttackLevelBar.SetGrayscale(locked, GrayColor.grayscale);
			DefenseLevelBar.SetGrayscale(locked, GrayColor.grayscale);
			WeightLabel.color = locked ? gray : Color.white;
			// Locked cards draw no chip border at all.
			ChipBackground.BorderWidth = locked ? 0f : 2f;
			ChipBackground.BorderAlpha = locked ? 0f : 0.25f;
			shine.SetBaseColor(SelectButton.GetComponent<Image>().color);
			UpdateShine();

			if (locked) {
				ProgressLabel.gameObject.SetActive(false);
			} else {
				UpdateProgressLabel(excludeLatest);
			}
		}

		/// <summary>
		/// The label shows only when a requirement exists for the current added-star count and the
		/// count has reached it. With progress 5, required 5 and excludeLatest set, the count
		/// becomes 4 and the label hides. A null requirement always hides it.
		/// </summary>
		public void UpdateProgressLabel(bool excludeLatest) {
			int count = data.Status.Progress;
			if (excludeLatest) {
				count--;
			}
			int? required = data.Requirements.GetRequiredProgress(data.Status.AddedStars);
			if (required.HasValue && count >= required.Value) {
				ProgressLabel.Text = count + " / " + required;
				ProgressLabel.gameObject.SetActive(true);
			} else {
				ProgressLabel.gameObject.SetActive(false);
			}
		}

		void UpdateShine() {
			// Shine runs only on a full-size card in Highlighted or Selected mode. SetMode and
			// SetExpansion call this after changing either input.
			shine.enabled = isFullSize && (cardMode == CardMode.Highlighted || cardMode == CardMode.Selected);
		}

		public int MinSize {
			get { return 460; }
		}

		public int MaxSize {
			get { return 768; }
		}

		public int Height { get; private set; }
		public int Spacing { get; private set; }

		public float ScaleDuration {
			get { return ScaleTime; }
		}

		public void Setup(CharacterCardData data) {
			this.data = data;
			CharacterDescriptor d = data.Descriptor;

			if (isFirstSetup) {
				// The shared chip material is copied only on the first Setup. ApplyColorScheme
				// writes colors into it, so each card tints its own copy and a recycled card
				// reuses it.
				ChipBackground.material = Instantiate(ChipBackgroundMaterial);
			}

			NameLabel.Set(TextUtils.GetName(d.LocKey));
			shine = SelectButton.GetComponent<ButtonShine>();
			SetImages(data);
			SetStats(data, false);
			ApplyColorScheme(ColorSchemes[d.NumStars]);
			// Resetting to Default makes the next SetMode with any other mode pass the equality
			// check and reapply every visual.
			cardMode = CardMode.Default;
			// Forces the next SetExpansion to apply even if t matches the value used before this
			// card was reused.
			lastExpansion = -1f;
			isFirstSetup = false;
			expandedHeight = CanExpand(data) ? 1086 : 960;
			UpdateProgressLabel(false);
		}

		void ApplyColorScheme(CardColorScheme scheme) {
			StatsPanel.GetComponent<Image>().color = scheme.PanelColor;
			Frame.color = scheme.AccentColor;
			FrameDetail.color = scheme.AccentColor;
			ChipBackground.material.SetColor("_BackgroundBase", scheme.BackgroundBase);
			ChipBackground.material.SetColor("_BackgroundGradient", scheme.BackgroundGradient);
			ChipBackground.material.SetColor("_Glow1", scheme.Glow);
		}

		void SetImages(CharacterCardData data) {
			CharacterDescriptor d = data.Descriptor;
			bool unlocked = data.Status.IsUnlocked;
			Background.sprite = d.GetBackground(unlocked);
			// The pool is kept in a field because SetMode reassigns it to Character.
			palettePool = d.GetPalettePool(unlocked);
			Character.Pool = palettePool;
		}

		void SetStats(CharacterCardData data, bool animate = false) {
			CharacterDescriptor d = data.Descriptor;
			int added = data.Status.AddedStars;
			// Records the shown star count, so SetMode sees no change until the data's AddedStars
			// moves again.
			addedStars = added;
			int attackLevel, defenseLevel;
			data.Status.GetStatLevels(d, out attackLevel, out defenseLevel);
			AttackLevelBar.Set(d.AttackStats, attackLevel, animate);
			DefenseLevelBar.Set(d.DefenseStats, defenseLevel, animate);
			WeightLabel.Set("characters.weight.wrap", new LocParam(TextUtils.Translate(d.WeightLoc)));

			for(int i = 0; i < Stars.Count; i++) {
				Stars[i].gameObject.SetActive(i < d.NumStars + data.MaxAddedStars);
				Stars[i].sprite = i < d.NumStars ? BaseStar : EmptyStar;
			}
			if (added > 0) {
				for(int i = 0; i < added; i++) {
					var star = Stars[d.NumStars + i];
					star.sprite = AddedStar;
					// After PlayRevealStarAnimation, only the newest added star is revealed: it
					// turns on through InTime and its Animator gets RevealStar. Clearing the flag
					// makes this happen once per request.
					if (i == added - 1 && revealLastStar) {
						this.InTime(()=>star.enabled=true);
						star.GetComponent<Animator>().SetTrigger("RevealStar");
						revealLastStar = false;
					} else {
						star.enabled = true;
					}
				}
			}
		}

		public void PlayRevealStarAnimation() {
			revealLastStar = true;
		}

		IEnumerator AnimateUpgrade(CharacterCardData data, float duration) {
			// addedStars has already been updated by SetMode, so this checks the new count.
			// Reaching 2 takes the evolve path: shrink the character to zero, swap images, grow it
			// back.
			bool evolving = addedStars == 2;
			if (evolving) {
				yield return this.TweenScale(CharacterHolder, duration, t => Vector3.one * (1f - t));
			}

			SetImages(data);
			float targetInset;
			if (CanExpand(data)) {
				expandedHeight = 1086;
				targetInset = 148f;
			} else {
				expandedHeight = 960;
				targetInset = 24f;
			}

			if (evolving) {
				yield return this.TweenScale(CharacterHolder, duration, t => Vector3.one * t);
			}

			// When no further growth is possible, the card tweens from the taller 1086 height down
			// to 960. The stats inset moves from 148 toward targetInset, and the panel height
			// follows as card height minus inset minus 24.
			if (!CanExpand(data)) {
				yield return this.Tween(duration, t => {
					CardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(1086f, 960f, t));
					float inset = Mathf.Lerp(148f, targetInset, t);
					StatsPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, inset, CardRect.sizeDelta.y - inset - 24f);
				});
			}

			// Stat bars animate only on a plain upgrade; after an evolve they are set at once.
			SetStats(data, !evolving);

			if (!evolving) {
				// Temporary material copies let the flash change _PlainFactor without touching the
				// shared assets. The card restores the shared materials and destroys the copies
				// once the tween ends.
				Material characterMaterial = Instantiate(CharacterMaterial);
				Material backgroundMaterial = Instantiate(BackgroundMaterial);
				Background.material = backgroundMaterial;
				Character.material = characterMaterial;
				yield return this.Tween(0.6f, t => {
					// The sine curve over 0.6 s goes from 0 up to 1 at the midpoint and back to 0.
					float flash = Mathf.Sin(t * Mathf.PI);
					characterMaterial.SetFloat("_PlainFactor", flash);
					backgroundMaterial.SetFloat("_PlainFactor", flash);
				});
				Character.material = CharacterMaterial;
				Background.material = BackgroundMaterial;
				Destroy(characterMaterial);
				Destroy(backgroundMaterial);
			}

			UpdateProgressLabel(false);
			yield return null;
		}

		bool CanExpand(CharacterCardData data) {
			// Reads the addedStars field rather than the data, so the result follows what the card
			// currently shows.
			return addedStars < data.MaxAddedStars && data.Evolutions.StageCount > 1;
		}

		public void SetExpansion(float t) {
			// Changes under 0.01 are ignored, which avoids relayout on tiny scroll deltas.
			if (Math.Abs(lastExpansion - t) < 0.01f) {
				return;
			}

			lastExpansion = t;
			bool full = t >= 1f;
			bool changed = full != isFullSize;
			isFullSize = full;
			if (changed) {
				UpdateShine();
			}

			// Example: at t = 0.5 on an expandable card, scale is 0.75 and height is (786 + 1086)
			// / 2 = 936. The inset is 86 and the stats panel gets 936 − 86 − 24 = 826. Mathf.Lerp
			// clamps t, so the glow alpha stays in [0,1].
			transform.localScale = Vector3.one * Mathf.Lerp(minScale, 1f, t);
			CardRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(786f, expandedHeight, t));
			float maxInset = CanExpand(data) ? 148f : 24f;
			float inset = Mathf.Lerp(24f, maxInset, t);
			StatsPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, inset, CardRect.sizeDelta.y - inset - 24f);
			ChipBackground.material.SetFloat("_GlowAlpha", Mathf.Lerp(0f, 1f, t));
		}

		public void Recycle() {
		}
	}

	/// <summary>
	/// One card palette. CharacterCard picks an entry from its ColorSchemes array by base star
	/// count, or entry 0 when locked.
	/// </summary>
	[Serializable]
	[Renamable]
	public sealed class CardColorScheme {
		public Color PanelColor;
		public Color AccentColor;
		public Color BackgroundBase;
		public Color BackgroundGradient;
		public Color Glow;
	}
}
