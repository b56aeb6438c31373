using UnityEngine;

namespace A
{
    /// <summary>
    /// Base of the popup dialogs.
    /// </summary>
    public abstract class DialogPopup : MonoBehaviour
    {
        protected static TeamContentProvider TeamContent => Registry.Get<TeamContentProvider>();

        /// <summary>
        /// Closes the popup; its close buttons call this.
        /// </summary>
        protected void OnWatchAdsButtonClicked()
        {
            gameObject.SetActive(false);
        }
    }
}
