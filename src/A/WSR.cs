using UnityEngine;

namespace A
{
    public sealed class WSR : MonoBehaviour
    {
        public void ER()
        {
        }
    }
}
