/*
 * Renders a titan's detail panel. Fill wires close, spawns the titan art, applies the element
 * sprite and colour, sets the name and calls Refresh. Refresh recomputes the health text and
 * slider, whether attacking is allowed, the outcome label, the leader list, the star strip and the
 * attack log. Update polls the dialog's time left every frame and redraws the timer only when that
 * value changes. When time runs out it also switches off attacking. OnEnable needs the dialog that
 * Fill stores.
 */
using System;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class TitanInfoItem : MonoBehaviour
    {
        [UnityEngine.SerializeField]
        [UsedImplicitlyAttribute]
        private LRA Z;
        [SerializeField]
        [UsedImplicitlyAttribute]
        private XHA KA;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private ZHA AA;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private AYA FA;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private AYA IA;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private AYA JA;
        [SerializeField]
        [UsedImplicitlyAttribute]
        private AYA EA;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private Slider CA;
        [SerializeField]
        [UsedImplicitlyAttribute]
        private GameObject RA;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private AYA HA;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private RectTransform GA;
        [UnityEngine.SerializeField]
        [UsedImplicitlyAttribute]
        private ScrollRect YA;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private RectTransform SA;
        [SerializeField]
        [UsedImplicitlyAttribute]
        private RectTransform WA;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private Image TA;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private Image UA;
        [UsedImplicitlyAttribute]
        [SerializeField]
        private Image OA;
        [SerializeField]
        [UsedImplicitlyAttribute]
        private UDailyLeader XA;

        private TitanInfoDialog _dialog;
        /// <summary>
        /// Set by Refresh; Update can only clear it.
        /// </summary>
        private bool _canAttack;
        /// <summary>
        /// Last time-left value drawn. It starts at 0, so Update first redraws once TimeLeft
        /// differs from 0.
        /// </summary>
        private long _lastSeconds;

        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            // _dialog comes from Fill, so Fill must run before the object is enabled.
            AA.LF = _dialog.Attack;
            KA.LF = _dialog.Close;
        }
        public void Fill(TitanInfoDialog screenParent, TitanBattle info, Sprite faction, Color factionColor, UQA userManager)
        {
            _dialog = screenParent;
            Z.TF = _dialog.Close;

            ChameleonUtil.GA(SA);
            UnityEngine.RectTransform artPrefab = UnityEngine.Object.Instantiate(_dialog.TitanArt.Z);
            artPrefab.SetParent(SA, false);
            artPrefab.anchoredPosition = Vector2.zero;

            TA.sprite = faction;
            UA.color = factionColor;
            OA.color = factionColor;

            FA.VF(EQF.RA(JQF.EJ(info.EnemyConfigId)));
            Refresh(info, userManager);
        }

        public void Refresh(TitanBattle info, UQA userManager)
        {
            int maxHealth = info.MaxHealth;
            int health = info.YA;

            JA.KI(string.Format("{0} / {1}", health, maxHealth));
            ((CYA)(object)CA).DA(info);

            bool live = health > 0;
            bool dead = _dialog.TimeLeft <= 0L;

            // Example: health 500 with 0 seconds left gives live true and dead true, so attacking
            // is off and the outcome label is shown.
            _canAttack = live && !dead;
            RA.SetActive(live);

            HA.gameObject.SetActive(!live || dead);
            // Shows processing until Processed is set. After that it shows escaped if health
            // remains and defeated if none; the colour follows the same choice.
            HA.VF(EQF.RA(info.Processed ? live ? "titanresults.escaped" : "titanresults.defeated" : "titanresults.processing"));
            HA.PF = info.Processed ? live ? TextColor.Special : TextColor.Death : TextColor.Hidden;
            AA.UMA(_canAttack);
            IA.transform.parent.gameObject.SetActive(_canAttack);
            XA.FA(info, userManager, _dialog.ShowPlayerProfile);

            UnityEngine.Vector2 starsRectSize = WA.sizeDelta;
            // Width is star count times height, as in the results panel.
            starsRectSize.x = info.Stars * starsRectSize.y;
            WA.sizeDelta = starsRectSize;

            FillLastActions();
        }

        private void FillLastActions()
        {
            ChameleonUtil.GA(GA);

            List<UPF> events = _dialog.AttackEvents;
            // Walks the list from last to first, so the last event becomes the first child under
            // GA. Null Params show 0.
            for (int i = events.Count - 1; i >= 0; i--)
            {
                var ae = events[i];
                var newEntry = UnityEngine.Object.Instantiate(EA);
                newEntry.BF("titaninfo.attackevent", JQF.AI(ae.Timestamp), ae.SourcePlayer.Name, ae.Params != null ? ae.Params[0] : "0");
                newEntry.transform.SetParent(GA, false);
            }

            // 1 scrolls the log to its top.
            YA.verticalNormalizedPosition = 1;
        }

        [UsedImplicitlyAttribute]
        private void Update()
        {
            long seconds = _dialog.TimeLeft;
            if (_lastSeconds != seconds)
            {
                _lastSeconds = seconds;
                IA.AI((int)seconds, 2);
                // More than 120 left uses Attention; 120 or less uses Special.
                IA.PF = seconds > 120 ? TextColor.Attention : TextColor.Special;
                // Switches attacking off as soon as time hits zero, without waiting for a Refresh.
                // Nothing here turns it back on.
                if (_canAttack && seconds <= 0)
                {
                    _canAttack = false;
                    AA.UMA(false);

                    IA.transform.parent.gameObject.SetActive(false);
                }
            }
        }
    }
}
