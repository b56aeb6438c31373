using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Keeps the record of the race the player is in, the pending race request and the best time
    /// per arena.
    /// </summary>
    public sealed class RaceRecordSystem : MonoBehaviour
    {
        public readonly Dictionary<string, float> BestTimes = new Dictionary<string, float>();

        /// <summary>
        /// The player's coins, which pay a tier's entry.
        /// </summary>
        public int Coins;

        public DXV Record { get; private set; }
        public Action RaceRequested { get; private set; }
        public string ContainerType { get; private set; }
        public bool ShowRetry { get; private set; }

        /// <summary>
        /// The best time in the arena, 0 where none is set.
        /// </summary>
        public float GetErrorDialog(string arenaId)
        {
            float time;
            BestTimes.TryGetValue(arenaId, out time);
            return time;
        }

        /// <summary>
        /// Null while a race is active; otherwise the request is kept until the race starts, where
        /// the player can pay the tier's entry and has energy.
        /// </summary>
        public RaceRequestStatus TryCommenceRace(Tier tier, DPR vehicle, Trail trail, Action onRequested)
        {
            if (Record != null)
            {
                return null;
            }

            var status = new RaceRequestStatus
            {
                HasEnoughFunds = Coins >= tier.NF,
                HasEnoughEnergy = SystemManager.GetSystem<EnergySystem>().Energy > 0,
            };
            if (status.HasEnoughFunds && status.HasEnoughEnergy)
            {
                RaceRequested = onRequested;
            }
            return status;
        }

        public void ResetRecord()
        {
            Record = null;
        }

        public void SetContainerType(string containerType)
        {
            ContainerType = containerType;
        }

        public void OnCooldownCompleted(bool showRetry)
        {
            ShowRetry = showRetry;
        }
    }
}
