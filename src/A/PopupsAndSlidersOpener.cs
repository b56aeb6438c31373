using UnityEngine;

namespace A
{
    public static class PopupsAndSlidersOpener
    {
        /// <summary>
        /// Hides the popup that is showing.
        /// </summary>
        public static void ClosePopup()
        {
            var popup = Object.FindObjectOfType<DialogPopup>();
            if (popup != null)
            {
                popup.gameObject.SetActive(false);
            }
        }
    }
}
