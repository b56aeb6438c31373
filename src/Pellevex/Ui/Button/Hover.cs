/*
 * Gives a button press feedback. On pointer down, the label and every MinorItems graphic fade from
 * the normal colour to a darker one over 0.1; on pointer up they fade back. m_normalColor is the
 * shared baseline: it is captured from the label in Awake, replaced by SetColorsTo, and restored
 * in OnDisable. Each handler first stops running coroutines so that a new fade never competes with
 * an old one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pellevex.Ui.Button
{
    public sealed class Hover : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        private static float FadeInTime;
        private static float FadeOutTime;
        public Graphic Label;
        private Color m_normalColor;
        private UnityEngine.UI.Button m_Button;
        public System.Collections.Generic.List<Graphic> MinorItems;

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private void Awake()
        {
            // Without an assigned Label, the Graphic on the same object is used.
            if (Label == null)
                Label = GetComponent<Graphic>();

            m_Button = GetComponent<UnityEngine.UI.Button>();
            m_normalColor = Label.color;
        }

        public void SetColorsTo(Color c)
        {
            // The new colour becomes the baseline for later fades and is applied immediately,
            // after any running fade is stopped.
            m_normalColor = c;
            StopAllCoroutines();
            _setColorsTo(m_normalColor);
        }

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private void OnDisable()
        {
            StopAllCoroutines();

            // Restoring the baseline on disable keeps a button that was disabled mid-press from
            // staying darkened.
            Label.color = m_normalColor;

            for (int i = 0; i < MinorItems.Count; i++)
            {
                MinorItems[i].color = Label.color;
            }
        }

        public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Presses on non-interactable buttons are ignored, so their colours stay as they are.
            if (!m_Button.interactable)
                return;

            StopAllCoroutines();
            Label.color = m_normalColor;
            _fadeColors(true);
        }

        public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (!m_Button.interactable)
                return;

            StopAllCoroutines();
            _fadeColors(false);
        }

        private void _fadeColors(bool isPressed)
        {
            // For example, a normal colour of (1, 0.5, 0.2, 0.8) scales to (0.7, 0.35, 0.14,
            // 0.56), and the alpha is then forced to 1.
            Color scaledColor = m_normalColor * 0.7f;
            scaledColor.a = 1f;

            Color fromColor = isPressed ? m_normalColor : scaledColor;
            Color toColor = isPressed ? scaledColor : m_normalColor;

            this.FadeOverTime(0.1f, (t) => _setColorsTo(Color.Lerp(fromColor, toColor, t)));
        }

        private void _setColorsTo(Color result)
        {
            // Resolving Label again here covers SetColorsTo calls that arrive before Awake has
            // assigned it.
            if (Label == null)
                Label = GetComponent<Graphic>();

            Label.color = result;

            for (int i = 0; i < MinorItems.Count; i++)
            {
                MinorItems[i].color = result;
            }
        }
    }
}
