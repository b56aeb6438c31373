/*
 * Shows one character card that can expand, grey out and play upgrade animations. YI binds the
 * data, makes a per-card material copy on the first bind only, and fills in name, portrait, stats,
 * colours and the target expanded height. It must run before RI, PI or HI, which read data and
 * buttonGlow. PI maps expansion progress from 0 to 1 onto scale, height, bottom inset and glow
 * alpha. RI applies a new state, with KWV.Z as the greyed-out look, and starts PlayUpgrade
 * whenever the upgrade level has changed since the stats were last read. HI shows a "count / max"
 * label when the paralysis count reaches the limit for the current level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
	public sealed class XWV : MonoBehaviour, OFN<VUV>
	{
		public Image EV;

		public HWV RV;

		public Image HV;

		public Image QV;

		public TTV OV;

		public Material SV;

		public IVN LV;

		public IVN DV;

		public YAN XV;

		public RectTransform MV;

		public RectTransform KV;

		public Color ZV;

		public float GV;

		private float minScale = 0.5f;

		/// <summary>
		/// The value -1 ensures the first PI call is never skipped as unchanged.
		/// </summary>
		private float lastProgress = -1;

		/// <summary>
		/// The card's material is copied from SV once, so its colour edits never touch the shared
		/// asset.
		/// </summary>
		private bool needsMaterial = true;

		public Button CV;

		public YAN TV;

		public YAN WV;

		public Transform UV;

		public Sprite JV;

		public Sprite BN;

		public Sprite VN;

		public Transform NN;

		public Material FN;

		public Material AN;

		public Material IN;

		public Material YN;

		public List<Image> PN;

		public MWV[] EN;

		private int expandedWidth;

		private FXV palette;

		private KWV state;

		private bool isExpanded;

		private EWV buttonGlow;

		private int upgradeLevel;

		private VUV data;

		private bool revealLastStar;

		private int height;

		private int spacing;

		public void RI (KWV a, bool b)
		{
			// The level check runs before the state check, so an upgrade animates even when the
			// state is unchanged.
			if (upgradeLevel != data.Z.I) {
				upgradeLevel = data.Z.I;
				StartCoroutine (PlayUpgrade (data, 0.3f));
			}
			if (state == a) {
				return;
			}
			state = a;
			MWV currentColorScheme = EN [0];
			if (a != KWV.Z) {
				// Non-greyed states take their scheme from EN at data.I.VV, so EN needs an entry
				// for each such value.
				currentColorScheme = EN [data.I.VV];
			}
			ApplyColorScheme (currentColorScheme);
			var isParalyzed = a == KWV.Z;
			EV.material = isParalyzed ? IN : null;
			// An opaque grey at the brightness of ZV.
			Color gray = Color.white * ZV.grayscale;
			gray.a = 1;
			TV.color = isParalyzed ? gray : Color.white;
			RV.PV = palette;
			RV.material = isParalyzed ? YN : FN;
			for (int i = 0; i < PN.Count; i++) {
				if (isParalyzed) {
					// The greyed look shows only the base star slots, without extra or upgrade
					// slots.
					PN [i].gameObject.SetActive (i < data.I.VV);
				} else {
					PN [i].gameObject.SetActive (i < data.I.VV + data.BV);
					PN [i].sprite = i < data.I.VV ? JV : VN;
					if (upgradeLevel > 0) {
						// The slots after the base ones, one per upgrade level, get the upgraded
						// sprite.
						for (int k = 0; k < upgradeLevel; k++) {
							Image starImage = PN [ data.I.VV + k];
							starImage.sprite = BN;
						}
					}
				}
				PN [i].GetComponent<Image> ().material = isParalyzed ? IN : null;
			}
			LV.SV (isParalyzed, ZV.grayscale);
			DV.SV (isParalyzed, ZV.grayscale);
			XV.color = isParalyzed ? gray : Color.white;
			// The greyed look sets both OV values to zero.
			OV.VV = isParalyzed ? 0 : 2;
			OV.FV = isParalyzed ? 0 : 0.25f;
			buttonGlow.SV (CV.GetComponent<Image> ().color);
			UpdateButtonGlow ();
			if (isParalyzed) {
				WV.gameObject.SetActive (false);
			} else {
				HI (b);
			}
		}

		public void HI (bool a)
		{
			// A true a counts one less: e.g. Z = 3 becomes 2, and with a maximum of 2 the label
			// reads "2 / 2". A null maximum hides the label.
			int paralyzedCount = data.Z.Z;
			if (a) {
				paralyzedCount--;
			}
			int? maxParalysisCount = data.VV.PV (data.Z.I);
			if (maxParalysisCount != null && paralyzedCount >= maxParalysisCount) {
				WV.PN = paralyzedCount + " / " + maxParalysisCount;
				WV.gameObject.SetActive (true);
			} else {
				WV.gameObject.SetActive (false);
			}
		}

		private void UpdateButtonGlow ()
		{
			// The glow is on only while the card is fully expanded and in state BV or VV.
			buttonGlow.enabled = isExpanded && (state == KWV.BV || state == KWV.VV);
		}

		public int MinSize {
			get {
				return 460;
			}
		}

		public int MaxSize {
            get
            {
                return 768;
            }
        }

        public int Height {
			get {
				return height;
			}
			private set {
				height = value;
			}
		}

		public int Spacing {
			get {
				return spacing;
			}
			private set {
				spacing = value;
			}
		}

		public float ScaleDuration {
			get {
				return GV;
			}
		}

		public void YI (VUV a)
		{
			data = a;
			NXV characterData = a.I;
			if (needsMaterial) {
				OV.material = UnityEngine.Object.Instantiate <Material> (SV);
			}
			TV.IN (YZV.IF (characterData.BV));
			buttonGlow = CV.GetComponent<EWV> ();
			UpdatePortrait (a);
			UpdateStats (a);
			ApplyColorScheme (EN [characterData.VV]);
			state = KWV.I;
			lastProgress = -1;
			needsMaterial = false;
			// Target height for full expansion, which PI and PlayUpgrade use.
			expandedWidth = HasUpgradeRow (a) ? 1086 : 960;
			HI (false);
		}

		private void ApplyColorScheme (MWV a)
		{
			KV.GetComponent<Image> ().color = a.I;
			HV.color = a.Z;
			QV.color = a.Z;
			// Scheme colours are written into the card's own material copy.
			OV.material.SetColor ("_BackgroundBase", a.BV);
			OV.material.SetColor ("_BackgroundGradient", a.VV);
			OV.material.SetColor ("_Glow1", a.NV);
		}

		private void UpdatePortrait (VUV a)
		{
			NXV characterData = a.I;
			bool isPromoLocked = a.Z.FV;
			EV.sprite = characterData.MN (isPromoLocked);
			palette = characterData.XN (isPromoLocked);
			RV.PV = palette;
		}

		private void UpdateStats (VUV a, bool b = false)
		{
			NXV characterData = a.I;
			int level = a.Z.I;
			upgradeLevel = level;
			int primaryValue;
			int secondaryValue;
			a.Z.EV (characterData, out primaryValue, out secondaryValue);
			LV.RV (characterData.AV, primaryValue, b);
			DV.RV (characterData.PV, secondaryValue, b);
			XV.IN ("characters.weight.wrap", new PZV (YZV.PF (characterData.YV)));
			for (int l = 0; l < PN.Count; l++) {
				PN [l].gameObject.SetActive (l < characterData.VV + a.BV);
				PN [l].sprite = l < characterData.VV ? JV : VN;
			}
			if (level > 0) {
				for (int m = 0; m < level; m++) {
					Image image = PN [ characterData.VV + m];
					image.sprite = BN;
					// A star flagged by DI is revealed through its animator trigger and enabled
					// later via KNN.I. The flag is cleared so only one reveal plays.
					if (m == level - 1 && revealLastStar) {
						KNN.I (this, delegate {
							image.enabled = true;
						});
						image.GetComponent<Animator> ().SetTrigger ("RevealStar");
						revealLastStar = false;
					} else {
						image.enabled = true;
					}
				}
			}
		}

		public void DI ()
		{
			revealLastStar = true;
		}

		private IEnumerator PlayUpgrade (VUV a, float b)
		{
			// Level 2 counts as an evolution. NN shrinks to zero, the portrait changes, then NN
			// grows back.
			bool isEvolution = upgradeLevel == 2;
			if (isEvolution) {
				yield return XFN.YV (this, NN, b, delegate(float k) {
					return Vector3.one * (1 - k);
				});
			}
			UpdatePortrait (a);
			float bottomInset;
			if (HasUpgradeRow (a)) {
				expandedWidth = 1086;
				bottomInset = 148;
			} else {
				expandedWidth = 960;
				bottomInset = 24;
			}
			if (isEvolution) {
				yield return XFN.YV (this, NN, b, delegate(float k) {
					return Vector3.one * k;
				});
			}
			// When the upgrade row no longer applies, the height eases from 1086 to 960 and the
			// bottom inset from 148 to 24.
			if (!HasUpgradeRow (a)) {
				yield return XFN.FV (this, b, delegate(float k) {
					MV.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, Mathf.Lerp (1086, 960, k));
					float f = Mathf.Lerp (148, bottomInset, k);
					KV.SetInsetAndSizeFromParentEdge (RectTransform.Edge.Bottom, f, MV.sizeDelta.y - f - 24f);
				});
			}
			UpdateStats (a, !isEvolution);
			if (!isEvolution) {
				// Temporary copies pulse _PlainFactor from 0 to 1 and back via sin(k * pi). The
				// shared materials are then restored and the copies destroyed.
				Material modelMaterial = Instantiate (FN);
				Material portraitMaterial = Instantiate (AN);
				EV.material = portraitMaterial;
				RV.material = modelMaterial;
				yield return XFN.FV (this, 0.6f, delegate(float k) {
					float plainFactor = Mathf.Sin (k * Mathf.PI);
					modelMaterial.SetFloat ("_PlainFactor", plainFactor);
					portraitMaterial.SetFloat ("_PlainFactor", plainFactor);
				});
				RV.material = FN;
				EV.material = AN;
				Destroy (modelMaterial);
				Destroy (portraitMaterial);
			}
			HI (false);
			yield return null;
		}

		private bool HasUpgradeRow (VUV a)
		{
			return upgradeLevel < a.BV && a.NV.WN > 1;
		}

		public void PI (float a)
		{
			// Changes under 0.01 are skipped, so layout is not redone for tiny progress steps.
			if (Math.Abs (lastProgress - a) < 0.01f) {
				return;
			}
			lastProgress = a;
			var shouldShowParalysis = a >= 1;
			if (shouldShowParalysis != isExpanded) {
				// isExpanded is updated before the glow is refreshed, so it reads the new
				// expansion value.
				isExpanded = shouldShowParalysis;
				UpdateButtonGlow ();
			}
			isExpanded = shouldShowParalysis;
			transform.localScale = Vector3.one * Mathf.Lerp (minScale, 1, a);
			// E.g. with a = 0.5 and expandedWidth = 960 the height is 786 + 0.5 * 174 = 873.
			MV.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, Mathf.Lerp (786f, expandedWidth, a));
			float f = Mathf.Lerp (24f, HasUpgradeRow (data) ? 148f : 24f, a);
			// KV fills MV minus the bottom inset f and a 24 top margin: a height of 960 with f =
			// 24 leaves 912.
			KV.SetInsetAndSizeFromParentEdge (RectTransform.Edge.Bottom, f, MV.sizeDelta.y - f - 24f);
			OV.material.SetFloat ("_GlowAlpha", Mathf.Lerp (0, 1, a));
		}

		public void EI ()
		{
		}
	}
}
