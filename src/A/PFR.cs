using UnityEngine;

namespace A
{
    /// <summary>
    /// The currency the player holds (Z); SR spends from it.
    /// </summary>
    public sealed class PFR : MonoBehaviour
    {
        public int Z;

        public void SR(int amount)
        {
            Z -= amount;
        }

        public void UpdateCurrency(float duration)
        {
        }
    }
}
