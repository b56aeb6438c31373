using UnityEngine;

namespace A
{
    /// <summary>
    /// The speed counter; NA is the speed it shows.
    /// </summary>
    public sealed class AAA : MonoBehaviour
    {
        public int NA;
    }
}
