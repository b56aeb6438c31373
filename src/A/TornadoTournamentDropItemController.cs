using UnityEngine;

namespace A
{
    public sealed class TornadoTournamentDropItemController : MonoBehaviour
    {
        public ResourcesProvider.Trail Trail;
    }
}
