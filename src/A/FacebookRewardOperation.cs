/*
 * A pending operation with no data beyond its id; running Z makes one call, ClaimFacebookReward on
 * the LF member of the state passed in.
 */
using GameLogic;
using JetBrains.Annotations;

namespace A
{
    [QUF]
    public sealed class FacebookRewardOperation : PendingOperation
    {
        [UsedImplicitly]
        public FacebookRewardOperation()
        {
        }

        [PUF]
        public FacebookRewardOperation(string id) : base(id)
        {
        }

        public override PendingOperationType OperationType => PendingOperationType.FacebookReward;

        public override void Z(HNF a)
        {
            a.LF.ClaimFacebookReward();
        }
    }
}
