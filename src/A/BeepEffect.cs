/*
 * Replaces the renderer's material with a copy of SourceMaterial at start and sets its _Aspect
 * float to the local x/y scale ratio.
 */
using UnityEngine;

namespace A
{
    [ExecuteInEditMode]
    public sealed class BeepEffect : MonoBehaviour
    {
        public Material SourceMaterial;

        private Material _ins;

        [JetBrains.Annotations.UsedImplicitly]
        private void Start()
        {
            // The copy lets the _Aspect write change only this object, not the shared source
            // asset.
            _ins = new Material(SourceMaterial);

            GetComponent<Renderer>().material = _ins;
            UpdateAspect();
        }

        private void UpdateAspect()
        {
            var s = transform.localScale;

            _ins.SetFloat("_Aspect", s.x / s.y);
        }
    }
}
