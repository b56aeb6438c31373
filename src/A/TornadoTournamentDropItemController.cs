/*
 * Scene component holding one Trail, set from the inspector or code.
 */
using UnityEngine;

namespace A
{
    public sealed class TornadoTournamentDropItemController : MonoBehaviour
    {
        public Trail Trail;
    }
}
