/*
 * Drives a horizontally scrolling list of tournament rooms. Init stores the joiner and sound
 * objects on its first call, and if a cell click started a join it selects that cell.
 * UpdateTournaments drops rooms closed locally, may append one extra draft entry, sorts by OR in
 * descending order and flags the second entry as recently closed when a draft exists. It then
 * either swaps data into the existing ChameleonScroll or rebuilds it. A click on a cell's right
 * arrow acts on the current cell or scrolls to it, and Update calls SetContent on the list every
 * frame once the list exists.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class HLR : MonoBehaviour
    {
        public RectTransform ScrollViewport;
        public RectTransform ScrollContent;
        public ScrollRect ScrollView;
        public Button LeftArrow;
        public GameObject Loader;

        private ChameleonScroll<PBR, ZLR> m_List;
        private JTR m_TournamentJoiner;
        private FTR m_Sound;
        private bool m_IsSetUp = false;
        /// <summary>
        /// Index of the cell whose room was passed to HJ; -1 means none. The next Init call selects
        /// that cell and then clears this field.
        /// </summary>
        private int m_JoinMe = -1;

        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            LeftArrow.onClick.AddListener(OnLeftArrowClick);
        }

        [UsedImplicitlyAttribute]
        private void OnDisable()
        {
            LeftArrow.onClick.RemoveAllListeners();
        }

        [UsedImplicitlyAttribute]
        private void Update()
        {
            if (m_List != null)
                m_List.SetContent();
        }

        public void Init(JTR arg0, FTR arg1)
        {
            // The joiner and sound objects are captured only on the first call; later calls keep
            // the ones stored first.
            if (!m_IsSetUp)
            {
                m_TournamentJoiner = arg0;
                m_Sound = arg1;
                m_IsSetUp = true;
            }

            // m_JoinMe is set only from a cell click, which needs m_List.Items, so m_List already
            // exists when this branch runs.
            if (m_JoinMe >= 0)
            {
                m_List.Select(m_JoinMe);
                m_JoinMe = -1;
            }
            
        }

        public void UpdateTournaments(List<PBR> serverTournaments)
        {
            // Calls made before Init are ignored, because m_TournamentJoiner would still be null.
            if (!m_IsSetUp)
                return;

            // Delete rooms which are closed locally
            serverTournaments.RemoveAll(IsClosedLocally);
            bool hasDraft = false;
            if (!m_TournamentJoiner.MU() && !m_TournamentJoiner.QU())
            {
                // The extra entry is built in the joining state while a join is in progress, and
                // in the NS state otherwise.
                serverTournaments.Add(new PBR(m_TournamentJoiner.JoiningTournament ? TournamentRoomState.joining : TournamentRoomState.NS, long.MaxValue, "N/A") );
                hasDraft = true;

            }
            else
            {
                m_TournamentJoiner.LJ(); // force UI update for joining room
            }
            
            // Comparing b to a reverses the default order, so larger OR values come first.
            serverTournaments.Sort((a, b) => b.OR.CompareTo(a.OR));

            HandleRecentlyClosedState(serverTournaments, hasDraft);

            var sortedOdds = new List<KeyValuePair<string, PBR>>();
            sortedOdds.AddRange(serverTournaments.Select(a => new KeyValuePair<string, PBR>(a.I, a)));
            // When the room count matches the existing list, the data is swapped in place and the
            // scroll position is kept. Any change in count rebuilds the scroll and resets it to
            // the left end.
            if (m_List != null && sortedOdds.Count == m_List.Items.Count)
            {
                m_List.SetData(sortedOdds);
                return;
            }
            
            m_List = new ChameleonScroll<PBR, ZLR>(sortedOdds, ScrollContent, ScrollView, ScrollViewport, true, SetupCell);
            ScrollView.horizontalNormalizedPosition = 0;
        }

        private static void HandleRecentlyClosedState(List<PBR> serverTournaments, bool hasDraft)
        {
            foreach (var tournament in serverTournaments)
            {
                tournament.RecentlyClosed = false;
            }
            // Every flag is cleared first, so at most one room is marked per update: the one at
            // index 1, and only when a draft was added and at least one other room is present.
            if (hasDraft && serverTournaments.Count > 1)
            {
                serverTournaments[1].RecentlyClosed = true;
            }
        }

        private void SetupCell(int cellIndex)
        {
            int i = cellIndex;
            // Old listeners are removed first, so a reused cell calls OnCellClick only with its
            // current index.
            m_List.Items[i].content.RightArrow.onClick.RemoveAllListeners();
            m_List.Items[i].content.RightArrow.onClick.AddListener(() => OnCellClick(i));
        }

        private void OnCellClick(int index)
        {
            m_Sound.BR(SoundType.Tap);
            PerformCellClick(index);
        }

        private void PerformCellClick(int index)
        {
            // Clicks are ignored while JU is false.
            if (!m_TournamentJoiner.JU)
                    return;
            
            PBR target  = m_List.Items[index].data;
            // Only the cell at m_List.CurrentIndex acts on a click. Any other cell is scrolled to first.
            if (m_List.CurrentIndex == index)
            {
                // When LR is set, GU is called. Otherwise HJ starts a join and the index is stored
                // so that the next Init selects this cell.
                if (target.LR)
                {
                    m_TournamentJoiner.GU();
                }
                else
                {
                    m_TournamentJoiner.HJ(target);
                    m_JoinMe = index;
                }
            }

            else
            {
                SnapToIndex(index);
            }
        }

        private void SnapToIndex(int index)
        {
            // Stops an earlier ScrollTo coroutine on this component so that two scroll animations
            // never overlap. Each scroll lasts 0.15 seconds.
            StopAllCoroutines();
            StartCoroutine(m_List.ScrollTo(index, 0.15f));
        }

        public void SetLoaderEnabled(bool x)
        {
            Loader.SetActive(x);
        }

        private void OnLeftArrowClick()
        {
            m_Sound.BR(SoundType.Tap);
            m_TournamentJoiner.ZJ();
        }

        private bool IsClosedLocally(PBR a)
        {
            return m_TournamentJoiner.JO(a);
        }
    }
}
