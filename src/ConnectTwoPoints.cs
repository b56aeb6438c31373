/*
 * Every frame, in edit mode too, resizes, moves and rotates this RectTransform so it spans from
 * the source to the target like a line segment. It is centered at the midpoint of their world
 * positions, its local y axis is turned toward the target, and its y scale is set to the distance
 * between their anchored positions.
 */
using JetBrains.Annotations;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
[ExecuteInEditMode]
public class ConnectTwoPoints : MonoBehaviour
{
    [SerializeField, UsedImplicitly]
    private RectTransform _source;
    [SerializeField, UsedImplicitly]
    private RectTransform _target;

    private RectTransform _rectTransform;

    [UsedImplicitlyAttribute]
    private void Update()
    {
        if (_source == null || _target == null)
        {
            return;
        }
        if (_rectTransform == null)
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        _rectTransform.sizeDelta = Vector2.one;
        _rectTransform.position = (_source.position + _target.position) * 0.5f;
        var direction = _target.anchoredPosition - _source.anchoredPosition;
        // Atan2(x, y) measures the angle from +y toward +x, and the back vector negates it for
        // Unity's rotation sense; e.g. direction (1, 0) gives 90 degrees, so z becomes -90 and
        // local up points along +x.
        _rectTransform.eulerAngles = Vector3.back * Mathf.Atan2(direction.x, direction.y) * Mathf.Rad2Deg;
        var scale = _rectTransform.localScale;
        scale.y = direction.magnitude;
        _rectTransform.localScale = scale;
    }
}
