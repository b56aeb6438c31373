using UnityEngine;

namespace A
{
    public sealed partial class OTR
    {
        /// <summary>
        /// The leaderboard's view; UR binds it to its screen. (The name ONA is also a main-program
        /// class, so the racing one stands inside OTR.)
        /// </summary>
        public sealed class ONA : MonoBehaviour
        {
            public OTR Screen;

            public void UR(OTR screen)
            {
                Screen = screen;
            }
        }
    }
}
