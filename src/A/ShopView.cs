/*
 * Full-screen overlay shop view that initialises its screen and records an "Open" shop event each
 * time it opens. OpenShopTab waits one frame, then switches to a section through the screen's
 * close-transition handler.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class ShopView : AView
    {
        public ShopScreen Screen;

        public static string OpenTab;

        /// <summary>
        /// The section is passed to the screen by OpenShopTab. The tier selection view opens
        /// Currency when funds are short.
        /// </summary>
        public enum ShopSection
        {
            Currency = 0,
            Cosmetics = 1,
        }

        //============ Properties ============//

        public override string Name => "Shop";
        public override GameObject Container => Screen.gameObject;

        public override bool IsFullscreen => true;
        public override bool ClosesOnHomeAction => true;
        public override bool RaycastBlocker => true;
        public override ViewCategory Category => ViewCategory.Overlay;
        
        //============ Methods ============//

        public override void OpenAction()
        {
            Screen.Initialize(this);
            Screen.gameObject.SetActive(true);
            
            // The event is tracked after the screen is activated, once per open.
            EventTracker.TrackEvent(EventCategory.Shop, "Open", null, null);
        }

        public override void CloseActionCompleted()
        {
            Screen.gameObject.SetActive(false);
        }

        public void OpenShopTab(ShopSection section)
        {
            // Wait one frame before opening.
            CoroutineUtils.RunNextFrame(this, () => Screen.CloseTransitionComplete(section, false));
        }
    }
}
