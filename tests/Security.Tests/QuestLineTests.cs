using System.Collections.Generic;
using A;
using Xunit;

namespace Security.Tests
{
    // QuestsState keeps each active quest line's progress by its active id: started lines advance
    // one quest per win, count as completed past their last quest, and are dropped when no longer
    // active.
    public class QuestLineTests
    {
        [Fact]
        public void QuestLineProgressesToCompletionAndConcludes()
        {
            var quests = new QuestsState();
            quests.Initialize(null, true);
            var line = new YEI { Id = "forest", Quests = new List<SEI> { new SEI(), new SEI() } };

            quests.StartQuestLines(new StartQuestLineOperation { ActiveQuestLineIds = new List<int> { 7 } });
            Assert.True(quests.Z(7));
            UEI progress = quests.KA(7);
            Assert.False(progress.AA(line));

            quests.IA(7);
            Assert.Equal(1, progress.NextQuestIndex);
            Assert.False(progress.AA(line));
            quests.IA(7);
            Assert.True(progress.AA(line));

            quests.ConcludeQuestLines(new ConcludeQuestLineOperation { ActiveQuestLineIds = new List<int> { 7 } });
            Assert.True(progress.EndStoryShown);
        }

        [Fact]
        public void UnknownLinesDoNotAdvanceAndOldLinesAreRemoved()
        {
            var quests = new QuestsState();
            quests.Initialize(null, true);
            quests.StartQuestLines(new StartQuestLineOperation { ActiveQuestLineIds = new List<int> { 1, 2 } });

            quests.IA(3);
            Assert.False(quests.Z(3));

            quests.RemoveOldQuestLines(new RemoveOldQuestLinesOperation { ActiveQuestLineIds = new List<int> { 2 } });
            Assert.False(quests.Z(1));
            Assert.True(quests.Z(2));
        }

        [Fact]
        public void StartingAnActiveLineAgainFails()
        {
            var quests = new QuestsState();
            quests.Initialize(null, true);
            var start = new StartQuestLineOperation { ActiveQuestLineIds = new List<int> { 4 } };
            quests.StartQuestLines(start);
            Assert.Throws<CNF>(() => quests.StartQuestLines(start));
        }
    }
}
