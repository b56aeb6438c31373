using UnityEngine;

namespace A
{
    public static class PopupsAndSlidersOpener
    {
        public static TeamContentProvider TeamContentProvider => Registry.Get<TeamContentProvider>();
        public static FireworksController Fireworks => Registry.Get<FireworksController>();

        /// <summary>
        /// The dialog last shown, after its delay in seconds, with the character's current picture
        /// or not.
        /// </summary>
        public static DuplicateDialog ShownDialog { get; private set; }
        public static float ShowDelay { get; private set; }
        public static bool ShowsCurrent { get; private set; }

        public static void Show(DuplicateDialog dialog, float delay, bool current)
        {
            ShownDialog = dialog;
            ShowDelay = delay;
            ShowsCurrent = current;
        }

        /// <summary>
        /// Closes the popup and opens the shop at the section.
        /// </summary>
        public static void BackToShopSection(ShopView.ShopSection section)
        {
            ClosePopup();
            SystemManager.GetSystem<GameSystem>().OpenShopView(section);
        }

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
