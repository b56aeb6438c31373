/*
 * Turns a button's clicks on (NR) or off (RR) through interactable.
 */
using UnityEngine.UI;

namespace A
{
    public static class SFR
    {
        public static void NR(Button button)
        {
            button.interactable = true;
        }

        public static void RR(Button button)
        {
            button.interactable = false;
        }
    }
}
