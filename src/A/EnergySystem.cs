using UnityEngine;

namespace A
{
    /// <summary>
    /// The player's energy, which a race needs.
    /// </summary>
    public sealed class EnergySystem : MonoBehaviour
    {
        public int Energy;
    }
}
