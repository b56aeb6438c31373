/*
 * Sets this object's sprite to what a.VD returns for Sign. LevelController calls Apply on every
 * SignRenderer.
 */
using UnityEngine;
using A;

namespace A
{
    [ExecuteInEditMode]
    public sealed class SignRenderer : MonoBehaviour
    {
        public LocalSignType Sign = LocalSignType.Z;

        public void Apply(GJD a)
        {
            GetComponent<SpriteRenderer>().sprite = a.VD(Sign);
        }
    }
}
