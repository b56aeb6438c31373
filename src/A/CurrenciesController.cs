using UnityEngine;

namespace A
{
    /// <summary>
    /// The amounts the currency counters show.
    /// </summary>
    public sealed class CurrenciesController : MonoBehaviour
    {
        public int Money;
        public int Gems;
        public int Abilities;
        public int Xp;
        public int Time;
    }
}
