namespace A
{
    using JetBrains.Annotations;
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public sealed class CEO : MonoBehaviour
    {
        /// <summary>
        /// Fade-in time in seconds. Update moves alpha by deltaTime / Z, so with 0.2 a fade from 0
        /// to 1 takes 0.2 seconds.
        /// </summary>
        public float Z = 0.2f;
        public YNY I;
        public YNY CO;
        /// <summary>
        /// Duration in seconds of each label cross-fade during a gleam.
        /// </summary>
        public float QO = 0.33f;
        public YNY OO;
        public YNY YO;
        public YNY ZO;
        public Slider PO;
        public GameObject NO;
        public GameObject AO;
        public Button VO;
        public MOY DO;
        public MBO GO;
        public GameObject SO;
        private bool isShowing;
        private CanvasGroup canvasGroup;
        private Mode mode;
        private bool isBlocked;
        private CanvasGroup firstLabelGroup;
        private CanvasGroup secondLabelGroup;
        private bool showSecondLabel;
        private bool isGleaming;
        private float gleamTimer;
        public Animator TO;

        [UsedImplicitly]
        private void Awake()
        {
            this.canvasGroup = base.GetComponent<CanvasGroup>();
            this.firstLabelGroup = this.YO.GetComponent<CanvasGroup>();
            this.secondLabelGroup = this.ZO.GetComponent<CanvasGroup>();
            // Only the first label is visible at start; each gleam swaps which label is shown.
            this.secondLabelGroup.alpha = 0f;
        }

        /// <summary>
        /// All three panels are hidden first, so each known mode ends with only its own panel
        /// active. canAfford and isEvolve are used only by Mode.OO.
        /// </summary>
        private void SetMode(Mode newMode, TUO label, bool canAfford, bool isEvolve)
        {
            this.NO.SetActive(false);
            this.CO.gameObject.SetActive(false);
            this.AO.SetActive(false);
            switch (newMode)
            {
                case Mode.Z:
                {
                    this.CO.gameObject.SetActive(true);
                    this.IO(false);
                    this.CO.PY(label);
                    break;
                }
                case Mode.I:
                {
                    this.CO.gameObject.SetActive(true);
                    this.IO(!this.isBlocked);
                    this.CO.PY(label);
                    break;
                }
                case Mode.CO:
                {
                    this.AO.SetActive(true);
                    this.IO(true);
                    break;
                }
                case Mode.OO:
                {
                    this.NO.SetActive(true);
                    this.IO(true);
                    this.OO.PY(isEvolve ? "characters.evolve.button" : "characters.upgrade.button");
                    this.I.PY(label);
                    this.I.color = canAfford ? Color.white : Color.red;
                    break;
                }
            }
            this.mode = newMode;
        }

        public void EO()
        {
            // EO can be called before Awake has run, so the CanvasGroup is fetched here if it is
            // still null.
            if (this.canvasGroup == null)
            {
                this.canvasGroup = base.GetComponent<CanvasGroup>();
            }
            this.isShowing = false;
            this.VO.onClick.RemoveAllListeners();
            this.canvasGroup.alpha = 0f;
        }

        /// <summary>
        /// Keeps the button's interactable flag, the SO object and the colours of DO and GO in
        /// step.
        /// </summary>
        public void IO(bool enabled)
        {
            this.VO.interactable = enabled;
            this.SO.SetActive(enabled);
            this.DO.DO(enabled ? ButtonColor.I : ButtonColor.ZO);
            this.GO.RO(this.DO.color);
        }

        public void CY(bool blocked)
        {
            this.isBlocked = blocked;
            // The blocked flag is stored in any mode but applied at once only in Mode.I. SetMode
            // reads it again when Mode.I is entered later.
            if (this.mode == Mode.I)
            {
                this.IO(!blocked);
            }
        }

        public void OY(float delay)
        {
            this.VO.interactable = false;
            // EnableButton is handed to WZY.Z together with the delay, so the button can be made
            // interactable again.
            WZY.Z(this, delay, new Action(this.EnableButton));
        }

        [UsedImplicitly]
        private void Update()
        {
            if (this.isShowing)
            {
                this.canvasGroup.alpha = Mathf.MoveTowards(this.canvasGroup.alpha, 1f, Time.unscaledDeltaTime / this.Z);
                this.UpdateGleam();
            }
        }

        private void UpdateGleam()
        {
            // A gleam starts when base layer 0 is in the Gleam state. isGleaming stops one pass
            // through that state from toggling the labels more than once.
            if (!this.isGleaming && this.TO.GetCurrentAnimatorStateInfo(0).IsName("Gleam"))
            {
                this.isGleaming = true;
                // The negative start delays the cross-fade by 0.2 seconds of unscaled time.
                this.gleamTimer = -0.2f;
                this.showSecondLabel = !this.showSecondLabel;
            }
            if (this.isGleaming)
            {
                this.gleamTimer += Time.unscaledDeltaTime;
                if (this.gleamTimer >= 0f)
                {
                    this.firstLabelGroup.alpha = Mathf.MoveTowards(this.firstLabelGroup.alpha, this.showSecondLabel ? 1f : 0f, Time.unscaledDeltaTime / this.QO);
                    this.secondLabelGroup.alpha = Mathf.MoveTowards(this.secondLabelGroup.alpha, this.showSecondLabel ? 0f : 1f, Time.unscaledDeltaTime / this.QO);
                    // The gleam ends only after the fade has had QO seconds and the animator has
                    // left Gleam, so the next entry into Gleam toggles the labels again.
                    if ((this.gleamTimer > this.QO) && !this.TO.GetCurrentAnimatorStateInfo(0).IsName("Gleam"))
                    {
                        this.isGleaming = false;
                    }
                }
            }
        }

        /// <summary>
        /// Lerps the slider from from/total to to/total over duration. For example, from 2, to 5
        /// and total 10 gives 0.2 to 0.5, and progress 0.5 sets 0.35. LerpUnclamped lets progress
        /// outside 0..1 overshoot these ends.
        /// </summary>
        public Coroutine ZY(int from, int to, int total, float duration)
        {
            return RPY.ZO(this, duration, delegate (float progress)
            {
                this.PO.value = Mathf.LerpUnclamped(((float) from) / ((float) total), ((float) to) / ((float) total), progress);
            });
        }

        private void EnableButton()
        {
            this.VO.interactable = true;
        }

        public enum Mode
        {
            Z,
            I,
            CO,
            OO
        }
    }
}
