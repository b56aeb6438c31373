/*
 * Shows one character entry of a scrolling list from a JGD view model, and switches its colours,
 * materials and star images between locked and unlocked looks. IB binds a view model and must run
 * before RB or ZB, because those read `_vm` and `_buttonTransition`. RB applies a state chosen by
 * the list and starts the level-change coroutine when the star count moves. ZB stretches, scales
 * and fades the entry from a normalized height, using `_expandedHeight` and `_stars`. The
 * coroutine and UpdateStars also update those two fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace A
{
	public sealed class AGD: MonoBehaviour, JDN<JGD>
	{
		public Image YD;
		public VGD AD;
		public Image TD;
		public Image XD;
		public RCD MD;
		public Material OD;
		public WQD ZD;
		public WQD UD;
		public WQD RD;
		public RectTransform JD;
		public RectTransform HD;
		public Color PD;
		public float SD;
		public Button CD;
		public MNN GD;
		public Transform KD;
		public Sprite LD;
		public Sprite QD;
		public Sprite FN;
		public Transform DN;
		public Material NN;
		public Material VN;
		public Material BN;
		public Material EN;
		public List<Image> WN;
		public TGD[] YN;
		/// <summary>
		/// Upper end of ZB's height lerp: 960 once `_stars` reaches `vm.FD`, otherwise 1086.
		/// </summary>
		private int _expandedHeight;
		private ZUD _character;
		/// <summary>
		/// Last state applied by RB; an equal state makes RB return early.
		/// </summary>
		private XGD _state;
		private bool _isFullyUnlocked;
		private NGD _buttonTransition;
		private int _stars;
		private JGD _vm;
		/// <summary>
		/// Set by CB and cleared by UpdateStars after the reveal animation has been started once.
		/// </summary>
		private bool _revealStar;
		
		/// <summary>
		/// Scale at normalized height 0; ZB lerps the scale from this value up to 1.
		/// </summary>
		private float _normalizedHeight = 0.5f;
		/// <summary>
		/// IB resets this to -1 so the next ZB call with a non-negative height passes the 0.01
		/// change check.
		/// </summary>
		private float _lastHeight       = -1;
		/// <summary>
		/// Lets only the first IB call clone OD; later calls keep tinting the same clone.
		/// </summary>
		private bool _firstSetup        = true;

		/// <summary>
		/// The star check runs before the state check so a level change still animates when the
		/// state is unchanged. For example, the same state with stars going from 1 to 2 starts the
		/// coroutine and then returns.
		/// </summary>
		public void RB(XGD state)
		{
			if (_stars != _vm.Z.I) {
				_stars = _vm.Z.I;
				StartCoroutine(AnimateLevelChange(_vm, 0.3f));
			}
			if (_state == state) {
				return;
			}
			_state = state;

			// A locked entry always uses palette 0; otherwise `_vm.I.DD` indexes YN.
			TGD colors = YN[0];
			if (state != XGD.Z) {
				colors = YN[_vm.I.DD];
			}
			ApplyColors(colors);

			bool locked = state == XGD.Z;
			YD.material = locked ? BN : null;

			// Multiplying `Color.white` also scales alpha, so alpha is forced back to 1.
			Color gray = Color.white * PD.grayscale;
			gray.a = 1f;
			GD.color = locked ? gray : Color.white;

			AD.WD       = _character;
			AD.material = locked ? EN : NN;

			// For DD=2, FD=3 and `_stars`=1 unlocked, images 0–4 are active: 0–1 get LD, 2 gets QD
			// and 3–4 get FN. When locked, only images 0–1 show.
			for (int i = 0; i < WN.Count; i++) {
				if (locked) {
					WN[i].gameObject.SetActive(i < _vm.I.DD);
				} else {
					WN[i].gameObject.SetActive(i < _vm.I.DD + _vm.FD);
					WN[i].sprite = i < _vm.I.DD ? LD : FN;
					if (_stars > 0) {
						for (int r = 0; r < _stars; r++) {
							Image star = WN[_vm.I.DD + r];
							star.sprite = QD;
						}
					}
				}
				WN[i].GetComponent<Image>().material = locked ? BN : null;
			}

			ZD.OD(locked, PD.grayscale);
			UD.OD(locked, PD.grayscale);
			RD.OD(locked, PD.grayscale);
			MD.DD = locked ? 0f : 2f;
			MD.VD = locked ? 0f : 0.25f;
			// `_buttonTransition` is assigned only in IB.
			_buttonTransition.BD(CD.GetComponent<Image>().color);
			UpdateTransitionEnabled();
		}

		private void UpdateTransitionEnabled()
		{
			// Enabled only when ZB has reached height 1 and the state is FD or DD, the owned and
			// selected states that RGD passes.
			_buttonTransition.enabled = _isFullyUnlocked && (_state == XGD.FD || _state == XGD.DD);
		}

		public int XB {
			get { return 460; }
		}
		
		public int MB {
			get { return 768;  }
		}
		
		public float OB {
			get { return SD; }
		}

		public void IB(JGD vm) {
			_vm = vm;
			IUD character = vm.I;
			if (_firstSetup) {
				// Each entry gets its own copy of OD, so the SetColor and SetFloat calls tint this
				// entry only.
				MD.material = Instantiate(OD);
			}
			GD.EN(OHD.EV(character.FD));
			_buttonTransition = CD.GetComponent<NGD>();
			UpdateImages(vm);
			UpdateStars(vm, false);
			ApplyColors(YN[character.DD]);
			// RGD passes only DD, FD or Z, so the first RB after a rebind is never skipped.
			_state      = XGD.I;
			_lastHeight = -1;
			_firstSetup = false;
			// Depends on `_stars` having just been set by UpdateStars.
			_expandedHeight = _stars >= vm.FD ? 960 : 1086;
		}

		private void ApplyColors(TGD colors) {
			HD.GetComponent<Image>().color = colors.I;
			TD.color                       = colors.Z;
			XD.color                       = colors.Z;
			MD.material.SetColor("_BackgroundBase"    , colors.FD);
			MD.material.SetColor("_BackgroundGradient", colors.DD);
			MD.material.SetColor("_Glow1"             , colors.ND);
		}

		private void UpdateImages(JGD vm)
		{
			IUD character = vm.I;
			bool unlocked = vm.Z.DD;

			YD.sprite  = character.UN(unlocked);
			_character = character.ZN(unlocked);
			AD.WD      = _character;
		}

		/// <summary>
		/// UD always gets 0 and no refresh flag; ZD and RD get the counts from ED and pass
		/// `onlyrefresh` through.
		/// </summary>
		private void UpdateStars(JGD vm, bool onlyrefresh = false) {
			IUD character = vm.I;

			//displays the level on active/unactive character
			int level = vm.Z.I;
			_stars = level;

			int boughtStars, starsToUnlock;

			vm.Z.ED(character, out boughtStars, out starsToUnlock);
			ZD.AD(character.YD, boughtStars, onlyrefresh);
			UD.AD(character.AD, 0, false);
			RD.AD(character.TD, starsToUnlock, onlyrefresh);
			for (int i = 0; i < WN.Count; i++)
			{
				WN[i].gameObject.SetActive(i < character.DD + vm.FD);
				WN[i].sprite = i < character.DD ? LD : FN;
			}
			if (level > 0) {
				for (int i = 0; i < level; i++)
				{
					Image star = WN[character.DD + i];
					star.sprite = QD;

					// Only the highest star plays "RevealStar", and only once per CB; its
					// `enabled` is set through KFN.I, while the other stars are enabled at once.
					if (i == level - 1 && _revealStar) {
						KFN.I(this, delegate {
							star.enabled = true;
						});
						star.GetComponent<Animator>().SetTrigger("RevealStar");
						_revealStar = false;
					} else {
						star.enabled = true;
					}
				}
			}
		}

		public void CB()
		{
			_revealStar = true;
		}

		/// <summary>
		/// At `_stars` == 2, DN shrinks to zero, the images are swapped, and DN grows back.
		/// Reaching `vm.FD` stars shrinks JD from 1086 to 960. Without that evolution,
		/// `_PlainFactor` pulses as sin(t·π), going 0→1→0 over 0.6 s.
		/// </summary>
		private IEnumerator AnimateLevelChange(JGD vm, float duration)
		{
			bool evolving = _stars == 2;
			if (evolving) {
				yield return CDN.ED(this, DN, duration, t => Vector3.one * (1f - t));
			}

			UpdateImages(vm);
			_expandedHeight = _stars >= vm.FD ? 960 : 1086;
			float targetInset = _stars >= _vm.FD ? 24f : 148f;

			if (evolving) {
				yield return CDN.ED(this, DN, duration, t => Vector3.one * t);
			}

			if (_stars >= vm.FD) {
				yield return CDN.VD(this, duration, t => {
					JD.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(1086f, 960f, t));
					float inset = Mathf.Lerp(148f, targetInset, t);
					// At t=1, with inset 24 and JD at 960, HD gets height 960−24−24 = 912.
					HD.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, inset, JD.sizeDelta.y - inset - 24f);
				});
			}

			UpdateStars(vm, !evolving);

			if (!evolving) {
				// Temporary copies keep the pulse off NN and VN; the originals are restored and
				// the copies destroyed afterwards.
				Material glowMaterial = Instantiate(NN);
				Material textMaterial = Instantiate(VN);
				YD.material = textMaterial;
				AD.material = glowMaterial;

				yield return CDN.VD(this, 0.6f, t => {
					float plain = Mathf.Sin(t * Mathf.PI);
					glowMaterial.SetFloat("_PlainFactor", plain);
					textMaterial.SetFloat("_PlainFactor", plain);
				});

				AD.material = NN;
				YD.material = VN;
				Destroy(glowMaterial);
				Destroy(textMaterial);
			}

			yield return null;
		}
		
#region Buttons & moving display
		/// <summary>
		/// `Mathf.Lerp` clamps t to 0..1. For example, height 0.5 with `_expandedHeight` 1086 and
		/// `_stars` below FD gives scale 0.75, JD 936, inset 86, HD 826 and glow 0.5.
		/// </summary>
		public void ZB(float normalizedHeight)
		{
			if (Math.Abs(_lastHeight - normalizedHeight) < 0.01f) {
				return;
			}
			_lastHeight = normalizedHeight;
			bool isFullyUnlocked = normalizedHeight >= 1;
			// The flag is assigned before the transition check, so the check sees the new value.
			if (isFullyUnlocked != _isFullyUnlocked) {
				_isFullyUnlocked = isFullyUnlocked;
				UpdateTransitionEnabled();
			}
			_isFullyUnlocked = isFullyUnlocked;
			transform.localScale = Vector3.one * Mathf.Lerp(_normalizedHeight, 1f, normalizedHeight);
			JD.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathf.Lerp(786f, _expandedHeight, normalizedHeight));
			float targetY = _stars >= _vm.FD ? 24f : 148;
			float sizePnt = Mathf.Lerp(24f, targetY, normalizedHeight);
			HD.SetInsetAndSizeFromParentEdge (RectTransform.Edge.Bottom, sizePnt, JD.sizeDelta.y - sizePnt - 24f);
			MD.material.SetFloat("_GlowAlpha", Mathf.Lerp(0f, 1f, normalizedHeight));
		}

		public void UB() {
		}
#endregion
	}
}
