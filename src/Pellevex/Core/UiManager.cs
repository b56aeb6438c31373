using UnityEngine;

namespace Pellevex.Core
{
    public static class UiManager
    {
        /// <summary>
        /// Closes every popup that is open.
        /// </summary>
        public static void ClosePopup()
        {
            foreach (ClosableUiController popup in Object.FindObjectsOfType<ClosableUiController>())
                popup.OnClose();
        }
    }
}
