using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace A
{
    /// <summary>
    /// The player as the racing game's server knows them: balance, level, flags, lottery state and
    /// the server's clock. The racing game's server connection is not in this tree, so the requests
    /// made here (joining, starting a race, reloading) are not sent and get no answer.
    /// </summary>
    public sealed class OHR : MonoBehaviour
    {
        public int YA;
        public int XA;
        public int LA;
        public string FA;
        public bool UJ;
        public long PromoEnd;

        private bool created;
        private readonly HashSet<string> flags = new HashSet<string>();
        private readonly List<GTR> lotteryPrizes = new List<GTR>();
        private readonly HashSet<int> openedLotterySlots = new HashSet<int>();
        private readonly HashSet<int> lotteryBets = new HashSet<int>();

        public event Action<bool> RA;
        public event Action AA;
        public event Action<bool> NetworkReconnected;

        public void SetCreated(bool value)
        {
            created = value;
        }

        public bool TC(string flag)
        {
            return flags.Contains(flag);
        }

        public void PC(string flag)
        {
            flags.Add(flag);
        }

        /// <summary>
        /// The server's clock, in seconds since 1970.
        /// </summary>
        public long JJ()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        public long PromoTimeLeft()
        {
            return Math.Max(0, PromoEnd - JJ());
        }

        public bool IsSceneActive(string sceneName)
        {
            return SceneManager.GetActiveScene().name == sceneName;
        }

        public GTR HV(int index)
        {
            return lotteryPrizes[index];
        }

        public bool SV(int index)
        {
            return openedLotterySlots.Contains(index);
        }

        public bool DJ(int index)
        {
            return lotteryBets.Contains(index);
        }

        public void YW(Action<List<PBR>> joined)
        {
        }

        public void SW(PBR tournament, DPR character, Trail opponent, Action started)
        {
        }

        public void GC()
        {
        }

        public void DA(string name, string arenaId, Action<List<PBR>> created)
        {
        }

        public void JV()
        {
        }

        public void OV()
        {
        }

        public void OW()
        {
        }

        public void GW()
        {
        }
    }
}
