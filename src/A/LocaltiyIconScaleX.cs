using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class LocaltiyIconScaleX : MonoBehaviour
    {
        /// <summary>
        /// How much the element moves with the screen center
        /// </summary>
        [SerializeField, UsedImplicitly] private float _scaleAmount;

        // rectransforms of this and parent
        private RectTransform _transformObj;
        private RectTransform _transformScreen;

        private float _rotation;

        [UsedImplicitly]
        private void Awake()
        {
            _transformObj = GetComponent<RectTransform>();
            // The parent must have a RectTransform, which is used as the screen space for the
            // conversion.
            _transformScreen = transform.parent.GetComponent<RectTransform>();

            // Positioned once in Awake so the first frame is already placed.
            Update();
        }

        /// <summary>
        /// Moves this element by the center of the screen in the parent's local space, scaled by the set amount
        /// </summary>
        [UsedImplicitly]
        private void Update()
        {
            // A null camera is right for screen-space overlay canvases; localPoint is the screen
            // centre in the parent's local space.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_transformScreen, new Vector2(Screen.width / 2f, Screen.height / 2f), null, out var localPoint);
            // With _scaleAmount 0.5 and the centre at local (200, -100), the icon sits at (100,
            // -50).
            _transformObj.anchoredPosition = localPoint * _scaleAmount;
        }
    }
}
