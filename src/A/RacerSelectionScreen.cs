using UnityEngine;

namespace A
{
    /// <summary>
    /// Panel of the trail selection view.
    /// </summary>
    public sealed class RacerSelectionScreen : MonoBehaviour
    {
        public RacerSelectionView View { get; private set; }

        public void Initialize(RacerSelectionView view)
        {
            View = view;
        }
    }
}
