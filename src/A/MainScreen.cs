using UnityEngine;

namespace A
{
    /// <summary>
    /// The screen the tournament screen (KLR) returns to, with the rewards waiting to be taken.
    /// </summary>
    public sealed class MainScreen : MonoBehaviour
    {
        public int PendingRewardsCount;

        public void OnTournamentClosed()
        {
        }
    }
}
