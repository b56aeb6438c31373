/*
 * Exposes a StandaloneInputModule reference for the inspector; Awake has an empty body.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace A
    {
    public sealed class RNA : MonoBehaviour
        {
        public StandaloneInputModule inputModule;

        [UsedImplicitlyAttribute]
        private void Awake()
            {
            }
        }
    }
