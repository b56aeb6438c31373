/*
 * Button extensions that set a PulseMode integer on the button's Animator (0 off, 1 normal, 2
 * strong) and toggle, alongside it, an Image found through RPY.AO with the key ButtonIndicator.
 */
using UnityEngine.UI;

namespace Game
{
    public static class TBO
    {
        private enum PulseMode
        {
            Off,
            Normal,
            Strong
        }
        private static void SetPulse(this Button button, PulseMode mode)
        {
            // Buttons inactive in the hierarchy are skipped entirely, so neither the animator nor
            // the indicator changes.
            if (!button.gameObject.activeInHierarchy)
            {
                return;
            }
            button.animator.SetInteger("PulseMode", (int)mode);
            SetIndicator(button, mode != PulseMode.Off);
        }

        public static bool I(this Button button)
        {
            // Reads the animator value back, so any non-zero mode counts as pulsing.
            return button.animator.GetInteger("PulseMode") != 0;
        }

        public static void CO(this Button button)
        {
            SetPulse(button, PulseMode.Off);
        }

        public static void OO(this Button button)
        {
            SetPulse(button, PulseMode.Normal);
        }

        public static void YO(this Button button)
        {
            SetPulse(button, PulseMode.Strong);
        }

        public static void ZO(this Button button)
        {
            // Turns pulsing off, then shows the indicator anyway; the second call runs even on an
            // inactive button, where the first did nothing.
            CO(button);
            SetIndicator(button, true);
        }

        private static void SetIndicator(Button button, bool pulse)
        {
            var indicator = RPY.AO<Image>(button.gameObject, "ButtonIndicator");
            if (indicator != null)
            {
                indicator.enabled = pulse;
            }
        }
    }
}
