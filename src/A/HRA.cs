using UnityEngine;

namespace A
{
    /// <summary>
    /// A button's colour from the palette.
    /// </summary>
    public sealed class HRA : MonoBehaviour
    {
        public ButtonColor Color;

        public void UR(ButtonColor color)
        {
            Color = color;
        }
    }
}
