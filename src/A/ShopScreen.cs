using UnityEngine;

namespace A
{
    /// <summary>
    /// Panel of the shop view and the section it shows.
    /// </summary>
    public sealed class ShopScreen : MonoBehaviour
    {
        public ShopView View { get; private set; }
        public ShopView.ShopSection Section { get; private set; }

        public void Initialize(ShopView view)
        {
            View = view;
        }

        public void CloseTransitionComplete(ShopView.ShopSection section, bool animate)
        {
            Section = section;
        }
    }
}
