using UnityEngine;

namespace Pellevex
{
    /// <summary>
    /// Base of the popups that close themselves: a popup is shown while its object is active.
    /// </summary>
    public abstract class ClosableUiController : MonoBehaviour
    {
        public void OnClose()
        {
            gameObject.SetActive(false);
        }
    }
}
