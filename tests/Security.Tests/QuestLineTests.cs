/*
 * Quest line state is tested two ways: a full login against the game server, where the client
 * receives the running quest lines and the quests map shows a marker for one, and direct checks on
 * a fresh QuestsState. The server test steps the clock and frames, then opens the quests screen
 * from the HUD and reads private fields by reflection. The state tests start lines by active id
 * and follow one id through progress, conclusion, removal and a repeated start.
 */
using System.Collections.Generic;
using System.Linq;
using A;
using UnityEngine;
using Xunit;
using static Security.Tests.AllianceScreenTests;

namespace Security.Tests
{
    // QuestsState keeps each active quest line's progress by its active id: started lines advance
    // one quest per win, count as completed past their last quest, and are dropped when no longer
    // active.
    public class QuestLineTests
    {
        // Logged in, the running quest lines come with the client's first request after its wait
        // of 30 seconds; the quests screen the HUD opens marks the recurring line on its map.
        [Fact]
        public void TheQuestsMapMarksTheRecurringLine()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                try
                {
                    server.Start();
                    AllianceTests.LogIn(server);
                    // 31 one-second steps, one more than the 30-second wait, so the wait has
                    // passed before the screen is read.
                    for (int second = 0; second < 31; second++)
                    {
                        OTF.HA(OTF.JA + 1);
                        HostLoop.RunFrame(1f / 30f);
                    }
                    ZRF quests = Object.FindObjectOfType<ZRF>();
                    // The lines arrive with a server response a few frames later, so the test
                    // waits for the list to fill.
                    AllianceTests.RunUntil(() => quests.WZI.Count > 0);
                    KHF map = Assert.IsType<LRF>(WalkThroughTests.Tap(Field<Component>(WalkThroughTests.Home().MHF, "WKA"))).XMA.GetComponent<KHF>();
                    ActiveQuestLine forest = quests.WZI.Single(quest => quest.QuestLineId == "forest");
                    // Markers are keyed by the active line's numeric Id, not by its QuestLineId.
                    BRF marker = Field<Dictionary<int, BRF>>(map, "markers")[forest.Id];
                    // Having a marker is not enough; it must also be listed in the map's field and
                    // shown.
                    Assert.Contains(marker, Field<List<BRF>>(map, "IA"));
                    Assert.True(marker.gameObject.activeInHierarchy);
                }
                finally
                {
                    // Logging out in finally keeps a failed assertion from leaving the client
                    // logged in for the next test.
                    AllianceTests.LogOut();
                }
            }
        }

        [Fact]
        public void QuestLineProgressesToCompletionAndConcludes()
        {
            var quests = new QuestsState();
            quests.Initialize(null, true);
            // Two entries, so the line reaches its end only on the second step below.
            var line = new QuestLineConfig { Id = "forest", Quests = new List<QuestEntryConfig> { new QuestEntryConfig(), new QuestEntryConfig() } };

            // 7 is the active id; progress is looked up by this number, not by the config's
            // "forest".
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

            // Id 3 was never started, so this call must not create an entry for it.
            quests.IA(3);
            Assert.False(quests.Z(3));

            // The list holds the ids still active: 1 is absent and is dropped, 2 stays.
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
            // The same operation again; id 4 is already active, so the second start throws CNF.
            Assert.Throws<CNF>(() => quests.StartQuestLines(start));
        }
    }
}
