/*
 * Shows a horizontally scrolling row of boost tabs. BuildList makes the row from config entries
 * whose BA is set, sorts them by AR, and lays them out through JWA with BindTab wiring each tab's
 * button. RA supplies the controller, player, config and services that Awake, OnEnable and Update
 * all read. Each frame Update rebuilds the list when asked, calls tabs.XR, refreshes every tab's
 * unlocked and owned state and updates the boost button. The button's visibility follows KR, which
 * OnEnable subscribes to the boosts.VR and player.LR events and OnDisable unsubscribes.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class GRA : MonoBehaviour
    {
        public RectTransform I;
        public RectTransform Z;
        public ScrollRect NR;
        public Button RR;
        public ACA AR;
        public Button VR;

        private JWA<QBR, JRA> tabs;
        private SPR config;
        private ITR controller;
        private TER services;
        private FTR sound;
        private OHR player;
        private IHR inventory;
        private WSR boosts;

        private bool scrollPending;
        private bool initialized;

        /// <summary>
        /// Starts at -1 so the first UpdateBoostButton call does not match a real count and always
        /// sets the button up.
        /// </summary>
        private int lastCount = -1;

        [UsedImplicitly]
        private void Awake()
        {
            BuildList();
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            if (tabs == null)
            {
                BuildList();
            }

            boosts.VR += KR;
            player.LR += KR;

            VR.onClick.AddListener(OnInfoClicked);

            KR();
            
            // The boost click listener is added only if boosts.OR holds at enable time; OnDisable
            // clears it again.
            if (boosts.OR)
            {
                RR.onClick.AddListener(OnBoostClicked);
            }

            RefreshItems();

            // A reset requested through RA or VA is applied on the next enable and then cleared.
            if (scrollPending)
            {
                EVA.I(this, ResetScroll);
                scrollPending = false;
            }
        }

        private void BindTab(int tabI)
        {
            var onClick = tabs.IR[tabI].AR.SR.onClick;
            // Clearing first keeps a rebuilt list from stacking handlers, and each lambda captures
            // its own tabI.
            onClick.RemoveAllListeners();
            onClick.AddListener(delegate
            {
                OnTabClicked(tabI);
            });
        }

        private void OnTabClicked(int tabI)
        {
            sound.BR(SoundType.Tap);
            SelectTab(tabI);
        }

        public void XR(QBR boost)
        {
            var list = tabs.IR;

            // Scrolls to the first tab whose boost has the same CA; if none matches, nothing
            // happens.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Z.CA == boost.CA)
                {
                    ScrollTo(i);
                    break;
                }
            }
        }

        private void ScrollTo(int index)
        {
            StopAllCoroutines();
            StartCoroutine(tabs.BR(index, 0.15f));
        }

        private void SelectTab(int index)
        {
            var qbr = tabs.IR[index].Z;

            // A tap on the tab already at DR calls controller.HJ if the player's XA reaches the
            // boost's MA. Any other tap, or a tap on a locked boost, just scrolls to that tab.
            if (tabs.DR == index && qbr.MA <= player.XA)
            {
                controller.HJ(qbr.CA);
            }
            else
            {
                ScrollTo(index);
            }   
        }

        [UsedImplicitly]
        private void Update()
        {
            // controller.RW requests a rebuild, and BuildList clears it, so each request causes
            // one rebuild.
            if (controller.RW)
            {
                BuildList();
            }

            tabs.XR();

            RefreshItems();

            UpdateBoostButton();
        }

        private void UpdateBoostButton()
        {
            var count = boosts.JR;
            var remainingTime = boosts.WR;

            // Only a change in count refreshes the button, so a change in remaining time alone
            // leaves the label as it was.
            if (count == lastCount)
            {
                return;
            }

            lastCount = count;

            if (count <= 0)
            {
                AR.JA("boost.title");
                KR();
            }
            else if (remainingTime > 0)
            {
                AR.JA("boost.active.button", remainingTime.SA());
            }
            else
            {
                AR.JA("missions.newin.label", "\n" + count.ZA());
            }

            // The button is usable when no boosts are held or one is running, and it is disabled
            // while boosts are held but none is active.
            var shouldBePlayable = count <= 0 || remainingTime > 0;

            RR.GetComponent<MOY>().DO((shouldBePlayable ? ButtonColor.Play : ButtonColor.White));

            RR.interactable = shouldBePlayable;
            AR.TA = shouldBePlayable;
        }

        public void KR()
        {
            RR.gameObject.SetActive(boosts.GR && player.TC("Boost"));
        }

        private void BuildList()
        {
            var sortedPairs = GetVisibleBoosts(config.NR.MR);

            tabs = new JWA<QBR, JRA>(sortedPairs, Z, NR, I, false, BindTab);

            NR.horizontalNormalizedPosition = 0f;

            RefreshItems();
            
            controller.RW = false;
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            RR.onClick.RemoveAllListeners();
            VR.onClick.RemoveAllListeners();

            boosts.VR -= KR;
            player.LR -= KR;
        }

        private void RefreshItems()
        {
            var list = tabs.IR;

            for (int i = 0; i < list.Count; i++)
            {
                var iwa = list[i];

                var jra = iwa.AR;

                if (jra == null) continue;
                
                var qbr = iwa.Z;

                // Each tab receives whether the player's XA reaches its MA, along with
                // inventory.WA for its CA.
                jra.AJ(player.XA >= qbr.MA, inventory.WA(qbr.CA));
            }
        }

        public void RA(ITR newController, OHR newPlayer, SPR newConfig, bool shakeItUpBaby)
        {
            // controller is replaced on every call, while the other dependencies are taken only on
            // the first call.
            controller = newController;

            if (!initialized)
            {
                initialized = true;

                player = newPlayer;
                config = newConfig;
                sound = PVA.NR<FTR>();
                inventory = PVA.NR<IHR>();
                services = PVA.NR<TER>();
                boosts = PVA.NR<WSR>();
            }

            RequestScrollReset(shakeItUpBaby);
        }

        private void RequestScrollReset(bool reset)
        {
            if (reset)
            {
                scrollPending = true;
            }
        }

        public void VA(bool reset)
        {
            if (!base.gameObject.activeInHierarchy)
            {
                return;
            }

            RequestScrollReset(reset);
        }

        private IEnumerable<KeyValuePair<string, QBR>> GetVisibleBoosts(XPR.TPR source)
        {
            var list = new List<KeyValuePair<string, QBR>>();

            foreach (var keyValuePair in source)
            {
                if (keyValuePair.Value.BA)
                {
                    list.Add(new KeyValuePair<string, QBR>(keyValuePair.Key, keyValuePair.Value));
                }
            }

            // List.Sort is not stable, so boosts with equal AR values may come out in any order.
            list.Sort((a, b) => a.Value.AR.CompareTo(b.Value.AR));

            return list;
        }

        private void OnInfoClicked()
        {
            sound.BR(SoundType.Tap);
            services.DA();
        }

        private void OnBoostClicked()
        {
            services.TV(boosts, config.NR.XR);
            sound.BR(SoundType.Tap);
            SFR.NR(RR);
        }

        private void ResetScroll()
        {
            NR.horizontalNormalizedPosition = 0f;
        }
    }
}
