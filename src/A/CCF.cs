/*
 * Renders one titan battle tile and keeps its countdown current. SA must be called first: it
 * stores the clock, controller and battle, then shows one of two panels. A processed battle shows
 * a countdown to the next titan. An unprocessed one shows its slider, enemy prefab, star row and
 * an escape countdown. Update and the press scaling are gated by the same flag, which starts
 * false, so nothing runs before SA. Once time passes the escape time, Update switches the label to
 * processing and clears the tap handler.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    public sealed class CCF : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
    {
        [UsedImplicitlyAttribute]
        [SerializeField] private XHA I;
        [UsedImplicitlyAttribute]
        [SerializeField] private GameObject Z;
        [UsedImplicitlyAttribute]
        [SerializeField] private GameObject KA;
        [UsedImplicitlyAttribute]
        [SerializeField] private Slider AA;
        [UsedImplicitlyAttribute]
        [SerializeField] private RectTransform FA;
        [UsedImplicitlyAttribute]
        [SerializeField] private RectTransform IA;
        [UsedImplicitlyAttribute]
        [SerializeField] private AYA JA;
        [UsedImplicitlyAttribute]
        [SerializeField] private AYA EA;
        [UsedImplicitlyAttribute]
        [SerializeField] private AYA CA;
        private TCF _cm;
        private TitanBattle _hd;
        private WNF _clock;
        private bool _el;

        public void SA(TitanBattle a, WNF b, TCF c, VSA d, int e)
        {
            _clock = b;
            _cm = c;
            _hd = a;
            bool isProcessed = a.Processed;
            // The live flag is true only when YA is positive and the battle is not processed.
            // Update and OnPointerDown do nothing while it is false.
            _el = a.YA > 0 && !isProcessed;
            Z.SetActive(!isProcessed);
            KA.SetActive(isProcessed);
            if (isProcessed)
            {
                // The countdown runs to the escape time plus the offset e. For example, escape
                // 1000, e 300 and clock 1100 gives 200 remaining.
                RHA dc = CreateCountdown(b, (a.EscapeTime + e) - b.Time);
                EA.VF(dc, 2);
                // The countdown stays visible only while its UA is positive, and the caption
                // switches between the time and soon keys to match.
                EA.gameObject.SetActive(dc.UA > 0L);
                CA.VF(EQF.RA(dc.UA > 0L ? "titan.nexttitan.time" : "titan.nexttitan.soon"));
                I.LF = new System.Action(this.OpenDetails);
                return;
            }
            // This cast throws InvalidCastException unless the serialized slider is actually a
            // CYA.
            CYA r = (CYA)AA;
            r.DA(a);
            // The enemy prefab is looked up by the battle's config id. It is parented with
            // worldPositionStays false and centred, so it keeps its local layout inside FA.
            var result = Object.Instantiate<RectTransform>(d.FA.JA(a.EnemyConfigId).Z);
            result.SetParent(FA, false);
            result.anchoredPosition = Vector2.zero;
            Vector2 sizeDelta = IA.sizeDelta;
            // The star row's width is stars times its height. For example, 3 stars at height 20
            // gives 60.
            sizeDelta.x = a.Stars * sizeDelta.y;
            IA.sizeDelta = sizeDelta;
            // If the battle is not live or its escape time has passed, the label shows processing.
            // Unlike in Update, tapping still opens the details here.
            if (!_el || b.Time > a.EscapeTime)
            {
                JA.VF(EQF.RA("titanresults.processing"));
                I.LF = new System.Action(this.OpenDetails);
                return;
            }
            JA.VF(CreateCountdown(b, a.EscapeTime - b.Time), 2);
            I.LF = new System.Action(this.OpenDetails);
        }

        [UsedImplicitlyAttribute]
        private void Update()
        {
            if (!_el)
            {
                return;
            }
            if (_clock.Time > _hd.EscapeTime)
            {
                JA.VF(EQF.RA("titanresults.processing"));
                // Clearing LF makes further taps do nothing. Setting the flag false stops these
                // checks and the press scaling.
                I.LF = null;
                _el = false;
                return;
            }
        }

        private static RHA CreateCountdown(WNF a, long b)
        {
            var cd = new RHA();
            cd.SetEnvironment(a);
            cd.StartTimer(b);
            return cd;
        }

        private void OpenDetails()
        {
            // The battle id is passed to the controller's TI.
            _cm.TI(_hd.Id);
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("tap");
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_el)
            {
                return;
            }
            transform.localScale = Vector3.one * 1.3f;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Scale is always reset, so a press that began while live still shrinks back after the
            // flag turns false.
            transform.localScale = Vector3.one;
        }
    }
}
