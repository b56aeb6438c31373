/*
 * Darkens a graphic while a pointer presses an interactable Button, and restores it when the
 * pointer is released. The change is animated over 0.1 seconds, and every graphic in OtherGraphics
 * gets the same colour. All animation starts from or returns to a cached base colour. That colour
 * is captured in Awake and can be replaced with CacheColorFromInspector. Subclasses can react to
 * each animation step by overriding OnChanged.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    public class ColorByPress : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Graphic GraphicToColor;
        private Color ColorFromInspector;
        public List<Graphic> OtherGraphics;
        private const float Duration = 0.1f;

        private Button _button;

        #region Unity lifecycle

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        protected virtual void Awake()
        {
            // Falls back to the Graphic on the same object. The Button is also looked up on the
            // same object, and the pointer handlers dereference it, so that component must be
            // present.
            if (GraphicToColor == null)
            {
                GraphicToColor = GetComponent<Graphic>();
            }
            _button = GetComponent<Button>();
            ColorFromInspector = GraphicToColor.color;
        }

        #endregion

        /// <summary>
        /// Replaces the base colour and cancels any running press animation. It then applies the
        /// new colour at once and reports a finished, non-darkening step, so OnChanged receives
        /// delta 1.
        /// </summary>
        public void CacheColorFromInspector(Color color)
        {
            ColorFromInspector = color;
            StopAllCoroutines();
            SetGraphicsColor(ColorFromInspector);
            OnChanged(false, 1.0f);
        }

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private void OnDisable()
        {
            // Snaps back to the base colour when the object is disabled, so a press interrupted by
            // disabling never leaves the graphics dark.
            StopAllCoroutines();
            GraphicToColor.color = ColorFromInspector;
            for (var i = 0; i < OtherGraphics.Count; i++)
            {
                OtherGraphics[i].color = GraphicToColor.color;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_button.interactable)
            {
                return;
            }
            StopAllCoroutines();
            // Restores the main graphic to the base colour before the darkening animation starts
            // from it.
            GraphicToColor.color = ColorFromInspector;
            StartColorChange(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!_button.interactable)
            {
                return;
            }
            StopAllCoroutines();
            StartColorChange(false);
        }

        private void StartColorChange(bool darker)
        {
            // Color multiplied by a float scales all four channels, so alpha is forced back to 1
            // afterwards. For example, (1, 0.5, 0.2, 1) becomes (0.7, 0.35, 0.14, 1).
            Color darkerColor = ColorFromInspector * 0.7f;
            darkerColor.a = 1.0f;
            // A press animates from base to dark, and a release animates from dark to base. A
            // release always starts from full dark, even if the press animation was cut short.
            Color from = !darker ? darkerColor : ColorFromInspector,
                  to = !darker ? ColorFromInspector : darkerColor;
            // The delta given to the lambda is the Lerp fraction, and the same value is passed on
            // to OnChanged.
            ChameleonUtil.IA(this, Duration, delta =>
            { SetGraphicsColor(Color.Lerp(from, to, delta)); OnChanged(darker, delta); });
        }

        /// <summary>
        /// Empty hook. It receives the direction of the change and the progress from 0 to 1.
        /// </summary>
        protected virtual void OnChanged(bool darker, float delta)
        {
        }

        private void SetGraphicsColor(Color color)
        {
            if (GraphicToColor == null)
            {
                GraphicToColor = GetComponent<Graphic>();
            }
            GraphicToColor.color = color;
            for (var i = 0; i < OtherGraphics.Count; i++)
            {
                OtherGraphics[i].color = color;
            }
        }
    }
}
