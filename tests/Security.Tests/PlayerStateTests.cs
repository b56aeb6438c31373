using System.Collections.Generic;
using A;
using GameLogic;
using Networking.Main;
using Xunit;

namespace Security.Tests
{
    // The progress service keeps the state the server confirmed and the player's operations queued
    // on top of it, each with the state it produced (VTF). It is saved with the progress and must
    // come back the same; the server's acknowledgements move the base forward.
    public class PlayerStateTests
    {
        private static ProgressionState State(int xpProgress)
        {
            return JOF.UA<ProgressionState>(new NXF("{\"xpLevel\":2,\"xpProgress\":" + xpProgress + ",\"heroRosterCapExpansion\":0}", -2, false, false));
        }

        private static XPF ChatSeen(long time, int hash)
        {
            return new XPF { LastChatSeenTime = time, Hash = hash };
        }

        [Fact]
        public void QueuedOperationsSurviveSavingAndAcknowledgementMovesTheBase()
        {
            var track = new VTF<ProgressionState, OperationBase, OperationResponse>(OperationBase.JA);
            track.UA(5, 77, State(10));
            var answers = new List<OperationResponse>();
            track.XA(ChatSeen(100, 11), State(20), answers.Add);
            track.XA(ChatSeen(200, 12), State(30), answers.Add);

            var restored = new VTF<ProgressionState, OperationBase, OperationResponse>(OperationBase.JA);
            restored.WA(new NXF(track.TA().BF(false), -2, false, false));

            Assert.Equal(7, restored.HA);
            Assert.Equal(77, restored.CA);
            Assert.Equal(200, ((XPF)restored.RA[1]).LastChatSeenTime);
            Assert.Equal(30, restored.GA.XpProgress);

            track.QA(new List<OperationResponse> { AckResponse.Ack });

            Assert.Equal(6, track.EA);
            Assert.Equal(11, track.CA);
            Assert.Single(track.RA);
            Assert.Equal(new List<OperationResponse> { AckResponse.Ack }, answers);
            Assert.True(track.NA(7));
            Assert.False(track.NA(5));
            Assert.Equal(30, JOF.UA<ProgressionState>(track.VA(7)).XpProgress);
        }

        [Fact]
        public void AcknowledgingMoreOperationsThanQueuedIsRefused()
        {
            var track = new VTF<ProgressionState, OperationBase, OperationResponse>(OperationBase.JA);
            track.UA(0, 1, State(0));
            track.XA(ChatSeen(1, 2), State(1));

            Assert.ThrowsAny<System.Exception>(() => track.QA(new List<OperationResponse> { AckResponse.Ack, AckResponse.Ack }));
        }

        // The server's pending operations are read back by their type tag: a pending cost is
        // spent, a popup changes nothing. The player's operations are read back by their tag too.
        [Fact]
        public void PendingOperationsAndOperationsAreReadBackByTheirTag()
        {
            var game = new HNF(GameServerTests.Config().Config.Logic, 1000L, UUF.FA(1));
            int gems = game.Gems;
            var sent = new PendingOperationsNotification(new List<PendingOperation> { new ShowPopupOperation("p1", "welcome", "Ann"), new ApplyCostOperation("p2", new KNF { Gems = 5 }) });
            var read = JOF.UA<PendingOperationsNotification>(new NXF(JOF.DA(sent, null).BF(false), -2, false, false));
            Assert.Equal("Ann", Assert.IsType<ShowPopupOperation>(read.Operations[0]).Params[0]);
            Assert.Equal(OperationResult.Ok, game.EI(new ApplyPendingOperationsOperation { OperationIds = new List<string> { "p1", "p2" }, Operations = read.Operations }));
            Assert.Equal(gems - 5, game.Gems);
            foreach (OperationBase operation in new OperationBase[] { new DonateOperation { Gems = 5 }, new GameLogicSupport.Operations.CollectWatchtowerResourcesOperation() })
            {
                Assert.IsType(operation.GetType(), JOF.UA<OperationBase>(new NXF(JOF.DA(operation, null).BF(false), -2, false, false)));
            }
        }
    }
}
