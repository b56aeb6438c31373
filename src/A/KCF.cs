/*
 * Scrolls every direct child of this object sideways by a fixed step each frame and wraps it to
 * the far edge once it passes a bound, giving an endless strip. Awake gathers the children once,
 * Update moves each one, and KA flips the direction of both the step and the wrap.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class KCF : MonoBehaviour
    {
        [UsedImplicitlyAttribute]
        [SerializeField]
        private float I = 0.2f;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private float Z = 1600;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private bool KA;

        private List<RectTransform> children;

        [UsedImplicitlyAttribute]
        private void Awake()
        {
            children = GetComponentsInChildren<RectTransform>().Where(r => r.parent == transform).ToList();
            children.Remove(GetComponent<RectTransform>());
        }

        [UsedImplicitlyAttribute]
        private void Update()
        {
            foreach (var child in children)
            {
                MoveChild(child);
            }
        }

        private void MoveChild(RectTransform child)
        {
            child.Translate(new Vector3(KA ? (I * -1.0f) : I, 0, 0));
            // With the defaults (I 0.2, Z 1600, KA false), a child whose anchored x reaches 1600
            // is put back at -1600 and keeps its y.
            if (KA ? (child.anchoredPosition.x <= Z * -1.0f) : (child.anchoredPosition.x >= Z))
            {
                child.anchoredPosition = new Vector2(KA ? Z : (Z * -1.0f), child.anchoredPosition.y);
            }
        }
    }
}
