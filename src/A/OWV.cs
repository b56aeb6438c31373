/*
 * Drives a card's action button panel and its fade and gleam effects. ApplyMode hides the three
 * option groups, shows the one for the chosen mode and sets the button's enabled look through BN.
 * VN stores a block flag that only the Z mode obeys. While shown, Update fades the panel in and
 * cross-fades a front and back face each time the animator enters its "Gleam" state. JV hides the
 * panel and clears the button's listeners. AN and NN animate the slider and disable the button for
 * a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
	public sealed class OWV : MonoBehaviour
	{
		public OWV() { }

		public YAN Z;

		public YAN BV;

		public YAN VV;

		public YAN NV;

		public YAN FV;

		public Slider AV;

		public GameObject YV;

		public GameObject PV;

		public Button EV;

		public PVN RV;

		public EWV HV;

		public GameObject QV;

		private bool isShown;

		private CanvasGroup canvasGroup;

		private Mode mode;

		private bool isBlocked;

		private CanvasGroup frontGroup;

		private CanvasGroup backGroup;

		private bool gleamFlipped;

		private bool isGleaming;

		private float gleamTimer;

		public Animator CV;

		public enum Mode
		{
			I,
			Z,
			BV,
			VV
		}

		public float I = 0.2f;

		public float TV = 0.33f;

		[UsedImplicitly]
		private void Awake ()
		{
			canvasGroup = GetComponent<CanvasGroup> ();
			frontGroup = NV.GetComponent<CanvasGroup> ();
			backGroup = FV.GetComponent<CanvasGroup> ();
			// The back face starts invisible so the first gleam reveals it and later gleams swap
			// faces.
			backGroup.alpha = 0;
		}

		private void ApplyMode (Mode a, PZV b, bool c, bool e)
		{
			YV.SetActive (false);
			BV.gameObject.SetActive (false);
			PV.SetActive (false);
			switch (a) {
			case Mode.I:
				BV.gameObject.SetActive (true);
				BN (false);
				BV.IN (b);
				break;
			case Mode.Z:
				BV.gameObject.SetActive (true);
				// Mode Z is the only mode that reads isBlocked, which VN keeps current.
				BN (!isBlocked);
				BV.IN (b);
				break;
			case Mode.BV:
				PV.SetActive (true);
				BN (true);
				break;
			case Mode.VV:
				YV.SetActive (true);
				BN (true);
				VV.IN (e ? "characters.evolve.button" : "characters.upgrade.button");
				Z.IN (b);
				// A false c shows the Z label in red.
				Z.color = (c ? Color.white : Color.red);
				break;
			}
			mode = a;
		}

		public void JV ()
		{
			if (canvasGroup == null) {
				canvasGroup = GetComponent<CanvasGroup> ();
			}
			isShown = false;
			EV.onClick.RemoveAllListeners ();
			// Alpha drops to 0 at once, and Update stops fading while isShown is false.
			canvasGroup.alpha = 0;
		}

		public void BN (bool a)
		{
			EV.interactable = a;
			QV.SetActive (a);
			RV.RV (a ? ButtonColor.I : ButtonColor.Gray);
			// The glow takes the button's colour, so it must be set after RV.RV has recoloured it.
			HV.SV (RV.color);
		}

		public void VN (bool a)
		{
			isBlocked = a;
			if (mode == Mode.Z) {
				// In other modes the flag is only stored, to be used when Mode Z is next applied.
				BN (!a);
			}
		}

		public void NN (float a)
		{
			EV.interactable = false;
			// The button stays non-interactable until EnableButton is run through KNN.I with delay
			// a.
			KNN.I (this, a, EnableButton);
		}

		[UsedImplicitly]
		private void Update ()
		{
			if (!isShown) {
				return;
			}
			canvasGroup.alpha = Mathf.MoveTowards (canvasGroup.alpha, 1, Time.unscaledDeltaTime / I);
			UpdateGleam ();
		}

		private void UpdateGleam ()
		{
			if (!isGleaming) {
				if (CV.GetCurrentAnimatorStateInfo (0).IsName ("Gleam")) {
					isGleaming = true;
					// The negative start delays the cross-fade by 0.2 s after the state is
					// entered.
					gleamTimer = -0.2f;
					// Flipping on every gleam makes successive gleams alternate between front and
					// back.
					gleamFlipped = !gleamFlipped;
				}
			}
			if (isGleaming) {
				gleamTimer += Time.unscaledDeltaTime;
				if (gleamTimer >= 0) {
					frontGroup.alpha = Mathf.MoveTowards (frontGroup.alpha, gleamFlipped ? 1 : 0, Time.unscaledDeltaTime / TV);
					backGroup.alpha = Mathf.MoveTowards (backGroup.alpha, gleamFlipped ? 0 : 1, Time.unscaledDeltaTime / TV);
					if (gleamTimer > TV) {
						// Gleaming ends only after TV seconds have passed and the animator has
						// left "Gleam", so one state visit triggers one swap.
						if (!CV.GetCurrentAnimatorStateInfo (0).IsName ("Gleam")) {
							isGleaming = false;
						}
					}
				}
			}
		}

		public Coroutine AN (int a, int b, int c, float e)
		{
			// Values become fractions of c: e.g. a = 3, b = 5, c = 10 moves the slider from 0.3 to
			// 0.5 over e seconds.
			float from = a / (float)c, to = b / (float)c;
			return XFN.FV (this, e, delegate(float f) {
				AV.value = from + (to - from) * f;
			});
		}

		private void EnableButton ()
		{
			EV.interactable = true;
		}
	}
}
