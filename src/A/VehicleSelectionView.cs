using UnityEngine;

namespace A
{
    /// <summary>
    /// Holds the vehicle the player has chosen.
    /// </summary>
    public sealed class VehicleSelectionView : MonoBehaviour
    {
        public Vehicle SelectedVehicle;
    }
}
