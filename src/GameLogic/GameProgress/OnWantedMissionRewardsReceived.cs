/*
 * Progress event that carries a list of mission rewards. The list is kept as passed, not copied.
 * Its type is WantedMissionRewardsReceived.
 */
using System.Collections.Generic;
using GameLogic.Missions;

namespace GameLogic.GameProgress
{
    public sealed class OnWantedMissionRewardsReceived : A.GNF
    {
        public List<Reward> Rewards;

        public OnWantedMissionRewardsReceived(List<Reward> rewards)
        {
            Rewards = rewards;
        }

        public override GameProgressEventType VA
        {
            get { return GameProgressEventType.WantedMissionRewardsReceived; }
        }
    }

}
