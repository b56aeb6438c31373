/*
 * Drives one level button on a map and has two layout variants. DA shows the level number. NA
 * hides the number and can swap in the HA sprite. Both call Bind first, which records the
 * controller, level id and unlock state. Bind also toggles the unlocked element AA against the
 * locked element FA. OnEnable points the button's tap at OnTap. OnTap forwards the level id to the
 * controller only for unlocked levels.
 */
using System;
using DarkTonic.MasterAudio;
using GameLogic.Map;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class ECF : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField] private BGA          I;
        [UsedImplicitly]
        [SerializeField] private Image        Z;
        [UsedImplicitly]
        [SerializeField] private MyText          KA;
        [UsedImplicitly]
        [SerializeField] private Image        AA;
        [UsedImplicitly]
        [SerializeField] private Image        FA;
        [UsedImplicitly]
        [SerializeField] private Image        IA;
        [UsedImplicitly]
        [SerializeField] private Image        JA;
        [UsedImplicitly]
        [SerializeField] private Sprite       EA;
        [UsedImplicitly]
        [SerializeField] private Sprite       CA;
        [UsedImplicitly]
        [SerializeField] private Sprite       RA;
        [UsedImplicitly]
        [SerializeField] private Sprite       HA;
        [UsedImplicitly]
        [SerializeField] private Image        GA;
        [UsedImplicitly]
        [SerializeField] private Image        YA;
        [UsedImplicitly]
        [SerializeField] private Image        SA;
        [UsedImplicitly]
        [SerializeField] private Material     WA;
        [UsedImplicitly]
        [SerializeField] private Material     TA;
        private TCF         _controller;
        private LevelId     _levelId;
        private bool        _unlocked;

        public XHA LA
        {
            get { return this.I; }
        }

        /// <summary>
        /// Both DA and NA must run this first, so OnTap acts on the current level id and unlock
        /// state.
        /// </summary>
        private void Bind(TCF a, LevelId b, bool c)
        {
            this._controller = a;
            this._levelId = b;
            this._unlocked = c;
            this.I.UMA(c);
            this.AA.gameObject.SetActive(c);
            this.FA.gameObject.SetActive(!c);
        }

        public void DA(TCF a, LevelId b, bool c, bool d, bool e)
        {
            this.Bind(a, b, c);
            var ki = this.KA;
            string levelText;
            if (c)
            {
                // Index counts from zero, so Index 0 shows "1". The "D" format gives plain digits.
                levelText = (b.Index + 1).ToString("D");
            }
            else
            {
                levelText = string.Empty;
            }
            ki.SI = levelText;
            var ks        = this.KA;
            // The flag d selects 85 or 70 for the text's TI.
            var value = d ? 85 : 70;
            ks.TI = value;
            this.KA.gameObject.SetActive(true);
            var ia        = this.Z;
            Sprite spr;
            // Unlocked with d uses CA, unlocked without d uses EA, and locked uses RA.
            if (c)
            {
                spr = d ? this.CA : this.EA;
            }
            else
            {
                spr = this.RA;
            }
            ia.sprite = spr;
            var ja = this.Z.transform;
            var one = Vector3.one;
            // The icon scale tiers are 0.8 for unlocked with d, 0.7 for unlocked, and 0.6 for
            // locked. The glow below follows the same order with 0.86, 0.72 and 0.66.
            float iconScale;
            if (c)
            {
                iconScale = d ? 0.8f : 0.7f;
            }
            else
            {
                iconScale = 0.6f;
            }
            ja.localScale = one * iconScale;
            var ha = this.YA.rectTransform;
            var vec  = Vector3.one;
            float glowScale;
            if (c)
            {
                glowScale = d ? 0.86f : 0.72f;
            }
            else
            {
                glowScale = 0.66f;
            }
            ha.localScale = vec * glowScale;
            var ea        = this.AA.rectTransform;
            var unit = Vector3.one;
            ea.localScale = unit * (d ? 1.3f : 1.1f);
            var ga        = this.FA.rectTransform;
            Vector3 lockedScale;
            // When e is false, FA is assigned its own current scale and so stays unchanged. When e
            // is true, it is set to 0.9.
            if (!e)
            {
                lockedScale = this.FA.rectTransform.localScale;
            }
            else
            {
                lockedScale = Vector3.one * 0.9f;
            }
            ga.localScale = lockedScale;
            // The glow shows only when e is set. It uses material WA for unlocked levels and TA
            // for locked ones.
            this.YA.gameObject.SetActive(e);
            this.YA.material = c ? WA : this.TA;
            // This layout always hides GA and SA, which only NA can show.
            GA.gameObject.SetActive(false);
            this.SA.gameObject.SetActive(false);
            this.IA.gameObject.SetActive(d);
            this.JA.gameObject.SetActive(d);
            var ca = this.gameObject;
            // An Animator is required on the same object, otherwise GetComponent returns null and
            // this line throws.
            ca.GetComponent<Animator>().enabled = d;
        }

        public void NA(TCF a, LevelId b, bool c, bool d, bool e)
        {
            this.Bind(a, b, c);
            this.KA.gameObject.SetActive(false);
            this.YA.gameObject.SetActive(false);
            var rr        = this.Z;
            Sprite spr2;
            // In NA, d overrides the unlock state with HA. Otherwise the choice matches DA but is
            // keyed on e. For example, unlocked with e set gives CA.
            if (d)
            {
                spr2 = this.HA;
            }
            else
            {
                spr2 = c ? (e ? this.CA : this.EA) : this.RA;
            }
            rr.sprite = spr2;
            var br = this.Z.transform;
            var one  = Vector3.one;
            float iconScale;
            if (c)
            {
                iconScale = e ? 0.8f : 0.7f;
            }
            else
            {
                iconScale = 0.6f;
            }
            br.localScale = one * iconScale;
            var er       = GA.rectTransform;
            var vec2     = Vector3.one;
            float frameScale;
            if (c)
            {
                frameScale = e ? 0.8f : 0.7f;
            }
            else
            {
                frameScale = 0.65f;
            }
            er.localScale = vec2 * frameScale;
            var cr        = this.SA.rectTransform;
            var unit2     = Vector3.one;
            cr.localScale = unit2 * (e ? 1f : 0.8f);
            var dr        = this.AA.rectTransform;
            var unit3     = Vector3.one;
            dr.localScale = unit3 * (e ? 1.5f : 1.3f);
            var fr        = this.FA.rectTransform;
            Vector3 lockedScale;
            // The condition here is the reverse of DA's. FA keeps its scale when d is set and
            // becomes 0.9 otherwise.
            if (d)
            {
                lockedScale = this.FA.rectTransform.localScale;
            }
            else
            {
                lockedScale = Vector3.one * 0.9f;
            }
            fr.localScale = lockedScale;
            GA.gameObject.SetActive(!d);
            // GA shows whenever d is false. SA additionally requires the level to be unlocked.
            this.SA.gameObject.SetActive(c && !d);
            this.IA.gameObject.SetActive(e);
            this.JA.gameObject.SetActive(e);
            var ar = this.gameObject;
            // In NA, IA, JA and the Animator follow e, where DA uses d.
            ar.GetComponent<Animator>().enabled = e;
        }

        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            // Each enable assigns the handler again, replacing whatever LF held before.
            this.I.LF = new Action(this.OnTap);
        }

        private void OnTap()
        {
            // Taps are ignored on locked levels. They are also ignored before any DA or NA call,
            // because _unlocked defaults to false.
            if (!this._unlocked)
            {
                return;
            }
            this._controller.WI(this._levelId);
            MasterAudio.PlaySoundAndForget("tap");
        }
    }
}
