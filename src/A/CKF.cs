using UnityEngine;

namespace A
{
    public sealed class CKF : MonoBehaviour
    {
    }
}
