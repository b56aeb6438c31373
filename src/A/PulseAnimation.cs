/*
 * Button extension methods that set the Animator integer "PulseMode" and show or hide a descendant
 * Image named "ButtonIndicator". The button's animator must exist and must have that parameter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public static class PulseAnimation
    {
        private enum PulseMode { None, OneTime, Strong }

        private static void AnimateBy(this Button button, PulseMode mode)
        {
            // Buttons that are inactive in the hierarchy are skipped entirely: neither the
            // animator nor the indicator changes.
            if (!button.gameObject.activeInHierarchy)
            {
                return;
            }
            button.animator.SetInteger("PulseMode", (int)mode);
            SetIndicator(button, mode != PulseMode.None);
        }

        public static bool Pulsating(this Button button)
        {
            // Any mode other than None counts as pulsating.
            return button.animator.GetInteger("PulseMode") != (int)PulseMode.None;
        }

        public static void StopPulsating(this Button button)
        {
            button.AnimateBy(PulseMode.None);
        }

        public static void PulsateOneTime(this Button button)
        {
            button.AnimateBy(PulseMode.OneTime);
        }

        public static void PulsatingStrong(this Button button)
        {
            button.AnimateBy(PulseMode.Strong);
        }

        public static void PulsatingStrongWithIndicator(this Button button)
        {
            // Ends with the mode set to None and the indicator shown. StopPulsating hides the
            // indicator first, and it is then re-enabled. On an inactive button only the indicator
            // is set.
            button.StopPulsating();
            SetIndicator(button, true);
        }

        private static void SetIndicator(Button button, bool enabled)
        {
            // If no matching Image is found, the call has no effect.
            var indicator = ChameleonUtil.FindDeep<Image>(button.gameObject, "ButtonIndicator");
            if (indicator != null)
            {
                indicator.enabled = enabled;
            }
        }
    }
}
