/*
 * Counter-scales this object against a parent DCF zoom. The scale is PA divided by the zoom's x
 * scale clamped to ZA..VA, so PA 1 at zoom 2 gives 0.5. It writes the scale only when the value
 * changes.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A {
    public sealed class KZA : MonoBehaviour {
        private DCF zoomView;
        private float lastScale;

        [UsedImplicitly]
        private void OnEnable() {
            zoomView = gameObject.GetComponentInParent<DCF>();
        }

        [UsedImplicitly]
        private void Update() {
            if (zoomView == null) return;

            var scale = zoomView.PA / Mathf.Clamp(zoomView.transform.localScale.x, zoomView.ZA, zoomView.VA);
            if (Mathf.Approximately(scale, lastScale)) return;

            lastScale = scale;
            transform.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
