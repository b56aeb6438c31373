/*
 * Runs the in-race HUD for the local player and reads the NTR state every frame. Update refreshes
 * the speed counter, a moves-left label placed above the player's car and the lap counter, and
 * plays a sound on each new lap. It also positions an edge arrow that is tied to the point in KO
 * and labelled with the rounded x distance. Lap messages go through a queue, so each one fades in
 * and is cleared before the next is shown. Init must run before the first Update, because it
 * supplies the state object, sound service, UI root and lap count that Update uses without null
 * checks.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class YLR : MonoBehaviour
    {
        /// <summary>
        /// Multiplied by Time.deltaTime to give the fraction of the remaining gap that
        /// m_CarTargetPosition closes each frame.
        /// </summary>
        public float SpinInfinityAngularVelocity = 3f;
        /// <summary>
        /// Measured as a fraction of Screen.height. A target closer than this distance is smoothed,
        /// and a farther one jumps straight to its new point.
        /// </summary>
        public float ArrowVisibilityDistance = 1f;

        public Transform LocationArrow;
        public Transform LocationMarker;
        public ACA LapsCountLabel;
        public ACA LapProgressLabel;

        public Button SpectateButton;
        public GameObject Spectators;
        public Button SendMessageButton;
        public Button FinishCarButton;
        public ACA MessagesCountLabel;
        public GameObject MessagesCounter;
        public Button ChatButton;

        public AAA SpeedCounter;
        public RectTransform MessagesOverlayRect;
        public ACA SpectatorsCountLabel;
        public ACA EncounterLabel;
        public ACA GoOverlay;
        public GameObject DistanceArrow;
        public Transform ArrowRotationHolder;

        public RectTransform MinChatRect;

        /// <summary>
        /// Smoothed UI position of the point in KO. CalculateDistanceVector writes it, and it is
        /// reset to 1.1 times ArrowVisibilityDistance screen heights above the origin whenever the
        /// arrow hides.
        /// </summary>
        private Vector2 m_CarTargetPosition;
        private ACA m_DistanceLabel;
        private CanvasGroup m_ArrowCanvasGroup;

        private RectTransform m_ArrowRect;
        private RectTransform m_DistanceLabelRect;
        
        // сеттится в коде

        private int m_EncounterDistance;
        private NTR m_LocalPlayerState;
        private FTR m_Sound;

        private RectTransform m_UiRoot;
        private int m_LapsCount;
        
        // Кэшированное состояние 

        private int m_ServerMovesLeft = -1;
        private int m_LapsCompleted = -1;

        /// <summary>
        /// Pending lap messages. The head of the queue is the message on screen, and it stays
        /// queued until its display ends.
        /// </summary>
        private Queue<LocalizedText> m_LapProgressQueue = new Queue<LocalizedText>();

        [UsedImplicitly]
        private void Awake()
        {
            // Caches the arrow's canvas group, distance label and rect transforms once, because
            // UpdateArrow uses them every frame.
            m_ArrowCanvasGroup = DistanceArrow.GetComponent<CanvasGroup>();
            m_DistanceLabel = DistanceArrow.GetComponentInChildren<ACA>();
            m_DistanceLabelRect = m_DistanceLabel.GetComponent<RectTransform>();

            m_ArrowRect = DistanceArrow.GetComponent<RectTransform>();

            LapProgressLabel.ZA(ZXR.TA(ZXR.VA("gameplay.overlay.lastlap", null)));
            LapProgressLabel.ZA(ZXR.TA(ZXR.VA("gameplay.overlay.perfect", null)));
            LapProgressLabel.ZA(ZXR.TA(ZXR.VA("gameplay.overlay.great", null)));
            LapProgressLabel.ZA(ZXR.TA(ZXR.VA("gameplay.overlay.good", null)));
            LapProgressLabel.ZA(ZXR.TA(ZXR.VA("gameplay.overlay.cash", "9876543210")));

            GoOverlay.ZA(ZXR.TA(ZXR.VA("gameplay.go.label", null)) + "123");

            for (int i = 1; i <= 10; i++)
            {
                EncounterLabel.ZA(ZXR.CA(i));
            }

            m_DistanceLabel.ZA(ZXR.KA(1234567890));
        }

        [UsedImplicitlyAttribute]
        private void Update()
        {
            // ZO is scaled by 1000 and truncated toward zero, so 0.0425 becomes 42.
            SpeedCounter.NA = (int) (m_LocalPlayerState.ZO * 1000);
            int movesLeft = m_LocalPlayerState.SO;
            // The label is rewritten only when the value changes.
            if (movesLeft != m_ServerMovesLeft)
            {
                m_ServerMovesLeft = movesLeft;
                EncounterLabel.GA = ZXR.CA(movesLeft);
            }

            // The label is shown only while FO has a value, ZO is positive and LO is false. It
            // sits 120 UI units above the car's projected point.
            if (m_LocalPlayerState.FO.HasValue && m_LocalPlayerState.ZO > 0 &&
                !m_LocalPlayerState.LO)
            {
                EncounterLabel.gameObject.SetActive(true);
                EncounterLabel.GetComponent<RectTransform>().anchoredPosition =
                    ScreenPointToViewportPoint((Vector2) m_LocalPlayerState.FO.Value) + Vector2.up*120;
            }
            else
            {
                EncounterLabel.gameObject.SetActive(false);
            }

            int lapsCompleted = m_LocalPlayerState.HO;
            if (lapsCompleted != m_LapsCompleted)
            {
                // The sound plays only when the count rises above zero. The first update at 0 laps
                // is silent, and so is any decrease.
                if (lapsCompleted > m_LapsCompleted && lapsCompleted > 0)
                {
                    m_Sound.SR();
                    m_Sound.BR(SoundType.NewLap);
                }
                m_LapsCompleted = lapsCompleted;
                // The lap shown is completed laps plus one, clamped to 1..m_LapsCount. With 3
                // laps, 0 completed shows "1 / 3" and 3 completed still shows "3 / 3".
                LapsCountLabel.GA = Mathf.Clamp(lapsCompleted + 1, 1, m_LapsCount) + " / " + m_LapsCount;
                // With 3 laps this fires when 2 laps are completed. Because it runs only on a
                // change in the count, the message is queued once.
                if (lapsCompleted + 1 == m_LapsCount)
                {
                    ShowLapProgress(new LocalizedText("gameplay.overlay.lastlap"));
                }
            }
            UpdateArrow();
        }

        private void UpdateArrow()
        {
            // Without FO nothing is updated, and the arrow keeps its last state.
            if (!m_LocalPlayerState.FO.HasValue)
                return;
            // A KO of exactly Vector3.zero hides the arrow instead.
            if (m_LocalPlayerState.KO != Vector3.zero)
            {
                // The distance is the rounded signed x difference. The label shows its absolute
                // value and is rewritten only when it changes. For example, KO.x 105.6 and FO.x
                // 100.2 give 5.
                int distance = Mathf.RoundToInt(m_LocalPlayerState.KO.x - m_LocalPlayerState.FO.Value.x);
                if (m_EncounterDistance != distance)
                {
                    m_EncounterDistance = distance;
                    m_DistanceLabel.GA = ZXR.KA(Mathf.Abs(distance));
                }

                m_ArrowCanvasGroup.alpha = 1;

                Vector2 distanceInViewportScreenSpace;
                Vector2 carPosInScreenSpace = CalculateDistanceVector(m_LocalPlayerState.FO.Value,
                    m_LocalPlayerState.KO, ref m_CarTargetPosition, out distanceInViewportScreenSpace);

                // The label sits 120 units from the arrow's centre along the direction vector.
                m_DistanceLabelRect.anchoredPosition = distanceInViewportScreenSpace.normalized*120;
                // Vector2.Angle is unsigned (0 to 180), so the next line sets the sign from the
                // side of the car on which the smoothed target lies.
                float angle = Vector2.Angle(Vector2.up, distanceInViewportScreenSpace);
                if (m_CarTargetPosition.x <= ScreenPointToViewportPoint(m_LocalPlayerState.FO.Value).x)
                    angle *= -1;
                ArrowRotationHolder.localRotation = Quaternion.Euler(0, 0, angle);
                m_ArrowRect.anchoredPosition = carPosInScreenSpace;
            }
            else
            {
                m_ArrowCanvasGroup.alpha = 0;
                m_CarTargetPosition = new Vector2(0, Screen.height*ArrowVisibilityDistance*1.1f);
            }
        }

        public bool HasCursorOverOverlay(Vector2 screenPosition)
        {
            return RectTransformUtility.RectangleContainsScreenPoint(MinChatRect, screenPosition);
        }

        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            SpectateButton.onClick.AddListener(OnUserClickedSpectate);
            SendMessageButton.onClick.AddListener(OnUserClickedSendMessage);
            ChatButton.onClick.AddListener(OnUserClickedChat);
            FinishCarButton.onClick.AddListener(OnUserClickedFinishCar);
        }

        [UsedImplicitlyAttribute]
        private void OnDisable()
        {
            // If SetAnimationEnd still runs after this, it finds an empty queue and only resets
            // the label.
            m_LapProgressQueue.Clear();
            SpectateButton.onClick.RemoveAllListeners();
            SendMessageButton.onClick.RemoveAllListeners();
            ChatButton.onClick.RemoveAllListeners();
            FinishCarButton.onClick.RemoveAllListeners();
        }

        public void UpdateLapFinishButtonState()
        {
            // The button is usable only when VG is true and WG is false. Its color follows that
            // state: green when usable, gray otherwise.
            bool enabled = m_LocalPlayerState.VG && !m_LocalPlayerState.WG;
            FinishCarButton.interactable = enabled;
            FinishCarButton.GetComponent<MOY>().DO(enabled ? ButtonColor.Green : ButtonColor.Gray);
        }

        public void Init(NTR localPlayerState, int lapsCount)
        {
            // Must run before the first Update, which reads m_LocalPlayerState, m_Sound and
            // m_UiRoot without null checks.
            m_LocalPlayerState = localPlayerState;
            m_Sound = Registry.Get<FTR>();
            // Needs a GameObject named "UiRoot" with a RectTransform. Its size is what
            // ViewportPointToScreenPoint scales by.
            m_UiRoot = GameObject.Find("UiRoot").GetComponent<RectTransform>();

            m_LapsCount = lapsCount;
            // Update later rewrites this in the clamped HO+1 form whenever HO differs from
            // m_LapsCompleted.
            LapsCountLabel.GA = m_LocalPlayerState.HO + " / " + m_LapsCount;
            m_LocalPlayerState.GG(false);

            LapProgressLabel.enabled = false;
            // Alpha is set to 0 with zero duration, so the first ExecuteNextAnimationPhase fades
            // in from transparent.
            LapProgressLabel.CrossFadeAlpha(0, 0, true);
            m_LapProgressQueue.Clear();

            // The finish button and the spectator counters appear only in tournament and
            // pvpFinished sessions.
            bool visible = m_LocalPlayerState.RG == SessionType.tournament ||
                           m_LocalPlayerState.RG == SessionType.pvpFinished;
            FinishCarButton.gameObject.SetActive(visible);

            if (visible)
            {
                int clientSpectatorsCount = m_LocalPlayerState.AG;

                MessagesCountLabel.GA = clientSpectatorsCount + "";
                // The counter and its label are hidden when AG is zero.
                MessagesCountLabel.gameObject.SetActive(clientSpectatorsCount > 0);
                MessagesCounter.SetActive(clientSpectatorsCount > 0);

                UpdateLapFinishButtonState();
            }

            MessagesOverlayRect.gameObject.SetActive(false);
        }

        public void DisplayTimerOverlay(int time)
        {
            GoOverlay.gameObject.SetActive(true);
            GoOverlay.GA = time.ToString();
            m_Sound.BR(SoundType.CountdownBeep);
        }

        public void DisplayGoOverlay()
        {
            GoOverlay.JA("gameplay.go.label");
            m_Sound.BR(SoundType.CountdownGoBeep);
            MXF.I(this, 0.5f, HideGoOverlay);
        }

        public void ShowLapProgress(LocalizedText text)
        {
            // Only an enqueue into an empty queue starts playback. Otherwise the text waits until
            // SetAnimationEnd reaches it, so three quick calls show one after another without
            // overlapping.
            bool wasEmpty = m_LapProgressQueue.Count == 0;

            m_LapProgressQueue.Enqueue(text);
            if (wasEmpty)
            {
                ExecuteNextAnimationPhase();
            }
        }

        private void ExecuteNextAnimationPhase()
        {
            // Peek is used instead of Dequeue so the shown text stays at the head. While it is
            // there, ShowLapProgress sees a non-empty queue and does not start a second phase.
            LapProgressLabel.JA(m_LapProgressQueue.Peek());
            LapProgressLabel.enabled = true;
            LapProgressLabel.CrossFadeAlpha(1, 0.3f, false);
            MXF.I(this, 2, SetAnimationEnd);
        }
        private void ResetAnimation()
        {
            LapProgressLabel.GA = string.Empty;
            LapProgressLabel.CrossFadeAlpha(0, 0, true);
            LapProgressLabel.enabled = false;
        }

        public void UpdateNeedSpectators()
        {
            UpdateLapFinishButtonState();
            // Clears the label and drops every queued message, including the one currently shown.
            ResetAnimation();
            m_LapProgressQueue.Clear();
        }

        public void DisplayChatRoom()
        {
            MessagesOverlayRect.gameObject.SetActive(true);
        }

        public void SetSpectatorsCount(int count)
        {
            SpectatorsCountLabel.GA = ZXR.SA(count);
        }

        private void OnUserClickedSpectate()
        {
            m_Sound.BR(SoundType.Tap);
            m_Sound.HR();
            m_LocalPlayerState.GG(true);
        }

        private void OnUserClickedSendMessage()
        {
            m_Sound.BR(SoundType.Tap);
            m_Sound.KR();
            m_LocalPlayerState.GG(false);
        }

        private void OnUserClickedChat()
        {
            m_Sound.BR(SoundType.Tap);
            m_Sound.SR();
            m_LocalPlayerState.BG();
        }

        private void OnUserClickedFinishCar()
        {
            m_Sound.BR(SoundType.Tap);
            m_LocalPlayerState.YG();
        }
        
        // Animation methods

        private void HideGoOverlay()
        {
            GoOverlay.gameObject.SetActive(false);
        }

        private void SetAnimationEnd()
        {
            ResetAnimation();
            // An empty queue here means it was cleared while a message was showing, so there is
            // nothing to dequeue.
            if (m_LapProgressQueue.Count == 0)
            {
                return;
            }
            
            // Removes the message that has just ended. The next one, if any, starts at once.
            m_LapProgressQueue.Dequeue();
            if (m_LapProgressQueue.Count > 0)
                ExecuteNextAnimationPhase();
        }
        
        /// <summary>
        /// Projects a world position through NG's WorldToViewportPoint, drops z and converts the
        /// result to UiRoot-centred coordinates.
        /// </summary>
        private Vector2 ScreenPointToViewportPoint(Vector3 pos)
        {
            var v = (Vector2) m_LocalPlayerState.NG.WorldToViewportPoint(pos);
            return ViewportPointToScreenPoint(v);
        }

        /// <summary>
        /// Maps viewport 0..1 to coordinates centred on UiRoot. With a 1920x1080 root, (0.5,0.5)
        /// gives (0,0) and (1,1) gives (960,540).
        /// </summary>
        private Vector2 ViewportPointToScreenPoint(Vector2 point)
        {
            return new Vector2(point.x*m_UiRoot.sizeDelta.x - m_UiRoot.sizeDelta.x*0.5f,
                point.y*m_UiRoot.sizeDelta.y - m_UiRoot.sizeDelta.y*0.5f);
        }

        /// <summary>
        /// Returns the arrow's position, built from the corner points below. Through the out
        /// parameter it also returns the unit direction from the smoothed target to the car.
        /// </summary>
        private Vector2 CalculateDistanceVector(Vector3 carPos, Vector3 enemyCarPos, ref Vector2 enemyTargetPosition,
            out Vector2 distanceDirection)
        {
            Vector2 carPosInScreenSpace = ScreenPointToViewportPoint(carPos);

            Vector2 enemyCarPosInScreenSpace = ScreenPointToViewportPoint(enemyCarPos);
            // Targets within ArrowVisibilityDistance screen heights are lerped, and farther ones
            // snap. For example, deltaTime 0.02 with velocity 3 closes 6% of the remaining gap per
            // frame.
            float vectorMagnitude = Vector2.Distance(enemyTargetPosition, enemyCarPosInScreenSpace);
            if (vectorMagnitude < ArrowVisibilityDistance*Screen.height)
            {
                enemyTargetPosition = Vector2.Lerp(enemyTargetPosition, enemyCarPosInScreenSpace,
                    Time.deltaTime*SpinInfinityAngularVelocity);
            }
            else
            {
                enemyTargetPosition = enemyCarPosInScreenSpace;
            }
            distanceDirection = (carPosInScreenSpace - enemyTargetPosition).normalized;

            Vector2 point;
            Vector2 screenPositionX1Y0 = ViewportPointToScreenPoint(new Vector2(1, 0));
            Vector2 screenPositionX1Y1 = ViewportPointToScreenPoint(new Vector2(1, 1));
            Vector2 screenPositionX0Y0 = ViewportPointToScreenPoint(new Vector2(0, 0));
            // Picks the bottom-left corner when the target lies left of the car and the
            // bottom-right corner otherwise. It is passed to MathMx.CA with Vector2.up.
            Vector2 refPoint = enemyTargetPosition.x < carPosInScreenSpace.x ? screenPositionX0Y0 : screenPositionX1Y0;
            if (MathMx.CA(carPosInScreenSpace, distanceDirection, refPoint, Vector2.up, out point))
            {
                // A point above the top-right corner is recomputed from that corner with
                // Vector2.left. A point below the bottom is recomputed from the bottom-left corner
                // with Vector2.right.
                if (point.y > screenPositionX1Y1.y)
                {
                    MathMx.CA(carPosInScreenSpace, distanceDirection, screenPositionX1Y1, Vector2.left, out point);
                }
                else if (point.y < screenPositionX1Y0.y)
                {
                    MathMx.CA(carPosInScreenSpace, distanceDirection, screenPositionX0Y0, Vector2.right, out point);
                }
            }
            return point;
        }
    }
}
