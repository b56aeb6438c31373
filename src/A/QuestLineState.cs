/*
 * Holds quest line records and per-line progress. ActiveQuestLine describes one running line with
 * its config id, expiry and map slot, while QuestsState keys QuestLineProgress entries by active
 * line id. Progress changes only through the start, advance, conclude and remove methods or the
 * lazy creator KA. Initialize must see isNew true for a new player so the dictionary exists before
 * any lookup.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{
    public sealed class ActiveQuestLine
    {
        /// <summary>
        /// Setters are private, so outside the class the values can only be supplied through the
        /// constructor.
        /// </summary>
        [Json] public int Id { get; private set; }
        [Json] public string QuestLineId { get; private set; }
        [Json] public long ExpirationTime { get; private set; }
        [Json] public int MapPositionIndex { get; private set; }

        public ActiveQuestLine()
        {
        }

        public ActiveQuestLine(int id, string questLineId, long expirationTime, int mapPositionIndex)
        {
            Id = id;
            QuestLineId = questLineId;
            ExpirationTime = expirationTime;
            MapPositionIndex = mapPositionIndex;
        }
    }

    public sealed class QuestsState : TEI
    {
        [Json, BUF("activeQuestLineId")]
        public Dictionary<int, QuestLineProgress> QuestProgresses { get; private set; }

        public void Initialize(HNF state, bool isNew)
        {
            if (isNew)
            {
                QuestProgresses = new Dictionary<int, QuestLineProgress>();
            }
        }

        public bool Z(int questLineId)
        {
            return QuestProgresses.ContainsKey(questLineId);
        }

        public UEI KA(int questLineId)
        {
            // The first request for an unknown id creates and stores an empty progress, so a
            // lookup can add an entry; its ActiveQuestLineId stays at the default.
            if (!QuestProgresses.TryGetValue(questLineId, out var progress))
            {
                progress = new QuestLineProgress();
                QuestProgresses[questLineId] = progress;
            }

            return progress;
        }

        public void StartQuestLines(StartQuestLineOperation operation)
        {
            foreach (var id in operation.ActiveQuestLineIds)
            {
                // Each id is passed to XUF.GA along with whether it is still absent; the
                // assignment itself uses the indexer, which replaces an existing entry instead of
                // throwing.
                XUF.GA(!Z(id), "QuestsState.cs:75");
                QuestProgresses[id] = new QuestLineProgress { ActiveQuestLineId = id };
            }
        }

        public void IA(int questLineId)
        {
            // Unknown ids are ignored here rather than creating progress.
            if (Z(questLineId))
            {
                var progress = XUF.IA(questLineId, QuestProgresses);
                // QuestLineProgress.AA reports the line finished once this reaches the line's
                // quest count.
                ++progress.NextQuestIndex;
            }
        }

        public void ConcludeQuestLines(ConcludeQuestLineOperation operation)
        {
            foreach (var id in operation.ActiveQuestLineIds)
            {
                var progress = XUF.IA(id, QuestProgresses);
                progress.EndStoryShown = true;
            }
        }

        public void RemoveOldQuestLines(RemoveOldQuestLinesOperation operation)
        {
            // Ids are collected first and removed in a second loop because removing from a
            // Dictionary while enumerating it throws InvalidOperationException. For example,
            // progress for ids 1, 2 and 3 with the list [2] removes 1 and 3.
            var progresses = new List<int>();
            var list = operation.ActiveQuestLineIds;

            foreach (var kvp in QuestProgresses)
            {
                // List.Contains scans linearly, so the cost grows with entries times listed ids.
                if (!list.Contains(kvp.Key))
                {
                    progresses.Add(kvp.Key);
                }
            }

            foreach (var id in progresses)
            {
                QuestProgresses.Remove(id);
            }
        }
    }

    public sealed class QuestLineProgress : UEI
    {
        [Json] public int ActiveQuestLineId { get; set; }
        [Json] public int NextQuestIndex { get; set; }
        [Json] public bool EndStoryShown { get; set; }

        public bool AA(QuestLineConfig questLine)
        {
            // For example, a line with 3 quests is complete once NextQuestIndex reaches 3. The
            // index is never capped, so values past the count still return true.
            return NextQuestIndex >= questLine.Quests.Count;
        }
    }
}
