/*
 * Adds extension methods on Unity Buttons that set an integer animator parameter, "PulseMode", to
 * Off (0), Primary (1) or Secondary (2). The same call turns a child "ButtonIndicator" image on
 * for any mode other than Off. IsPulsing reads that parameter back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pellevex.Ui.Button
{
    public static class ButtonGroup
    {
        #region Button

        private enum PulseMode
        {
            Off,
            Primary,
            Secondary,
        }

        private static void SetPulseMode(this UnityEngine.UI.Button button, PulseMode type)
        {
            // Buttons inactive in the hierarchy are skipped entirely, so neither the animator nor
            // the indicator changes, and IsPulsing keeps returning the earlier mode.
            if (!button.gameObject.activeInHierarchy)
            {
                return;
            }

            button.animator.SetInteger("PulseMode", (int)type);

            ShowIdicator(button, type != PulseMode.Off);
        }

        public static bool IsPulsing(this UnityEngine.UI.Button button)
        {
            // Any nonzero mode, Primary or Secondary, counts as pulsing.
            return button.animator.GetInteger("PulseMode") != 0;
        }

        public static void PulseOff(this UnityEngine.UI.Button button)
        {
            button.SetPulseMode(PulseMode.Off);
        }

        public static void Primary(this UnityEngine.UI.Button button)
        {
            button.SetPulseMode(PulseMode.Primary);
        }

        public static void Secondary(this UnityEngine.UI.Button button)
        {
            SetPulseMode(button, PulseMode.Secondary);
        }

        #endregion

        private static void ShowIdicator(UnityEngine.UI.Button button, bool show)
        {
            var indicator = button.gameObject.FindChildByName<Image>("ButtonIndicator");

            // Buttons that have no indicator child only get the animator change.
            if (indicator != null)
            {
                indicator.enabled = show;
            }
        }
    }
}
