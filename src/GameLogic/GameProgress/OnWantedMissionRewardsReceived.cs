using System.Collections.Generic;
using GameLogic.Missions;

namespace GameLogic.GameProgress
{
    public sealed class OnWantedMissionRewardsReceived : OnProgress
    {
        public List<Reward> Rewards;

        public OnWantedMissionRewardsReceived(List<Reward> rewards)
        {
            Rewards = rewards;
        }

        public override GameProgressEventType EventType
        {
            get { return GameProgressEventType.WantedMissionRewardsReceived; }
        }
    }

}
