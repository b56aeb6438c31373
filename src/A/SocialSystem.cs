using Prime31;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Google Play sign-in.
    /// </summary>
    public sealed class SocialSystem : MonoBehaviour
    {
        public void SignIn()
        {
            PlayGameServices.authenticate();
        }
    }
}
