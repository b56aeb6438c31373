/*
 * Unity component whose UR, GR and IR methods return without acting.
 */
using UnityEngine;

namespace A
{
    public sealed class QSR : MonoBehaviour
    {
        public void UR()
        {
        }

        public void GR()
        {
        }

        public void IR()
        {
        }
    }
}
