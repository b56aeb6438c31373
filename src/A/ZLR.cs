/*
 * Fills one tournament cell for a scrolling list from a PBR passed to IKF and keeps the cell's
 * countdown current. A placeholder entry hides its join-related objects and is skipped by Update.
 * A real room gets its name, car preset colors, own place, a racer in each cup slot and its
 * spectating state. Each frame while unpaused, Update compares the remaining value derived from JR
 * and the server clock with the cached one, and when it reaches zero it swaps the countdown for a
 * status text. EKF pauses those updates, JKF scales the layout, and a joiner event toggles the
 * joining overlay.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class ZLR : MonoBehaviour, LQF<PBR>
    {
        public ACA TournamentName;

        public ACA OwnPlace;
        public ACA TimeLeftCaption;
        public ACA TimeLeft;
        public ACA StatusText;

        public Image FinishedIndicator, CarLogoBack, CarBackground;
        public Button RightArrow;
        public Transform LayoutRect;
        public GameObject PlaceholderOverlay, Finished;

        public List<ILR> Cups;
        public GameObject[] JoinRelatedObjects;
        public GameObject JoiningOverlay;

        private long m_Finished;
        private OHR m_ServerClockService;
        private SPR m_PresetState;
        private bool m_IsPlaceholder;
        private bool m_IsSpectating;
        private bool m_IsTournamentBeingClosed;
        private TER m_TournamentJoiner;
        private bool m_IsTournamentRoom;
        private bool m_AreOtherTournamentsBeingJoined;

        public int MinSize
        {
            get { return 720; }
        }

        public int MaxSize
        {
            get { return 1200; }
        }


        public int Height
        {
            get { return m_Height; }
            private set { m_Height = value; }
        }

        private int m_Height;

        /// <summary>
        /// Every entry reports the same Height, whatever its data.
        /// </summary>
        public int FKF(PBR data)
        {
            return Height;
        }

        public int Spacing
        {
            get { return m_Spacing; }
            private set { m_Spacing = value; }
        }

        private int m_Spacing;

        /// <summary>
        /// The -1 sentinels make the first JKF call, and the first Update after each IKF, always
        /// apply.
        /// </summary>
        private float m_LastScale = -1;
        private int m_LastTimeLeft = -1;
        /// <summary>
        /// Starts paused, so Update does nothing until IKF has supplied the clock service and the
        /// deadline.
        /// </summary>
        private bool m_IsUpdatePaused = true;

        public float ScaleDuration
        {
            get { return 0.15f; }
        }

        [UsedImplicitly]
        public void Start()
        {
            m_TournamentJoiner = Registry.Get<TER>();

            // Subscribed in Start and removed in OnDestroy, so the handler stays attached for the
            // object's whole lifetime.
            m_TournamentJoiner.ReceivedInvitationRoomPrefab.BV += OnTournamentJoiningChanged;
        }

        [UsedImplicitly]
        public void OnDestroy()
        {
            m_TournamentJoiner.ReceivedInvitationRoomPrefab.BV -= OnTournamentJoiningChanged;
        }

        private void OnTournamentJoiningChanged(bool joining)
        {
            m_AreOtherTournamentsBeingJoined = joining;
            UpdateJoiningTournament();
        }

        private void UpdateJoiningTournament()
        {
            // The overlay needs all three conditions: a join in progress elsewhere, a real room
            // and no spectating.
            JoiningOverlay.SetActive(m_AreOtherTournamentsBeingJoined &&
                                     m_IsTournamentRoom &&
                                     !m_IsSpectating);
        }

        public void IKF(PBR data)
        {
            // The services are fetched again on every call.
            m_ServerClockService = Registry.Get<OHR>();
            m_PresetState = Registry.Get<SPR>();
            m_TournamentJoiner = Registry.Get<TER>();

            m_IsUpdatePaused = false;
            PlaceholderOverlay.SetActive(data.KR);
            bool showFinished = data.DR == TournamentRoomState.finished;
            Finished.SetActive(showFinished);
            // Finished rooms make the right arrow non-interactable, so their cell cannot be
            // clicked.
            RightArrow.interactable = !showFinished;

            // Placeholders return early with m_IsPlaceholder set, so Update skips them even though
            // updates are now unpaused.
            if (data.KR)
            {
                JoiningOverlay.SetActive(false);
                m_IsTournamentRoom = false;
                foreach (var o in JoinRelatedObjects)
                {
                    o.SetActive(false);
                }
                m_IsPlaceholder = true;
                return;
            }

            m_IsPlaceholder = false;
            m_IsTournamentRoom = true;
            TournamentName.JA(ZXR.WV(data.NR.I));
            // Indexes MR with RR. The preset supplies the logo sprite and the background color.
            VXR preset = m_PresetState.NR.MR[data.RR].GA;

            CarLogoBack.sprite = preset.Z;
            CarBackground.color = preset.NR;
            
            m_Finished = data.JR;

            OwnPlace.GA = ZXR.CA(data.OwnPosition);
            // Racers
            List<GBR> racers = data.UR;
            // The loop runs over cup slots, not racers. Racers beyond Cups.Count are not shown,
            // and slots past the racer count get null. Places are 1-based, so Cups[0] gets place
            // 1.
            for (int i = 0; i < Cups.Count; i++)
            {
                bool hasRacer = racers.Count > i;
                ILR item = Cups[i];
                item.RR(hasRacer ? racers[i] : null, i + 1);
            }
            m_IsSpectating = data.GR;
            foreach (var o in JoinRelatedObjects)
            {
                o.SetActive(!m_IsSpectating);
            }
            UpdateJoiningTournament();
            // Reset so that the next Update redraws the time for the new data.
            m_LastTimeLeft = -1;
            m_IsTournamentBeingClosed = data.RecentlyClosed;
        }

        public void JKF(float normalizedScale)
        {
            // Changes under 0.001 are ignored, so the transform is not rewritten for
            // near-identical values.
            if ((Math.Abs(m_LastScale - normalizedScale) < 0.001f))
            {
                return;
            }
            m_LastScale = normalizedScale;
            // Maps 0..1 to a scale of 0.6..1, so 0.5 gives 0.8.
            LayoutRect.localScale = Vector3.one*Mathf.Lerp(0.6f, 1, normalizedScale);
        }

        public void EKF()
        {
            m_IsUpdatePaused = true;
        }

        [UsedImplicitlyAttribute]
        private void Update()
        {
            if (m_IsPlaceholder || m_IsUpdatePaused)
                return;

            // The labels are rebuilt only when the clamped remaining value changes.
            if (GetCachedTime() != m_LastTimeLeft)
            {
                m_LastTimeLeft = GetCachedTime();
                // Zero means the deadline has passed. The countdown is replaced by a status text
                // that reads ended when spectating and processing otherwise. The finished
                // indicator shows only for a spectated room that is not flagged RecentlyClosed.
                bool end = m_LastTimeLeft == 0;
                if (end)
                {
                    TimeLeftCaption.gameObject.SetActive(false);
                    TimeLeft.gameObject.SetActive(false);
                    FinishedIndicator.gameObject.SetActive(m_IsSpectating && !m_IsTournamentBeingClosed);
                    StatusText.gameObject.SetActive(true);
                    StatusText.JA(
                        m_IsSpectating
                            ? new LocalizedText("tournaments.ended.long")
                            : new LocalizedText("tournaments.processing.long"));
                }
                else
                {
                    FinishedIndicator.gameObject.SetActive(false);
                    StatusText.gameObject.SetActive(false);
                    TimeLeftCaption.gameObject.SetActive(true);
                    TimeLeft.gameObject.SetActive(true);
                    TimeLeft.JA(ZXR.BR(ZXR.ZA(m_LastTimeLeft)));
                }
            }
        }
        
        private int GetCachedTime()
        {
            // Clamped at zero so a passed deadline reads as 0, then cast to int. For example, JR
            // 5000 and JJ 4970 give 30, and JJ 5010 gives 0.
            return (int) Math.Max(0, m_Finished - m_ServerClockService.JJ());
        }
    }
}
